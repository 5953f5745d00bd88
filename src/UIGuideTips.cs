/*
 * Shows its tip object whenever the window is shown and hides it on hide; OnShow skips the base
 * call.
 */
using ClientCore;

using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIGuideTips : BaseWindow
{
    public GameObject tip;

    protected override void OnShow(params object[] param)
    {
        tip.SetActive(true);
    }

    protected override void OnHide()
    {
        base.OnHide();
        tip.SetActive(false);
    }
}
