/*
 * The shaded mask shown under popups (Mask layer); every popup shows it and hides it again. A popup
 * may set onClick to close itself when the player taps the mask; the callback belongs to that
 * popup, so it is dropped when the mask hides.
 */
using System;
using UnityEngine.EventSystems;

public class UIBackgroundMask : BaseWindow, IPointerClickHandler
{
    public Action onClick;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
            onClick();
    }

    protected override void OnHide()
    {
        base.OnHide();
        onClick = null;
    }
}
