/*
 * Starts the black screen fade-out after the base camera event trigger has run.
 */
using UnityEngine;
using CinemaDirector;

[CutsceneItem("Match3","SceneTransitionExit",CutsceneItemGenre.GlobalItem)]
public class SceneTransitionExit : CinemaCamearaEvent
{
    public override void Trigger () {
		base.Trigger ();
		UIBlackScreen.FadeOut(null);
	}
}
