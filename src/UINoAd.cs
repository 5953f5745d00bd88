/*
 * Dismissible notice window. After it hides, it sets the map camera's operable flag to false when
 * a map camera exists.
 */
using ClientCore;

using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UINoAd : BaseWindow
{
    public void CloseWindow()
    {
        Close();
    }

    protected override void OnHide()
    {
        base.OnHide();
        if (MapCamera.current != null)
        {
            MapCamera.current.operable = false;
        }
    }
}
