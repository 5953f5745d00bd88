/*
 * Ends the opening film. It saves the user record and shows the after screen, then loads the
 * loading window asynchronously. Only once that window is shown does it close the after screen and
 * clear the film flag.
 */
using CinemaDirector;
using ClientCore;

[CutsceneItem("Match3", "StopOpenFilm", CutsceneItemGenre.GlobalItem)]
public class StopOpenFilm : CinemaCamearaEvent
{
    public override void Trigger()
    {
        base.Trigger();
        TSingleton<GameRecord>.Singleton.SaveUser(true);
        UIAfter ui = (UIAfter)TSingleton<UIManager>.Singleton.ShowWindow("AfterUI", null, UILayer.Notice);
        TSingleton<UIManager>.Singleton.LoadWindow("CgLooding", UILayer.Loading, (wnd) =>
        {
            wnd.Show(null);
            ui.Close();
            TSingleton<GoodsManager>.Singleton.isPlayFilm = false;
       });
    }
}
