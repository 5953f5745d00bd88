/*
 * Tweens map object objectID to MovePosition over moveTime. When the tween ends, the id is added
 * to the user's cloud data and the object is removed from the map.
 */
using System;
using UnityEngine;
using CinemaDirector;
using ClientCore;

[CutsceneItem("Match3","MoveCloud",CutsceneItemGenre.GlobalItem)]
public class MoveCloud : CinemaCamearaEvent {
	public int objectID;
	public Vector3 MovePosition;
	public float moveTime;
	
	public override void Trigger () {
		MapObject Actor = MapObjectManager.instance.GetMapObject (objectID);
		
		Vector3 posDiff = MovePosition - Actor.transform.position;
		posDiff.y = 0.0f;
		posDiff.Normalize ();
		// A horizontal distance of zero leaves the normalized vector at zero, so an object already
		// above the target is neither moved nor recorded.
		if (posDiff.magnitude == 0) return;
		
		LeanTween.move (Actor.gameObject, MovePosition, moveTime).setOnComplete
		(
			() => {
				GameRecord.User.CloudOfLargeMapData.Add(objectID);
				MapObjectManager.instance.RemoveObject(Actor);
			});
	}
}
