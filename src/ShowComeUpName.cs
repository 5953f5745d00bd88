/*
 * Pauses the Cutscene on this object's root and opens the "ComeUPName" notice window with a
 * callback that plays that root Cutscene again.
 */
using UnityEngine;
using CinemaDirector;
using ClientCore;

[CutsceneItem("Match3_UI","ComeUpNameUI",CutsceneItemGenre.GlobalItem)]
public class ShowComeUpName : CinemaGlobalEvent
{
	public override void Trigger ()
	{
		System.Action stopStory = delegate {
			transform.root.GetComponent<Cutscene>().Play();
		};
		TSingleton<UIManager>.Singleton.ShowWindow("ComeUPName", new object[] { stopStory }, UILayer.Notice, null, false);
		transform.root.GetComponent<Cutscene>().Pause ();
	}
}
