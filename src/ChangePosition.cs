/*
 * Actor event that moves the actor to a fixed position; when the track's ActorID is 1, the
 * position is also saved to the user record.
 */
using ClientCore;
using CinemaDirector;
using UnityEngine;

[CutsceneItem("Match3", "ChangePosition", CutsceneItemGenre.ActorItem)]
public class ChangePosition : CinemaActorEvent
{
    public Vector3 position;

    public override void Trigger(GameObject actor)
    {
        if (actor != null && ActorTrackGroup.ActorID == 1)
        {
            GameRecord.User.mariaposition = this.position;
            TSingleton<GameRecord>.Singleton.SaveUser(true);
        }
        if (actor != null)
        {
            actor.transform.position = this.position;
        }
    }
}
