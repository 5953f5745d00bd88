/*
 * Lets a map item be hold-pressed only when no film is playing and at least one of its unlock
 * entries is in the user's large-map data. When that holds, the base hold handling runs and a
 * HoldBar window opens for this item.
 */
using ClientCore;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MapItemObject : MapObject
{
    public MapItemObject() : base()
    {
    }

    protected override void OnHoldPress(float holdTime)
    {
        if (GoodsManager.Singleton.isPlayFilm == false)
        {
            // The item row is instanceId - 100, so instance 105 reads row 5. The break makes the
            // bar open once, even when several entries match.
            for(int i = 0; i < TableDB.Singleton.ItemsTable[instanceId - 100].m_UnlockContent.Length; i++)
            {
                if(GameRecord.User.LargeMapData.Contains(TableDB.Singleton.ItemsTable[instanceId - 100].m_UnlockContent[i]))
                {
                    base.OnHoldPress(holdTime);

                    UIManager.instance.ShowWindow("HoldBar", new object[] { false, holdTime, transform.position, instanceId, transform }, UILayer.Loading, null, false);
                    break;
                }
            }
        }
    }
}
