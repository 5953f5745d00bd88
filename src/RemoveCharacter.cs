/*
 * Removes the map object whose id equals this track's actor id. Any exception during lookup or
 * removal is logged and swallowed, so the cutscene carries on.
 */
using UnityEngine;
using CinemaDirector;
using ClientCore;

[CutsceneItem("Match3", "RemoveCharacter", CutsceneItemGenre.ActorItem)]
public class RemoveCharacter : CinemaActorEvent
{
	public override void Trigger (GameObject Actor)
	{
		try 
		{
			MapObjectManager.instance.RemoveObject(MapObjectManager.instance.GetMapObject(
                                                                                ActorTrackGroup.ActorID));
        }
		catch 
		{
			Debug.Log ("RemoveCharacter Fail!");
		}
	}
}
