/*
 * Flags a film as playing in GoodsManager and makes the map camera follow the assigned target
 * transform at moveSpeed.
 */
using UnityEngine;
using CinemaDirector;
using ClientCore;

[CutsceneItem("Match3","PlayOpenFilm",CutsceneItemGenre.GlobalItem)]
public class PlayOpenFilm : CinemaCamearaEvent {
    public Transform target = null;
    public float moveTime;
	public float moveSpeed = 70;
	public float easeInDuration = 0.3f;
	public override void Trigger () {
        base.Trigger();
		TSingleton<GoodsManager>.Singleton.isPlayFilm = true;
		_mapCamera.FollowTarget (target, moveSpeed);
    }
}
