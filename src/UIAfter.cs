/*
 * Window type that the AfterUI cutscene event opens; showing and hiding just defer to BaseWindow.
 */
using UnityEngine;

public class UIAfter : BaseWindow {
    
    protected override void OnShow(params object[] param)
    {
        base.OnShow(param);
    }

    protected override void OnHide()
    {
        base.OnHide();
    }
}
