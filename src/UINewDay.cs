/*
 * Window with no behaviour of its own beyond the base show and hide handling.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINewDay : BaseWindow
{
    protected override void OnShow(params object[] param)
    {
        base.OnShow(param);
    }

    protected override void OnHide()
    {
        base.OnHide();
    }
}
