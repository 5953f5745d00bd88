/*
 * Pauses the cutscene and shows the FB popup, handing it Cutscene.Play as a callback so the popup
 * can resume playback.
 */
using CinemaDirector;
using ClientCore;

[CutsceneItem("Match3_UI", "FBUI", CutsceneItemGenre.GlobalItem)]
public class ShowFBUI : CinemaGlobalEvent
{
    public int id;
    public bool AdsAnim;
    public bool CommentShow;
    public bool CommentAnim;
    public override void Trigger()
    {

        System.Action a = new System.Action(Cutscene.Play);
        TSingleton<UIManager>.Singleton.ShowWindow("FBUI", new object[] { id, a, AdsAnim, CommentShow, CommentAnim }, UILayer.Popup, null, false);
        Cutscene.Pause();
    }
}
