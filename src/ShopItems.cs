/*
 * Turns one shop slot into a buy button. GiftOnClick or GoldOnClick attaches a click handler that,
 * when the device is online, looks up the goods row for GoodsId and starts a store purchase
 * through IAPManager. On success the handler credits silver and any items, records the purchase
 * and the paid total on GameRecord.User, saves, and shows the feedback window. It then adds the
 * price to UIShop.instance.costGold before closing the shop, and UIShop.OnHide reads that total.
 * goldFly and Fly animate pooled coin effects from the slot's image toward the main panel's gold
 * icon.
 */
using ClientCore;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopItems : MonoBehaviour
{
    [HideInInspector]
    public int GoodsId;

    public GameObject ItemObj;
    public Image ItemImage;
    public Text ItemCount;
    public Text ItemPrice;
    public Button BuyButton;
    public Image SmallBombImage;
    public Text SmallBombCount;
    public Image RainbowImage;
    public Text RainbowCount;
    public Image MiddleBombImage;
    public Text MiddleBombText;
    public Image HammerImage;
    public Text HammerCount;
    public Text GiftName;

    /// <summary>
    /// Gift packs grant silver plus four item counts, each taken from an m_*Item field that may be
    /// zero, and are logged in BuyGiftInShop; unlike GoldOnClick, no stat events are sent.
    /// </summary>
    public void GiftOnClick()
    {
        BuyButton.onClick.AddListener(() =>
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                TSingleton<UIManager>.Singleton.ShowWindow("NoConnection", null, UILayer.Notice, null, true);
                return;
            }
            // The row is looked up on each click, so a new GoodsId takes effect on the next press.
            TableGoods giftGoods = TSingleton<TableDB>.Singleton.GoodsTable[GoodsId];
            IAPManager.instance.BuyProductID(giftGoods.m_IAPId.ToString(), (iap) =>
            {
                Debug.Log("购买成功");
                CurrencyManager.instance.AddSilver(giftGoods.m_Count, CurrencyType.SHOP);
                GameRecord.User.itemZhaDanCount += giftGoods.m_ZhadanItem;
                GameRecord.User.itemZhaYaoCount += giftGoods.m_ZhayaoItem;
                GameRecord.User.itemCaihongCount += giftGoods.m_CaihongItem;
                GameRecord.User.itemChuiziCount += giftGoods.m_ChuiziItem;
                GameRecord.User.BuyGiftInShop.Add(giftGoods.m_ID);
                GameRecord.User.GoldPayCount += giftGoods.m_Price;
                TSingleton<GameRecord>.Singleton.SaveUser(true);
                TSingleton<GoodsManager>.Singleton.TiShiType = 2;
                TSingleton<UIManager>.Singleton.ShowWindow("TiShiFanKui", null, UILayer.Notice, null, true);
                if (UIShop.instance != null)
                {
                    // costGold becomes nonzero here, which sends UIShop.OnHide down the buy-steps
                    // path instead of the fallback; CloseWindow must come after this addition for
                    // that check to see it.
                    UIShop.instance.costGold += giftGoods.m_Price;
                    UIShop.instance.CloseWindow();
                }
            }, () =>
            {
                // A failed purchase only logs, so no counts change and the shop stays open.
                Debug.Log("购买失败");
            });
        });
    }

    public void GoldOnClick()
    {
        BuyButton.onClick.AddListener(() =>
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                TSingleton<UIManager>.Singleton.ShowWindow("NoConnection", null, UILayer.Notice, null, true);
                return;
            }
            TableGoods goldGoods = TSingleton<TableDB>.Singleton.GoodsTable[GoodsId];
            IAPManager.instance.BuyProductID(goldGoods.m_IAPId.ToString(), (iap) =>
            {
                Debug.Log("购买成功");
                CurrencyManager.instance.AddSilver(goldGoods.m_Count, CurrencyType.SHOP);
                GameRecord.User.BuyGoldInShop.Add(goldGoods.m_ID);
                GameRecord.User.GoldPayCount += goldGoods.m_Price;
                TSingleton<GameRecord>.Singleton.SaveUser(true);
                TSingleton<GoodsManager>.Singleton.TiShiType = 2;
                TSingleton<UIManager>.Singleton.ShowWindow("TiShiFanKui", null, UILayer.Notice, null, true);
                StatManager.instance.Pay(goldGoods.m_Price, StatPaySource.GooglePlay, goldGoods.m_Count);
                StatManager.instance.Buy(goldGoods.m_StatisticsId.ToString(), goldGoods.m_Count, goldGoods.m_Price);
                Dictionary<StatEventParam, string> statParam = new Dictionary<StatEventParam, string>();
                statParam[StatEventParam.Item_Id] = goldGoods.m_ID.ToString();
                // Operate_Type is added only when the shop instance exists, so the Buy event may
                // carry just Item_Id.
                if (UIShop.instance != null)
                    statParam[StatEventParam.Operate_Type] = UIShop.instance.openFromType.ToString();
                StatManager.instance.Event(StatEvent.Buy, statParam);
                if (UIShop.instance != null)
                {
                    UIShop.instance.costGold += goldGoods.m_Price;
                    UIShop.instance.CloseWindow();
                }
            }, () =>
            {
                Debug.Log("购买失败");
            });
        });
    }

    /// <summary>
    /// Spawns five pooled coin effects at the slot image and launches one every 0.08 s, so the last
    /// starts about 0.32 s after the first; each one is despawned by Fly.
    /// </summary>
    IEnumerator goldFly()
    {
        GameObject[] gold = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            gold[i] = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("E_Gold_Fly", PREFAB_TYPE.EFFECT, 1);
            gold[i].transform.position = ItemImage.transform.position;
            Fly(gold[i].gameObject, gold[i].transform.position, MainPanelControl.instance.GoldImage.transform.position);
            yield return new WaitForSeconds(0.08f);
        }
    }

    void Fly(GameObject obj, Vector3 from, Vector3 to)
    {
        // Both control points sit Constants.gapoffest below the start height, one under the
        // target's x and one under the start's x, so the coin dips before travelling to the
        // target; z is forced to 0.
        Vector3 c = new Vector3(to.x, from.y - Constants.gapoffest, 0);
        Vector3 c1 = new Vector3(from.x, from.y - Constants.gapoffest, 0);
        Vector3[] path = { from, c, c1, to };
        LTBezierPath ltPath = new LTBezierPath(path);
        float flyTime = 1.0f;
        // easeInQuad makes the one-second flight start slow and speed up; the completion callback
        // returns the object to the EFFECT pool, so callers must not despawn it themselves.
        LeanTween.move(obj, ltPath.pts, flyTime).setOnComplete(() =>
        {
            TSingleton<PrefabPoolManager>.Singleton.DespawnObject(obj, PREFAB_TYPE.EFFECT);
        }).setEase(LeanTweenType.easeInQuad);
    }
}
