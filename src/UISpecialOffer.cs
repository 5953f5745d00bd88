/*
 * Shows one special offer pack, chosen by a persisted price tier, and sells it through IAPManager.
 * OnInited wires the buy button once. Each OnShow counts the showing, maps PriceLevel to goods
 * 3007–3010, refills the slot, and logs the opening once while SelfShowSpecialPack is set. A
 * purchase grants silver and items, records spend and times, hides the main panel's button, raises
 * PriceLevel by one up to 3, resets SelfShowCount, and closes. SetFirstSpecialOfferLevel picks the
 * starting tier from total spend, and SetSpecialParkUpdateTime works out the next refresh time
 * after a close.
 */
using System;
using System.Collections.Generic;
using ClientCore;
using DG.Tweening;
using Facebook;
using UnityEngine;
using UnityEngine.UI;

public class UISpecialOffer : BaseWindow
{
    public GiftItems giftObj;

    /// <summary>
    /// Set on each click, so the purchase callbacks use the pack that was clicked.
    /// </summary>
    private TableGoods giftGoods;

    //3007特惠礼包 3008折扣礼包 3009巨惠礼包 3010超值礼包
    private int GoodsID = 3007;

    /// <summary>
    /// Kept in PlayerPrefs; it reads 0 until first set and is incremented on every OnShow.
    /// </summary>
    public static int ShowCount
    {
        get
        {
            if (!PlayerPrefs.HasKey("SpecialOfferShowCount"))
            {
                PlayerPrefs.SetInt("SpecialOfferShowCount", 0);
            }
            return PlayerPrefs.GetInt("SpecialOfferShowCount");
        }
        set
        {
            PlayerPrefs.SetInt("SpecialOfferShowCount", value);
        }
    }

    /// <summary>
    /// Reset to 0 after every purchase; nothing here increments it.
    /// </summary>
    public static int SelfShowCount
    {
        set
        {
            PlayerPrefs.SetInt("SpecialOfferSelfShowCount", value);
        }
        get
        {
            if (!PlayerPrefs.HasKey("SpecialOfferSelfShowCount"))
            {
                PlayerPrefs.SetInt("SpecialOfferSelfShowCount", 0);
            }
            return PlayerPrefs.GetInt("SpecialOfferSelfShowCount");
        }
    }

    /// <summary>
    /// Clamped to 0–3 like the gold pack tier, but under its own key, so the two tiers move
    /// independently. PriceLevel++ at 3 stores 3.
    /// </summary>
    public static int PriceLevel
    {
        set
        {
            if (value >= 0 && value < 4)
            {
                PlayerPrefs.SetInt("SpecialParkPriceLevel", value);
            }
            else
            {
                if (value < 0)
                {
                    PlayerPrefs.SetInt("SpecialParkPriceLevel", 0);
                }
                else
                {
                    if (value >= 4)
                    {
                        PlayerPrefs.SetInt("SpecialParkPriceLevel", 3);
                    }
                }
            }
        }
        get
        {
            if (!PlayerPrefs.HasKey("SpecialParkPriceLevel"))
            {
                PlayerPrefs.SetInt("SpecialParkPriceLevel", 0);
            }
            return PlayerPrefs.GetInt("SpecialParkPriceLevel");
        }
    }

    private void InitGift()
    {
        // This local giftGoods hides the field of the same name and feeds only the display text.
        TableGoods giftGoods = TSingleton<TableDB>.Singleton.GoodsTable[GoodsID];
        giftObj.GoodsId = GoodsID;
        giftObj.goldCount.text = giftGoods.m_Count.ToString();
        giftObj.SetNum(giftObj.zhadanCount, giftGoods.m_ZhadanItem);
        giftObj.SetNum(giftObj.rainbowCount, giftGoods.m_CaihongItem);
        giftObj.SetNum(giftObj.zhayaoCount, giftGoods.m_ZhayaoItem);
        giftObj.SetNum(giftObj.hammerCount, giftGoods.m_ChuiziItem);
        giftObj.SetNum(giftObj.bigHammerCount, giftGoods.m_BigHammerItem);
        // Minutes are shown as fractional hours, so 90 becomes "×1.5". A zero value hides the
        // stamina icon instead.
        if (giftGoods.m_WuXianItem > 0)
        {
            giftObj.wuxianCount.text = "×" + giftGoods.m_WuXianItem / 60f;
        }
        else
        {
            giftObj.wuxianImage.gameObject.SetActive(false);
        }
        giftObj.PackagePrice.text = "$ " + giftGoods.m_Price.ToString();
        giftObj.sale.text = giftGoods.m_Sale * 100 + "%";
    }

    /// <summary>
    /// Out-of-range tiers fall back to 3007, though the setter already keeps stored values within
    /// 0–3.
    /// </summary>
    private void SetGoodsID()
    {
        switch (UISpecialOffer.PriceLevel)
        {
            case 0:
                GoodsID = 3007;
                break;
            case 1:
                GoodsID = 3008;
                break;
            case 2:
                GoodsID = 3009;
                break;
            case 3:
                GoodsID = 3010;
                break;
            default:
                GoodsID = 3007;
                break;
        }
    }

    protected override void OnInited()
    {
        base.OnInited();
        // Wiring the button here rather than in OnShow keeps a single listener however often the
        // window is shown.
        Buy(giftObj);
    }

    protected override void OnShow(object[] param)
    {
        base.OnShow(param);
        // Reset on every show, so a close by any path other than CloseWindow, such as a purchase,
        // does not reopen the main panel.
        _chooseCount = 0;
        UISpecialOffer.ShowCount++;
        SetGoodsID();
        InitGift();

        //记录打开的次数
        if (GameRecord.User.SelfShowSpecialPack)
        {
            // Logged once per flag setting: the flag is cleared and saved right after, so later
            // showings are not logged until something sets it again.
            Dictionary<StatEventParam, string> eventparam = new Dictionary<StatEventParam, string>();
            eventparam.Add(StatEventParam.Item_Id, GoodsID.ToString());
            eventparam.Add(StatEventParam.Package_Count, ShowCount.ToString());
            StatManager.instance.Event(StatEvent.OpenSpecialPackage, eventparam);

            GameRecord.User.SelfShowSpecialPack = false;
            TSingleton<GameRecord>.Singleton.SaveUser(true);
        }
    }

    private int _chooseCount;

    /// <summary>
    /// The only place that sets _chooseCount to 1, which makes OnHide reopen the main panel window.
    /// </summary>
    public void CloseWindow()
    {
        _chooseCount = 1;
        Close();
    }

    protected override void OnHide()
    {
        base.OnHide();
        if (_chooseCount == 1 && MainPanelControl.instance != null)
            MainPanelControl.instance.ShowWindow();
    }

    public void Buy(GiftItems giftObj)
    {
        giftObj.BuyButton.onClick.AddListener(() =>
        {
            //取得商品信息
            giftGoods = TSingleton<TableDB>.Singleton.GoodsTable[GoodsID];

            IAPManager.instance.BuyProductID(giftGoods.m_IAPId.ToString(), iap =>
            {
                Debug.Log("购买成功");
                //发钻石
                CurrencyManager.instance.AddSilver(giftGoods.m_Count, CurrencyType.SPECIALOFFER);
                //发道具
                GameRecord.User.itemZhaDanCount += giftGoods.m_ZhadanItem;
                GameRecord.User.itemZhaYaoCount += giftGoods.m_ZhayaoItem;
                GameRecord.User.itemCaihongCount += giftGoods.m_CaihongItem;
                GameRecord.User.itemChuiziCount += giftGoods.m_ChuiziItem;
                GameRecord.User.itemBigHammerCount += giftGoods.m_BigHammerItem;
                //弹出反馈
                //远程购买的话，反馈商品数量
                TSingleton<GoodsManager>.Singleton.TiShiType = 2;
                TSingleton<UIManager>.Singleton.ShowWindow("TiShiFanKui", null, UILayer.Notice, null, true);
                //打点
                StatManager.instance.Pay((double) giftGoods.m_Price, StatPaySource.GooglePlay, giftGoods.m_ID.ToString(), 1, giftGoods.m_Price);
                StatManager.instance.Buy(giftGoods.m_StatisticsId.ToString(), giftGoods.m_Count, giftGoods.m_Price);

                // Spend grows before the tier rises. GiftIsOpenTime and SpecialParkTime both
                // record the purchase moment.
                GameRecord.User.GoldPayCount += giftGoods.m_Price;

                GameRecord.User.GiftIsOpenTime = DateTime.Now.ToString();
                GameRecord.User.SpecialParkTime = DateTime.Now.ToString();
                GameRecord.User.IsOpenSpecialPack = false;

                if (MainPanelControl.instance != null)
                {
                    MainPanelControl.instance.SpecialPackButton.SetActive(false);
                }
                //购买一个后设置促销包等级
                UISpecialOffer.PriceLevel++;
                // The tier has just risen one step, e.g. 1 to 2, so the next show offers 3009
                // instead of 3008; a tier of 3 stays 3.
                UISpecialOffer.SelfShowCount = 0;

                Dictionary<StatEventParam, string> eventparam = new Dictionary<StatEventParam, string>();
                eventparam.Add(StatEventParam.Item_Id, giftObj.GoodsId.ToString());
                eventparam.Add(StatEventParam.Package_Count, ShowCount.ToString());
                StatManager.instance.Event(StatEvent.BuySpecialPackage, eventparam);

                TSingleton<ClientCore.GameRecord>.Singleton.SaveUser(true);
                // Closes without setting _chooseCount, so OnHide does not reopen the main panel.
                Close();
            }, () =>
            {
                // On failure, only an event with the slot's goods id is logged; nothing is granted
                // and the window stays open.
                Dictionary<StatEventParam, string> eventparam = new Dictionary<StatEventParam, string>();
                eventparam.Add(StatEventParam.Item_Id, giftObj.GoodsId.ToString());
                StatManager.instance.Event(StatEvent.BuySpecialPackageFailed, eventparam);
                Debug.Log("购买失败");
            });
        });
    }

    //首次设置促销包档次
    public static void SetFirstSpecialOfferLevel()
    {
        // The top tier needs 9.99 here against 19.99 for the gold pack, so a spend of 12 gives
        // tier 3 here but tier 2 there.
        if (GameRecord.User.GoldPayCount >= 9.99f)
        {
            PriceLevel = 3;
        }
        else if (GameRecord.User.GoldPayCount >= 4.99f)
        {
            PriceLevel = 2;
        }
        else if (GameRecord.User.GoldPayCount >= 1.99f)
        {
            PriceLevel = 1;
        }
        else
        {
            PriceLevel = 0;
        }
    }

    /// <summary>
    /// Rounds the close time up to the next of 08:00, 12:00 or 16:00 that day, or to the next
    /// midnight from 16:00 on. Examples: 07:30 gives 08:00, 10:15 gives 12:00, 15:59 gives 16:00,
    /// and 17:00 gives 00:00 the next day.
    /// </summary>
    public static void SetSpecialParkUpdateTime(DateTime CloseTime)
    {
        int startHour = 0;
        int iHour = CloseTime.Hour;
        // Hours below 8 match only this branch; the if/else-if below fails for them, so startHour
        // stays 8.
        if (iHour < 8)
        {
            startHour = 8;
        }
        if (iHour >= 8 && iHour < 12)
        {
            startHour = 12;
        }
        else if (iHour >= 12 && iHour < 16)
        {
            startHour = 16;
        }
        
        GameRecord.User.SpecialPackUpdateTime = new DateTime(CloseTime.Year, CloseTime.Month, CloseTime.Day, startHour, 0, 0).ToString();
        // From 16:00 on, startHour stays 0, so the same-day value written above is replaced by the
        // next midnight.
        if (iHour >= 16)
        {
            GameRecord.User.SpecialPackUpdateTime = new DateTime(CloseTime.Year, CloseTime.Month, CloseTime.Day, 0, 0, 0).AddDays(1).ToString();
        }
    }
}
