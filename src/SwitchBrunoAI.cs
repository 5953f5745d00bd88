/*
 * Cutscene actor event that starts or stops BrunoAI's looping playback according to On. It acts
 * only when the actor track group's ID is 38.
 */
using CinemaDirector;
using ClientCore;
using UnityEngine;

[CutsceneItem("Match3", "SwitchBrunoAI", CutsceneItemGenre.ActorItem)]
public class SwitchBrunoAI : CinemaActorEvent
{
    public bool On = true;
    public override void Trigger(GameObject Actor)
    {
        if (ActorTrackGroup.ActorID == 38)
        {
            var a = Actor.GetComponent<BrunoAI>();
            if (On)
                a.StartLoopPlay();
            else
                a.StopPlay();
        }
    }
}
