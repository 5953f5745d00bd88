/*
 * Records the food ID as unlocked, shows the TakePhoto window, hides the black bar and pauses the
 * cutscene. The callback passed to the window resumes playback and brings the black bar back.
 */
using CinemaDirector;
using ClientCore;

[CutsceneItem("Match3_UI", "TakePhotoUI", CutsceneItemGenre.GlobalItem)]
public class ShowFoods : CinemaGlobalEvent
{
    public int id;

    public override void Trigger()
    {
        System.Action a = new System.Action(() =>
        {
            Cutscene.Play();
            UIManager.instance.ShowWindow("BlackBar", null, UILayer.Loading);
        });
        GameRecord.User.UnlockFoods.Add(id);
        TSingleton<UIManager>.Singleton.ShowWindow("TakePhoto", new object[] { id, a }, UILayer.Notice);
        UIManager.instance.HideWindow("BlackBar");
        Cutscene.Pause();
    }
}
