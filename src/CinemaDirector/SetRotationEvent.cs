/*
 * Cutscene actor event that starts a LeanTween rotation of the actor to the Rotation angles over
 * rotateTime. It does nothing when the actor is null.
 */
using UnityEngine;

namespace CinemaDirector
{

    /// <summary>
    /// Rotate the actor with LeanTween over rotateTime
    /// </summary>
    [CutsceneItem("Transform", "Set Rotation", CutsceneItemGenre.ActorItem)]
    public class SetRotationEvent : CinemaActorEvent
    {
        public Vector3 Rotation;
        public float rotateTime;

        public override void Trigger(GameObject actor)
        {
            if (actor != null)
            {
                LeanTween.rotate(actor, Rotation, rotateTime);
            }
        }

    }

}
