/*
 * Pauses the cutscene and opens the "ComeUPDogName" notice window, passing Cutscene.Play so the
 * window can resume it.
 */
using UnityEngine;
using CinemaDirector;
using ClientCore;

[CutsceneItem("Match3_UI","ComeUpDogNameUI",CutsceneItemGenre.GlobalItem)]
public class ShowComeUpDogName : CinemaGlobalEvent
{
	public override void Trigger ()
	{
		System.Action stopStory = Cutscene.Play;
		TSingleton<UIManager>.Singleton.ShowWindow("ComeUPDogName", new object[] { stopStory }, UILayer.Notice, null, false);
		Cutscene.Pause ();
	}
}
