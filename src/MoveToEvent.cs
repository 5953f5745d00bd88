/*
 * Turns the actor to face MovePosition on the horizontal plane, then tweens it there and sets the
 * Animator integer IntName to IntVale once the turn ends. For actor 1 the target is stored as the
 * user's mariaposition straight away, before the tweens have run.
 */
using System;
using UnityEngine;
using CinemaDirector;
using ClientCore;

[CutsceneItem("Match3", "Move To", CutsceneItemGenre.ActorItem)]
public class MoveToEvent : CinemaActorEvent
{
    public	Vector3	           MovePosition;
	public float			  moveTime;
	public float			  rotateTime;
    public string                     IntName;
    public int                        IntVale;
    public override void Trigger( GameObject Actor )
    {
			
			Vector3 posDiff = MovePosition - Actor.transform.position;
			posDiff.y = 0.0f;
			posDiff.Normalize();
			// An actor already at the target, ignoring height, returns here: no turn, no move and
			// no stored position.
			if( posDiff.magnitude == 0 ) return;

			Quaternion targetRotation = Quaternion.LookRotation(posDiff);


			LeanTween.rotate (Actor, targetRotation.eulerAngles,rotateTime).setOnComplete ( () =>
				{
					LeanTween.move (Actor, MovePosition, moveTime);
					Animator anim = Actor.GetComponent<Animator> ();
					if(anim!=null)
					{	
						anim.SetInteger(IntName,IntVale);
					}
				} );
		if (ActorTrackGroup.ActorID == 1) {
			GameRecord.User.mariaposition = MovePosition;
		}
    }
}
