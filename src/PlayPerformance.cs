/*
 * Opens the "BlackBar" loading-layer window, hides main panel animations if the panel exists, and
 * flags a film as playing in GoodsManager.
 */
using UnityEngine;
using CinemaDirector;
using ClientCore;

[CutsceneItem("Match3","PlayPerformance",CutsceneItemGenre.GlobalItem)]
public class PlayPerformance : CinemaCamearaEvent {
	
	public override void Trigger ()
	{
		base.Trigger ();
		UIManager.instance.ShowWindow ("BlackBar", null, UILayer.Loading, null, false);
		if(MainPanelControl.instance !=null) MainPanelControl.instance.HideAllAnimation();
		TSingleton<GoodsManager>.Singleton.isPlayFilm = true;
	}
}
