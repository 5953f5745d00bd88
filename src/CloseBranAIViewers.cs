/*
 * Actor event that hides all Bran viewers and stops their coroutines through the controller's
 * static instance.
 */
using CinemaDirector;
using UnityEngine;

[CutsceneItem("Match3", "CloseBranAIViewers", CutsceneItemGenre.ActorItem)]
public class CloseBranAIViewers : CinemaActorEvent
{
    public CloseBranAIViewers()
    {
    }

    public override void Trigger(GameObject Actor)
    {
        BranAIController.instance.CloseViewers();
    }
}
