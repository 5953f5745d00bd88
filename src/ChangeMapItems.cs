/*
 * Cutscene event that swaps map items: for each ID in mapItems it drops every saved large-map item
 * that shares its unlock target, records the new ID, and replaces the scene object with the new
 * item's model under the old object's parent.
 */
using ClientCore;
using CinemaDirector;
using System.Collections.Generic;
using UnityEngine;

[CutsceneItem("Match3", "ChangeMapItems", CutsceneItemGenre.GlobalItem)]
public class ChangeMapItems : CinemaCamearaEvent
{
    public bool showAnim = true;

    public int[] mapItems;

    private Transform parentObj;

    public override void Trigger()
    {
        for (int i = 0; i < this.mapItems.Length; i++)
        {
            int id = this.mapItems[i];
            // Items are matched by their first unlock content plus 100; for example content 5
            // gives 105, which is also the map object ID looked up below.
            int unlockId = TSingleton<TableDB>.Singleton.NormalItemTable[id].m_UnlockContent[0] + 100;
            List<int> list = new List<int>();
            foreach (int current in GameRecord.User.NormalLargeMapData)
            {
                if (unlockId == TSingleton<TableDB>.Singleton.NormalItemTable[current].m_UnlockContent[0] + 100)
                {
                    list.Add(current);
                }
            }
            // Removal happens after the scan so the saved collection isn't changed while it is
            // being enumerated.
            foreach (int current2 in list)
            {
                GameRecord.User.NormalLargeMapData.Remove(current2);
            }
            GameRecord.User.NormalLargeMapData.Add(id);
            this.parentObj = MapObjectManager.instance.GetMapObject(unlockId).transform.parent;
            MapObjectManager.instance.RemoveObject(MapObjectManager.instance.GetMapObject(unlockId), false);
            MapObjectManager.instance.setModel(TSingleton<TableDB>.Singleton.NormalItemTable[id].m_ModleName, this.parentObj, this.showAnim);
        }
    }
}
