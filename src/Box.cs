/*
 * Cutscene global event that spawns a food model under the parent of a fixed map object chosen by
 * Restaurant. Simple uses the FoodsTable entry for ModelID at the prefab's own position. French
 * and Japan use entry 16 and then set a fixed local position.
 */
using UnityEngine;
using CinemaDirector;
using ClientCore;

[CutsceneItem("Match3", "Box", CutsceneItemGenre.GlobalItem)]
public class Box : CinemaCamearaEvent
{
    public int ModelID;

    public RType Restaurant = RType.Simple;
    public enum RType
    {
        Simple=0,
        French=1,
        Japan=2,
    };

    private Transform parentObj;

    public override void Trigger()
    {
        if (Restaurant == RType.Simple)
        {
            // GetMapObject's result is dereferenced directly, so that map object must exist when
            // the event fires.
            parentObj = MapObjectManager.instance.GetMapObject(120).transform.parent;
            RPrefab.instance.Instantiate("Prefabs/Food/", TableDB.Singleton.FoodsTable[ModelID].m_PictureName, parentObj);
        }

        if (Restaurant == RType.French)
        {
            parentObj = MapObjectManager.instance.GetMapObject(134).transform.parent;
            GameObject Model = RPrefab.instance.Instantiate("Prefabs/Food/", TableDB.Singleton.FoodsTable[16].m_PictureName, parentObj);
            Model.transform.localPosition = new Vector3(-2.76f, 6f, -54.15f);
        }
        if (Restaurant == RType.Japan)
        {
            parentObj = MapObjectManager.instance.GetMapObject(304).transform.parent;
            GameObject Model = RPrefab.instance.Instantiate("Prefabs/Food/", TableDB.Singleton.FoodsTable[16].m_PictureName, parentObj);
            Model.transform.localPosition = new Vector3(-11f, -5.1f, -4.7f);
        }

    }

}
