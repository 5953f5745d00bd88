/*
 * Starts the black screen fade-in after the base camera event trigger has run.
 */
using UnityEngine;
using CinemaDirector;

[CutsceneItem("Match3","SceneTransitionEnter",CutsceneItemGenre.GlobalItem)]
public class SceneTransitionEnter : CinemaCamearaEvent {
	
	public override void Trigger () {
		base.Trigger ();
		UIBlackScreen.FadeIn(null,true);
	}
}
