/*
 * Defines cutscene actor events that each act once when triggered on a GameObject. The legacy
 * Animation events rewind, sample or stop a named clip. The Mecanim events cross-fade, play, match
 * a target, set IK goals and weights, or set Animator parameters. Each event looks up its
 * component on the actor and returns quietly when it is missing; the legacy events also skip a
 * null actor, and their Reverse does nothing.
 */
using UnityEngine;
using ClientCore;

namespace CinemaDirector
{
	#region Animation
	
	[CutsceneItem("Animation", "Rewind Animation", CutsceneItemGenre.ActorItem)]
	public class RewindAnimationEvent : CinemaActorEvent
	{
		public string Animation = string.Empty;
		
		public override void Trigger(GameObject actor)
		{
			if (actor != null)
			{
				Animation animation = actor.GetComponent<Animation>();
				if (!animation)
				{
					return;
				}
				// Rewind moves the named state back to its start time without stopping it.
				animation.Rewind( Animation );
			}
		}
		
		public override void Reverse(GameObject actor)
		{
			
		}
	}
	
	[CutsceneItem("Animation", "Sample Animation", CutsceneItemGenre.ActorItem)]
	public class SampleAnimationEvent : CinemaActorEvent
	{
		public float Time;
		public string Animation = string.Empty;
		
		public override void Trigger(GameObject actor)
		{
			if (actor != null)
			{
				Animation animation = actor.GetComponent<Animation>();
				if (!animation)
				{
					return;
				}
				// Setting the time, enabling the state, sampling and then disabling it poses the
				// actor at that moment of the clip without leaving the clip playing; a state that
				// is not enabled would not be applied by Sample.
				animation[Animation].time = Time;
					animation[Animation].enabled = true;
				animation.Sample();
					animation[Animation].enabled = false;
			}
		}
		
		public override void Reverse(GameObject actor)
		{
			
		}
	}
	
	[CutsceneItem("Animation", "Stop Animation", CutsceneItemGenre.ActorItem)]
	public class StopAnimationEvent : CinemaActorEvent
	{
		public string Animation = string.Empty;
		
		public override void Trigger(GameObject actor)
		{
			if (actor != null)
			{
				Animation animation = actor.GetComponent<Animation>();
				if (!animation)
				{
					return;
				}
				// Passing a name stops only that clip's state, so other clips on the same
				// Animation keep playing.
				animation.Stop( Animation );
			}
		}
		
		public override void Reverse(GameObject actor)
		{
			
		}
	}
	
	#endregion Animation
	
	#region Mecanim Animation
	[CutsceneItem("Animator", "Cross Fade Animator", CutsceneItemGenre.ActorItem, CutsceneItemGenre.MecanimItem )]
	public class CrossFadeAnimatorEvent : CinemaActorEvent
	{
		public string AnimationStateName = string.Empty;
		/// <summary>
		/// Animator.CrossFade reads this as a normalized length, so 1.0 spans one full length of
		/// the current state rather than one second.
		/// </summary>
		public float TransitionDuration = 1.0f;
		public int Layer = -1;
    	/// <summary>
    	/// Negative infinity is Unity's "no explicit start time" value, and a layer of -1 lets
    	/// Unity use the first state with this name.
    	/// </summary>
    	private float NormalizedTime = float.NegativeInfinity;
    	
		public override void Trigger(GameObject actor)
		{
			var animator = actor.GetComponent<Animator>();
            if (animator == null)
            {
                return;
            }
			animator.CrossFade( AnimationStateName, TransitionDuration, Layer, NormalizedTime );
		}
	}

	
	[CutsceneItem("Animator", "Match Target", CutsceneItemGenre.MecanimItem)]
	public class MatchTargetEvent : CinemaActorEvent
	{
		public GameObject target;
		public AvatarTarget avatarTarget;
		/// <summary>
		/// startTime and targetTime are normalized positions in the current clip that bound where
		/// matching is applied.
		/// </summary>
		public float startTime;
		public float targetTime;
		
		public override void Trigger(GameObject actor)
		{
			
			var animator = actor.GetComponent<Animator>();
			if (animator == null)
			{
				return ;
			}
			
			// The position weights are 1 on all axes and the rotation weight is 0, so only the
			// target's position is matched and the rotation passed below has no effect.
			var matchTargetWeightMask = new MatchTargetWeightMask(Vector3.one, 0.0f);
			animator.MatchTarget(target.transform.position, target.transform.rotation, avatarTarget, matchTargetWeightMask, startTime, targetTime);
		}
	}
	
	
	[CutsceneItem("Animator", "Play Mecanim Animation", CutsceneItemGenre.ActorItem, CutsceneItemGenre.MecanimItem)]
	public class PlayAnimatorEvent : CinemaActorEvent
	{
	    public string StateName;     	
	    public int Layer = -1;
	    /// <summary>
	    /// Same defaults as the cross-fade event: no explicit start time, and the layer is chosen
	    /// by state name.
	    /// </summary>
	    private float Normalizedtime = float.NegativeInfinity;
	    
	    public override void Trigger(GameObject actor)
		{
			var animator = actor.GetComponent<Animator>();
			if (animator == null)
			{
				return;
			}
			animator.Play( StateName, Layer, Normalizedtime );
		}
	}
	
	
	[CutsceneItem("Animator", "Set Bool", CutsceneItemGenre.ActorItem, CutsceneItemGenre.MecanimItem)]
	public class SetBoolAnimatorEvent : CinemaActorEvent
	{
		public string BoolName;
		public bool Value;
		
		public override void Trigger(GameObject actor)
		{
			var animator = actor.GetComponent<Animator>();
			if (animator != null)
			{
				animator.SetBool(BoolName, Value);
			}
		}
	}

	[CutsceneItem("Animator", "Set Float", CutsceneItemGenre.ActorItem, CutsceneItemGenre.MecanimItem)]
	public class SetFloatAnimatorEvent : CinemaActorEvent
	{
		public string FloatName;
		public float Value;
		
		public override void Trigger(GameObject actor)
		{
			var animator = actor.GetComponent<Animator>();
			if (animator == null)
			{
				return;
			}
			animator.SetFloat(FloatName, Value);
		}
	}
	

	[CutsceneItem("Animator", "Set IK Position", CutsceneItemGenre.ActorItem)]
	public class SetIKPositionAnimatorEvent : CinemaActorEvent
	{
		/// <summary>
		/// The goal takes effect only alongside a nonzero weight, which the Set IK Position Weight
		/// event sets.
		/// </summary>
		public AvatarIKGoal Goal;
		public Vector3 GoalPosition;
		
		public override void Trigger(GameObject actor)
		{
			var animator = actor.GetComponent<Animator>();
			if (animator == null)
			{
				return;
			}
			animator.SetIKPosition(Goal, GoalPosition);
		}
	}
	
	
	[CutsceneItem("Animator", "Set IK Position Weight", CutsceneItemGenre.ActorItem)]
	public class SetIKPositionWeightAnimatorEvent : CinemaActorEvent
	{
		public AvatarIKGoal Goal;
		public float Value;
		
		public override void Trigger(GameObject actor)
		{
			var animator = actor.GetComponent<Animator>();
			if (animator == null)
			{
				return;
			}
			animator.SetIKPositionWeight(Goal, Value);
		}
	}

	
	[CutsceneItem("Animator", "Set IK Rotation", CutsceneItemGenre.ActorItem)]
	public class SetIKRotationAnimatorEvent : CinemaActorEvent
	{
		public AvatarIKGoal Goal;
		public Quaternion GoalRotation;
		
		public override void Trigger(GameObject actor)
		{
			var animator = actor.GetComponent<Animator>();
			if (animator == null)
			{
				return;
			}
			animator.SetIKRotation(Goal, GoalRotation);
		}
	}
	
	
	[CutsceneItem("Animator", "Set IK Rotation Weight", CutsceneItemGenre.ActorItem)]
	public class SetIKRotationWeightAnimatorEvent : CinemaActorEvent
	{
		public AvatarIKGoal Goal;
		public float Value;
		
		public override void Trigger(GameObject actor)
		{
			var animator = actor.GetComponent<Animator>();
			if (animator == null)
			{
				return;
			}
			animator.SetIKRotationWeight(Goal, Value);
		}
	}
	
	 
	[CutsceneItem("Animator", "Set Integer", CutsceneItemGenre.ActorItem, CutsceneItemGenre.MecanimItem)]
	public class SetIntegerAnimatorEvent : CinemaActorEvent
	{
		 /// <summary>
		 /// Private and overwritten on every trigger, so it is never set from outside; only Value
		 /// is configured per event.
		 /// </summary>
		 string IntName;
		public int Value;
		
		public override void Trigger(GameObject actor)
		{
			
			// The parameter name is the actor's character name from the Characters table plus
			// "Int", e.g. a row named "Cat" gives "CatInt". The actor must carry a MapObject whose
			// instanceId is a row in that table.
			IntName = TSingleton<TableDB>.Singleton.Characters[actor.GetComponent<MapObject>().instanceId] .m_CharacterName + "Int";
			// Both Seagul1 and Seagul2 drive the single shared parameter SeagulInt.
			if (IntName == "Seagul1Int" || IntName == "Seagul2Int")
			{
				IntName = "SeagulInt";
			}
			var animator = actor.GetComponent<Animator>();
			if (animator == null)
			{
				return;
			}
			animator.SetInteger(IntName, Value);
		}
	}
	#endregion Mecanim Animation
}
