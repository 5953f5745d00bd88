/*
 * Puts a food sprite on an actor's plate, or clears it, and acts only for actors whose track id is
 * 1 or 28. The sprite name is the picture name from food table row ModelID minus 10000 plus
 * ".png". It is loaded from the "ui/sprites/food" bundle through the application context's
 * AssetBundleManager.
 */
using UnityEngine;
using CinemaDirector;
using ClientCore;
using Loxodon.Framework.Contexts;

[CutsceneItem("Match3", "PlateFood", CutsceneItemGenre.ActorItem)]
public class LoadPlateFood : CinemaDirector.CinemaActorEvent
{

    public int ModelID;
	public bool ShowIt = true;
	
	public override void Trigger (GameObject Actor)
	{ 	
		if (ActorTrackGroup.ActorID == 1 || ActorTrackGroup.ActorID == 28)
		{
			if (ShowIt)
			{
				Sprite plateFood=LoadSprite("ui/sprites/food",
					TSingleton<TableDB>.Singleton.FoodsTable [ModelID - 10000].m_PictureName+".png");
				// The plate is the first entry of the actor's ItemList. Showing also activates the
				// plate object, while hiding only nulls the sprite and leaves the object's active
				// state as it was.
				SpriteRenderer plate = Actor.GetComponent<ItemList>().items[0].GetComponent<SpriteRenderer>();
				plate.sprite = plateFood;
				plate.gameObject.SetActive(true);
			}
			else
			{
				Actor.GetComponent<ItemList>().items[0].GetComponent<SpriteRenderer>().sprite = null;
			}
		}
	}
	Sprite LoadSprite(string assetbundle, string spriteName)
	{
		AssetBundleManager assetManager = Context.GetApplicationContext().GetService<AssetBundleManager>();
		return assetManager.LoadSprite(assetbundle,spriteName);
	}
	
}
