/*
 * Cutscene actor event that shows or hides the objects named in ShowItems. It looks each name up
 * in the actor's ItemList and sets the object active to isShow.
 */
using UnityEngine;
using System.Collections.Generic;
using CinemaDirector;
[CutsceneItem("Match3", "ShowOrHiddenAnimItem", CutsceneItemGenre.ActorItem)]
public class AnimItem : CinemaActorEvent
{
    public List<string> ShowItems = new List<string>();
    public bool isShow = true;
    public override void Trigger(GameObject Actor)
    {
        for(int i=0;i< ShowItems.Count;i++)
        {
            try
            {
                GameObject g = Actor.GetComponent<ItemList>().GetObj(ShowItems[i]);
                if (g != null)
                {
                    Actor.GetComponent<ItemList>().GetObj(ShowItems[i]).SetActive(isShow);
                }
            }
            catch
            {
                // Reached when the lookup throws, such as when the actor has no ItemList. The name
                // is logged and the loop moves on to the next entry.
                print(Actor.name + ShowItems[i]+"不存在");
            }
        }
    }
}


public class ItemList : MonoBehaviour
{
    public List<GameObject> items = new List<GameObject>();
    public GameObject GetObj(string name)
    {
        GameObject g = null;
        // The scan does not stop at the first match, so with duplicate names the last match wins.
        // Returns null when no name matches.
        for(int i=0;i<items.Count;i++)
        {
            if (items[i].name == name)
            {
                g = items[i];
            }
        }
        return g;
    }

    public void HideAll()
    {
        for (int i = 0; i < items.Count; i++)
        {
            items[i].SetActive(false);
        }
    }
}
