/*
 * Saves or restores Maria's recorded position for an actor whose MapObject instance id matches
 * Maria's. Saving copies the user's mariaposition into PlayerData's temporary slot. Restoring
 * writes it back, moves the actor there and saves the user record.
 */
using UnityEngine;
using ClientCore;
using CinemaDirector;
using Loxodon.Framework.Contexts;


[CutsceneItem("Match3", "SetMariaNowPosition", CutsceneItemGenre.ActorItem)]
public class SetMariaNowPosition : CinemaActorEvent
{
	public bool SaveOrReturn=true;

	public override void Trigger (GameObject actor)
	{
		if(actor!=null&&actor.GetComponent<MapObject>().instanceId==(int)TableList.Maria){
			if(SaveOrReturn){
				PlayerData.instance.mariaPositiontemp = GameRecord.User.mariaposition;
			}else{
				GameRecord.User.mariaposition = PlayerData.instance.mariaPositiontemp;
				actor.transform.position = GameRecord.User.mariaposition;
				TSingleton<GameRecord>.Singleton.SaveUser(true);
			}
		}
	}
}
