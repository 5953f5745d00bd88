/*
 * Opens the level start window. For the gourmet activity while the food event is open, it also
 * opens "Gourmetfestival" on top, with the start window as its parent.
 */
using ClientCore;
using UnityEngine;
using UnityEngine.UI;

public class UIHelper
{
    public static void OpenStartGameWnd(ACTIVITY_TYPE activityType)
    {
        BaseWindow wnd = TSingleton<UIManager>.Singleton.ShowWindow("StartLevel", new UnityEngine.Object[0], UILayer.Popup, null, true);
        if (activityType == ACTIVITY_TYPE.GOURMET && PlayerData.instance.IsFoodActiveOpen)
        {
            BaseWindow foodWnd = TSingleton<UIManager>.Singleton.ShowWindow("Gourmetfestival", new UnityEngine.Object[0], UILayer.Popup, null, true);
            foodWnd.parentUI = wnd;
        }
    }
}
