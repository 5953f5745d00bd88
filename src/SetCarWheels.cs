/*
 * For actor 74 only, enables or disables each Animator found on the actor and its active children,
 * according to rotate.
 */
using UnityEngine;
using CinemaDirector;
using ClientCore;

[CutsceneItem("Match3","SetCarWheelsAnim",CutsceneItemGenre.ActorItem)]
public class SetCarWheels : CinemaActorEvent {
	public bool rotate=true;
	public override void Trigger (GameObject Actor){
		if(ActorTrackGroup.ActorID == 74){
			Animator[] test = Actor.GetComponentsInChildren<Animator>();
			if(test!=null&&test.Length>0){
				for(int i = 0;i<test.Length;i++){
					test[i].enabled = rotate;
				}
			}
		}
	}
}
