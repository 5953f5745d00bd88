/*
 * Shows the "DialogBox" notice window for dialog id and pauses the cutscene. The window gets
 * Cutscene.Play as its resume callback, plus the name of this object's great-grandparent.
 */
using UnityEngine;
using CinemaDirector;

[CutsceneItem("Match3", "PlayDialog", CutsceneItemGenre.GlobalItem)]
public class PlayDialog : CinemaGlobalEvent
{
    public string id;

    public override void Trigger()
	{
		System.Action stopStory = Cutscene.Play;
		ClientCore.TSingleton<ClientCore.UIManager>.Singleton.ShowWindow("DialogBox",
		                                                                 new object[] { id, stopStory, transform.parent.parent.parent.name },
		                                                                 ClientCore.UILayer.Notice, null, false);
		Cutscene.Pause ();
	}
	
}
