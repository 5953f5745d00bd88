/*
 * Takes item ids out of the user's large-map record and removes their buildings from the map. Each
 * building's map id is the first unlock content of the item's NormalItemTable row plus the
 * Building map type value. With Hide set, item 65 only has its skinned mesh renderer disabled and
 * stays in the record, while any other id is removed as usual.
 */
using UnityEngine;
using System.Collections.Generic;
using CinemaDirector;
using ClientCore;

[CutsceneItem("Match3", "RemoveMapItems", CutsceneItemGenre.GlobalItem)]
public class RemoveMapItems : CinemaCamearaEvent
{
	public int[] mapItems;
	public bool Hide = false;

	public override void Trigger ()	{

		if(!Hide)
			foreach (int s in mapItems)
			{
				GameRecord.User.NormalLargeMapData.Remove(s);
				MapObjectManager.instance.RemoveObject (MapObjectManager.instance.GetMapObject
				                                        (TSingleton<TableDB>.Singleton.NormalItemTable [s].m_UnlockContent[0]+ (int)MapType.Building));
			}
		else
			foreach (int s in mapItems)
			{
				if(s==65){
					SkinnedMeshRenderer model = MapObjectManager.instance.GetMapObject (TSingleton<TableDB>.Singleton.NormalItemTable [s].m_UnlockContent[0]+ (int)MapType.Building).GetComponentInChildren<SkinnedMeshRenderer>();
					model.enabled = false;
					
				}else{
					print ("这个物品不是package，无法隐藏！");
					GameRecord.User.NormalLargeMapData.Remove(s);
					MapObjectManager.instance.RemoveObject (MapObjectManager.instance.GetMapObject
					                                        (TSingleton<TableDB>.Singleton.NormalItemTable [s].m_UnlockContent[0]+ (int)MapType.Building));
				}
			}
		
	}
}
