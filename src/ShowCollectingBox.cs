/*
 * Pauses the cutscene and opens the "CollectingBox" popup with id, the Cutscene.Play resume
 * callback and num, in that argument order.
 */
using UnityEngine;
using CinemaDirector;
using ClientCore;

[CutsceneItem("Match3_UI","CollectingBoxUI",CutsceneItemGenre.GlobalItem)]
public class ShowCollectingBox : CinemaGlobalEvent
{
    public int id;
    public int num;

    public override void Trigger()
    {
        System.Action stopStory = Cutscene.Play;
        TSingleton<UIManager>.Singleton.ShowWindow("CollectingBox", new object[] { id, stopStory, num }, UILayer.Popup, null, false);
        Cutscene.Pause();
    }
}
