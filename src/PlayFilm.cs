/*
 * Marks a film as playing in GoodsManager. When showBlackBar is set, it first opens the "BlackBar"
 * window on the loading layer, and it hides main panel animations when that panel exists.
 */
using UnityEngine;
using CinemaDirector;
using ClientCore;

[CutsceneItem("Match3","PlayFilm",CutsceneItemGenre.GlobalItem)]
public class PlayFilm : CinemaCamearaEvent {
	public int ActorID;
	public bool showBlackBar = true;
	public override void Trigger () {
		base.Trigger ();
		if(showBlackBar) UIManager.instance.ShowWindow ("BlackBar", null, UILayer.Loading, null, false);
		if (MainPanelControl.instance != null) MainPanelControl.instance.HideAllAnimation();
		TSingleton<GoodsManager>.Singleton.isPlayFilm = true;
	}
}
