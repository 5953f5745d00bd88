/*
 * Removes map object foodid if the manager finds it; a missing object is skipped without error.
 */
using UnityEngine;
using CinemaDirector;
using ClientCore;

[CutsceneItem("Match3", "RemoveFoodsModel", CutsceneItemGenre.GlobalItem)]
public class RemoveFoodsModel : CinemaCamearaEvent {
	
    public int foodid;

    public override void Trigger ()
	{
		base.Trigger ();

		MapObject model = MapObjectManager.instance.GetMapObject (foodid);
		if(model!=null){
			MapObjectManager.instance.RemoveObject (model);
		}

	}
}
