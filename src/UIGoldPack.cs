/*
 * Gold pack offer window. On show it picks a goods id and gold sprite from the shared price level,
 * reads that goods row, logs an open event when the user flag asks for it, and saves the user
 * record. Buy passes the row's IAP id to the purchase manager. On success it grants currency and
 * items, raises the price level, saves and closes; on failure it only logs an event. The caller's
 * first show parameter survives until OnHide and decides which window opens next.
 */
using System;
using System.Collections.Generic;

using ClientCore;

using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class UIGoldPack : BaseWindow
{
    public Image giftImage;
    public Image goldImage;
    public Sprite[] giftSprite;
    public Sprite[] goldSprite;
    private ClientCore.TableGoods giftGoods;

    /// <summary>
    /// Taken from the first show parameter. In OnHide it chooses the follow-up: 1 opens the main
    /// panel, 2 the step purchase, 3 level start, 4 the bomb purchase window.
    /// </summary>
    int _chooseCount = 0;
    /// <summary>
    /// The default is overwritten by SetGoosIDAndSprite on every show, before the goods row is
    /// read.
    /// </summary>
    int goodsId = 3013;
    protected override void OnShow(params object[] param)
    {
        base.OnShow(param);
        _chooseCount = 0;
        if (param.Length > 0)
            _chooseCount = (int)param[0];

        // Incremented on every show and reported with both the open and buy events.
        GoldPackManager.instance.ShowCount++;

        goldImage.gameObject.SetActive(true);

        // Must run before the table lookup below, because it sets goodsId. SetNativeSize then
        // sizes the image to the sprite just chosen.
        SetGoosIDAndSprite();
        goldImage.SetNativeSize();
        giftGoods = ClientCore.TSingleton<ClientCore.TableDB>.Singleton.GoodsTable[goodsId];

        // Clearing the flag means the open event is logged once, until something sets the flag
        // again.
        if (ClientCore.GameRecord.User.SelfShowGoldPack)
        {
            ClientCore.GameRecord.User.SelfShowGoldPack = false;

            Dictionary<StatEventParam, string> showParams = new Dictionary<StatEventParam, string>();
            showParams.Add(StatEventParam.Item_Id, goodsId.ToString());
            showParams.Add(StatEventParam.Package_Count, GoldPackManager.instance.ShowCount.ToString());
            StatManager.instance.Event(StatEvent.OpenGoldPackage, showParams);
        }

        // Persists the incremented show count and the cleared flag.
        ClientCore.TSingleton<ClientCore.GameRecord>.Singleton.SaveUser(true);
    }

    void SetGoosIDAndSprite()
    {
        // Level 0 gives 3013 and sprite 0, level 1 gives 3014, and levels 2 and 3 share 3015. Any
        // other level falls back to level 0's pair, so after a fourth purchase (level 4) the offer
        // returns to 3013.
        switch (GoldPackManager.instance.PriceLevel)
        {
            case 0:
                goodsId = 3013;
                goldImage.sprite = goldSprite[0];
                break;
            case 1:
                goodsId = 3014;
                goldImage.sprite = goldSprite[1];
                break;
            case 2:
            case 3:
                goodsId = 3015;
                goldImage.sprite = goldSprite[2];
                break;
            default:
                goodsId = 3013;
                goldImage.sprite = goldSprite[0];
                break;
        }
    }

    public void Buy()
    {
        // giftGoods is the row set by OnShow. The first lambda is the success callback and the
        // second is the failure callback.
        IAPManager.instance.BuyProductID(giftGoods.m_IAPId.ToString(), (IAPItem iap) =>
        {
            Debug.Log("购买成功");

            // Grants the row's silver amount and each item count from the purchased goods row.
            CurrencyManager.instance.AddSilver(giftGoods.m_Count, CurrencyType.SPECIALOFFER);
            ClientCore.GameRecord.User.itemZhaDanCount += giftGoods.m_ZhadanItem;
            ClientCore.GameRecord.User.itemZhaYaoCount += giftGoods.m_ZhayaoItem;
            ClientCore.GameRecord.User.itemCaihongCount += giftGoods.m_CaihongItem;
            ClientCore.GameRecord.User.itemChuiziCount += giftGoods.m_ChuiziItem;
            ClientCore.GameRecord.User.itemBigHammerCount += giftGoods.m_BigHammerItem;

            ClientCore.TSingleton<ClientCore.GoodsManager>.Singleton.TiShiType = 2;
            ClientCore.TSingleton<ClientCore.UIManager>.Singleton.ShowWindow("TiShiFanKui", null, ClientCore.UILayer.Notice, null, true);

            StatManager.instance.Pay(giftGoods.m_Price, StatPaySource.GooglePlay, giftGoods.m_ID.ToString(), 1, giftGoods.m_Price);
            StatManager.instance.Buy(giftGoods.m_StatisticsId.ToString(), giftGoods.m_Count, giftGoods.m_Price);
            ClientCore.GameRecord.User.GoldPayCount += giftGoods.m_Price;
            if (MainPanelControl.instance != null)
                MainPanelControl.instance.GoldPackButton.SetActive(false);

            ClientCore.GameRecord.User.GiftIsOpenTime = System.DateTime.Now.ToString();
            ClientCore.GameRecord.User.GoldGiftTime = System.DateTime.Now.ToString();
            ClientCore.GameRecord.User.IsOpenGoldPack = false;
            if (MainPanelControl.instance != null)
                MainPanelControl.instance.GoldPackButton.SetActive(false);

            // Raising the level makes the next show offer the next goods id from the switch above.
            GoldPackManager.instance.PriceLevel++;
            GoldPackManager.instance.SelfTriggerCount = 0;

            // goodsId still holds the value chosen at show time, so the event reports the product
            // that was bought.
            Dictionary<StatEventParam, string> showParams = new Dictionary<StatEventParam, string>();
            showParams.Add(StatEventParam.Item_Id, goodsId.ToString());
            showParams.Add(StatEventParam.Package_Count, GoldPackManager.instance.ShowCount.ToString());
            StatManager.instance.Event(StatEvent.BuyGoldPackage, showParams);
            
            // Saved before Close, so the grants and time stamps persist whichever window opens
            // next.
            ClientCore.TSingleton<ClientCore.GameRecord>.Singleton.SaveUser(true);

            Close();
        },
        () => {
            // Only the failure event is logged here. No record changes and the window stays open.
            Dictionary<StatEventParam, string> showParams = new Dictionary<StatEventParam, string>();
            showParams.Add(StatEventParam.Item_Id, goodsId.ToString());
            StatManager.instance.Event(StatEvent.BuyGoldPackageFailed, showParams);
            Debug.Log("购买失败");
        });
    }

    public void CloseWindow()
    {
        // Values 2, 3 and 4 are kept so their follow-up window still opens after a manual close.
        // Any other value, including the default 0, becomes 1 and returns to the main panel.
        if (_chooseCount != 2 && _chooseCount != 3 && _chooseCount != 4)
            _chooseCount = 1;
        Close();
    }

    protected override void OnHide()
    {
        base.OnHide();

        if (_chooseCount == 1 && MainPanelControl.instance != null)
            MainPanelControl.instance.ShowWindow();

        if (_chooseCount == 2)
            ClientCore.TSingleton<ClientCore.UIManager>.Singleton.GetWindow<UIBuySteps>("BuySteps", true).BuyStepEx();

        if (_chooseCount == 3)
        {
            ClientCore.TSingleton<ClientCore.UIManager>.Singleton.ShowWindow("StartLevel", new UnityEngine.Object[] { }, ClientCore.UILayer.Popup, null, true);
        }

        if (_chooseCount == 4)
        {
            ClientCore.TSingleton<ClientCore.UIManager>.Singleton.ShowWindow("BuyBomb", new object[] { 1 }, ClientCore.UILayer.Popup, null, true);
        }
    }
}
