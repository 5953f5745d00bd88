/*
 * Beginner gift package window: it sells one goods entry from TableDB through an in-app purchase.
 * OnCreated binds the buy button once. Each show increments a persistent show counter in
 * PlayerPrefs and sends it with a stat event. A successful purchase adds the package's currency,
 * items and infinite-stamina minutes to GameRecord.User, hides the gift button, saves, and closes
 * the window. Closing through CloseWindow sets _chooseCount so that OnHide reopens the main panel.
 */
using ClientCore;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class UIBeginnerGift : BaseWindow
{

    private int _chooseCount;

    public GiftItems giftObj;

    /// <summary>
    /// Key into TableDB.GoodsTable; it decides which goods entry this window sells.
    /// </summary>
    public int GoodsID = 3020;

    protected override void OnCreated()
    {
        base.OnCreated();
        // The listener is attached once per window creation, not on each show, so repeated shows
        // add no extra handlers.
        InitGift();
    }

    private void InitGift()
    {
        TableGoods giftInfo = TableDB.Singleton.GoodsTable[GoodsID];
        giftObj.GoodsId = GoodsID;
        BuyBeginnerGiftBtn(giftObj);
    }

    /// <summary>
    /// Stored in PlayerPrefs, so the count persists between sessions; each show adds one.
    /// </summary>
    public static int NewUserShowCount
    {
        get
        {
            return PlayerPrefs.GetInt("NewUserShowCount", 0);
        }
        set
        {
            PlayerPrefs.SetInt("NewUserShowCount", value);
        }
    }

    protected override void OnShow(object[] param)
    {
        base.OnShow(param);
        NewUserShowCount++;
        Dictionary<StatEventParam, string> showEventParams = new Dictionary<StatEventParam, string>()
        {
            { StatEventParam.Item_Id , GoodsID.ToString()},
            { StatEventParam.Package_Count , NewUserShowCount.ToString() }
        };
        StatManager.instance.Event(StatEvent.OpenNewUserPackage, showEventParams);
        GameRecord.Singleton.SaveUser();
        // Reset so that closing by any path other than CloseWindow does not reopen the main panel.
        _chooseCount = 0;
    }

    public void CloseWindow()
    {
        _chooseCount = 1;
        Close();
    }

    protected override void OnHide()
    {
        base.OnHide();
        if (_chooseCount == 1 && MainPanelControl.instance != null)
        {
            MainPanelControl.instance.ShowWindow();
        }
    }

    public void BuyBeginnerGiftBtn(GiftItems giftObj)
        {
        giftObj.BuyButton.onClick.AddListener(() => {
            // The goods entry is looked up at click time, using the GoodsId set in InitGift.
            TableGoods giftGoods = TableDB.Singleton.GoodsTable[giftObj.GoodsId];
            IAPManager.instance.BuyProductID(giftGoods.m_IAPId.ToString(), (iap) =>
            {
                Debug.Log("购买成功");
                //奖励              
                CurrencyManager.instance.AddSilver(giftGoods.m_Count, CurrencyType.BEGINNERGIFT);
                // Each item counter gets the package's amount added to its current value.
                GameRecord.User.itemZhaDanCount = GameRecord.User.itemZhaDanCount + giftGoods.m_ZhadanItem;
                GameRecord.User.itemZhaYaoCount = GameRecord.User.itemZhaYaoCount + giftGoods.m_ZhayaoItem;
                GameRecord.User.itemCaihongCount = GameRecord.User.itemCaihongCount + giftGoods.m_CaihongItem;
                GameRecord.User.itemChuiziCount = GameRecord.User.itemChuiziCount + giftGoods.m_ChuiziItem;
                GameRecord.User.itemBigHammerCount = GameRecord.User.itemBigHammerCount + giftGoods.m_BigHammerItem;
                // If infinite stamina is active, the minutes extend the existing end time;
                // otherwise the end time starts from now and infinite stamina is switched on. For
                // example, 30 minutes added to an end time 20 minutes away moves it to 50 minutes
                // away.
                if (Stamina.instance.staminaIsInfinite)
                    GameRecord.User.myTime = System.DateTime.Parse(GameRecord.User.myTime).AddMinutes(giftGoods.m_WuXianItem).ToString();
                else
                {
                    GameRecord.User.myTime = System.DateTime.Now.AddMinutes(giftGoods.m_WuXianItem).ToString();
                    GameRecord.User.staminaIsInfinite = 1;

                }
                // Marks the gift as used and records when it was bought.
                GameRecord.User.IsOpenBeginnerGift = false;
                GameRecord.User.GiftIsOpenTime = System.DateTime.Now.ToString();

                if (MainPanelControl.instance != null)
                {
                    MainPanelControl.instance.BeginnerGiftButton.SetActive(false);
                }

                // Adds the package price to the user's running payment total.
                GameRecord.User.GoldPayCount = GameRecord.User.GoldPayCount + giftGoods.m_Price;

                // Saved after all the grants, so the stored record holds them together.
                GameRecord.Singleton.SaveUser();            

                GoodsManager.Singleton.TiShiType = 2;
                UIManager.Singleton.ShowWindow("TiShiFanKui");
                StatManager.instance.Pay(giftGoods.m_Price, StatPaySource.GooglePlay, giftGoods.m_ID.ToString(), 1, giftGoods.m_Price);
                StatManager.instance.Buy(giftGoods.m_StatisticsId.ToString(), giftGoods.m_Count, giftGoods.m_Price);

                // Closing through the manager runs OnHide with _chooseCount still 0, so the main
                // panel is not reshown from here.
                UIBeginnerGift giftWin = UIManager.Singleton.GetWindow("BeginnerGift") as UIBeginnerGift;
                if (giftWin != null)
                {
                    giftWin.Close();
                }
                Dictionary<StatEventParam, string> buyEevntParams = new Dictionary<StatEventParam, string>()
                {
                    { StatEventParam.Item_Id , giftGoods.m_ID.ToString()},
                    { StatEventParam.Package_Count , NewUserShowCount.ToString() }
                };
                StatManager.instance.Event(StatEvent.BuyNewUserPackage, buyEevntParams);
            }, () =>
            {
                // On failure only a stat event is sent; nothing is granted or saved.
                Debug.Log("购买失败");
                Dictionary<StatEventParam, string> eventParams = new Dictionary<StatEventParam, string>()
                {
                    { StatEventParam.Item_Id , giftGoods.m_ID.ToString()}
                };
                StatManager.instance.Event(StatEvent.BuyNewUserPackageFailed, eventParams);
            });
        });
        }
}
