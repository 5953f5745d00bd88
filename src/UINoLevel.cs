/*
 * Notice window that fills its title and tip text with fixed English strings every time it is
 * shown.
 */
using ClientCore;

using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UINoLevel : BaseWindow
{
    public Text TitleText;
    public Text tipText;

    protected override void OnShow(object[] param)
    {
        base.OnShow(param);
        TitleText.text = "No More Levels";
        tipText.text = "Stay tuned for updates!";
    }
}
