/*
 * Moves an actor along a path prefab looked up by movePathId, with the row's move time given to
 * splineMove. The Animator integer is the actor's character name plus "Int", or "SeagulInt" for
 * actors 75 and 76. It is set to IntVale at the start. A listener on the last waypoint's event
 * switches that integer to NextAnimation, removes that event slot and destroys the path object.
 * For actor 1 it also stores the final position as mariaposition.
 */
using DG.Tweening.Plugins;
using System;
using UnityEngine;
using UnityEngine.Events;
using ClientCore;
using CinemaDirector;
using SWS;

[CutsceneItem("Match3", "Move Path", CutsceneItemGenre.ActorItem)]
public class MoveWithPath : CinemaActorEvent
{
	public int movePathId;
    private string                          IntName;
    public int                        IntVale;
    public int NextAnimation;

	public override void Trigger (GameObject Actor)
	{
		if(ActorTrackGroup.ActorID==75||ActorTrackGroup.ActorID==76){
			IntName = "SeagulInt";
		}else{
     		IntName = TSingleton<TableDB>.Singleton.Characters[ActorTrackGroup.ActorID].m_CharacterName + "Int";
		}

		GameObject path = RPrefab.instance.Instantiate("Prefabs/PlayerMovePath/",
				                  TSingleton<TableDB>.Singleton.PlayerMovePath[movePathId].m_PathName);
		Actor.GetComponent<Animator>().SetInteger(IntName,IntVale);
		splineMove move= Actor.GetComponent<splineMove>();
		move.pathContainer = path.GetComponent<PathManager>();
		
		
		move.timeValue = splineMove.TimeValue.time;
		move.speed = TSingleton<TableDB>.Singleton.PlayerMovePath [movePathId].m_MoveTime;
		move.StartMove();
			int endPoint = move.pathContainer.GetWaypointCount()-1;
		UnityEvent UEv = move.events[endPoint];
		// Listeners left on this waypoint event from earlier runs are cleared, so only this call's
		// end handler remains.
		UEv.RemoveAllListeners();
			UEv.AddListener(() => { 
				Debug.Log("Time:"+Time.time+",Actor name:"+Actor.name+",Actor Id:"+movePathId+","+endPoint);
				Actor.GetComponent<Animator>().SetInteger(IntName,NextAnimation);
				
				move.events.RemoveAt(endPoint);
				UnityEngine.Object.DestroyImmediate(path);
				if (ActorTrackGroup.ActorID == 1) {
					GameRecord.User.mariaposition = Actor.transform.position;
				}
			});
		}
}
