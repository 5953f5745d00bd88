/*
 * Opens the "DialogBoxStart" window with the given dialog ID when isShow is set. Otherwise it
 * closes that window, doing nothing if none is open.
 */
using CinemaDirector;
using ClientCore;
/// <summary>
/// 显示文字增强框
/// </summary>
[CutsceneItem("Match3_UI", "FirstDialogBoxUI", CutsceneItemGenre.GlobalItem)]
public class ShowFirstDialogBox : CinemaGlobalEvent
{
    public int DialogId;
    public bool isShow = true;

    public override void Trigger()
    {
        if (isShow)
        {
            TSingleton<UIManager>.Singleton.ShowWindow("DialogBoxStart", new object[] { DialogId }, UILayer.Notice, null, true);
        }
        else
        {
            if (TSingleton<UIManager>.Singleton.GetWindow("DialogBoxStart") != null)
            {
                TSingleton<UIManager>.Singleton.GetWindow("DialogBoxStart").Close();
            }
        }
    }
}
