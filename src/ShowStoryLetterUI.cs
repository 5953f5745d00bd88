/*
 * Shows a story letter window and pauses the cutscene until the window's callback resumes it and
 * restores the black bar.
 */
using CinemaDirector;
using ClientCore;

[CutsceneItem("Match3_UI", "StoryLetterUI", CutsceneItemGenre.GlobalItem)]
public class  ShowStoryLetterUI:CinemaGlobalEvent
{
    public int id;
    public Pic pic;
    public override void Trigger()
    {
        System.Action a = new System.Action(() =>
        {
            Cutscene.Play();
            UIManager.instance.ShowWindow("BlackBar", null, UILayer.Loading);
        });

        // The picture is passed as its enum index, so reordering the Pic values changes which
        // picture the window receives.
        TSingleton<UIManager>.Singleton.ShowWindow("Story_Letter", new object[] { id, (int)pic, a }, UILayer.Notice);
        UIManager.instance.HideWindow("BlackBar");
        Cutscene.Pause();
    }
    public enum Pic
    {
        Nakia,
        Fabio,
        Anonymous
    }
}
