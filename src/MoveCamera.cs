/*
 * Picks a target and points the map camera at it, setting the orthographic size and zoom time
 * before following the target at moveSpeed.
 */
using System;
using UnityEngine;
using CinemaDirector;
using ClientCore;

[CutsceneItem("Match3", "MoveCamera", CutsceneItemGenre.GlobalItem)]
public class MoveCamera : CinemaCamearaEvent
{
	Transform target;
	public int ActorID;
	public float OrX;
	public float OrZ;
	[Range(2.0f,7.0f)]
	public float orthSize = 4.8f;
	[Range(0.05f,5.0f)]
	public float orthSizeTime = 0.8f;
    public float moveSpeed = 100.0f;
    public override void Trigger ()
	{
		base.Trigger ();
		// ActorID -1 selects no actor: the camera's own target transform is moved to (OrX, 0, OrZ)
		// and followed instead of a map object.
		if (ActorID != -1) {
			target = MapObjectManager.instance.GetMapObject (ActorID).gameObject.transform;
		} else {
			target = _mapCamera.targetTrans;
			target.transform.position = new Vector3(OrX,0,OrZ);
		}
        _mapCamera.CameraOrthographicSize = orthSize;
        _mapCamera.OrthographicSizeTime = orthSizeTime;
        _mapCamera.FollowTarget (target, moveSpeed);
	}
}
