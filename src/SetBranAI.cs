/*
 * Acts for the Bran actor only: On turns Bran's AI on through BranAIController, and off closes its
 * viewers instead.
 */
using UnityEngine;
using CinemaDirector;
using ClientCore;

[CutsceneItem("Match3", "SwitchBranAI", CutsceneItemGenre.ActorItem)]
public class SetBranAI : CinemaActorEvent
{
    public bool On = true;

    public override void Trigger ( GameObject Actor )
    {
		if(ActorTrackGroup.ActorID==(int)CharactorList.Bran){
        	if (On)
            	BranAIController.instance.SetBranAI();
        	else
            	BranAIController.instance.CloseViewers();
		}
    }
}
