/*
 * Shows up to two holiday gift packs from the player's HolidayGift goods ids and sells them
 * through IAPManager. OnCreated fills the two slots and wires each buy button once. OnShow counts
 * the showing, logs it, and picks which slots are visible from the packs still unbought. A
 * successful purchase grants the pack's silver, items and infinite-stamina time, removes the pack,
 * adds its price to GoldPayCount, saves, and closes the window. chooseCount is set by CloseWindow
 * or by a purchase, and decides whether OnHide reopens the main panel's window.
 */
using System;
using System.Collections.Generic;
using ClientCore;
using DG.Tweening;
using Facebook;
using UnityEngine;
using UnityEngine.UI;

public class UIHolidayGift : BaseWindow
{
    public GiftItems[] giftObj;

    /// <summary>
    /// Kept in PlayerPrefs and shared by every instance; it reads 0 until first set.
    /// </summary>
    public static int ShowCount
    {
        set
        {
            PlayerPrefs.SetInt("HolidayShowCount", value);
        }
        get
        {
            return PlayerPrefs.GetInt("HolidayShowCount");
        }
    }

    /// <summary>
    /// Set to 0 on creation, 1 after a purchase and 2 after CloseWindow. Any value above 0 makes
    /// OnHide call MainPanelControl.ShowWindow.
    /// </summary>
    [HideInInspector] public int chooseCount;

    protected override void OnCreated()
    {
        base.OnCreated();

        chooseCount = 0;

        InitGift();
    }
    
    private void InitGift()
    {
        // Clears the one-time flag, and saves only when the flag was set.
        if (GameRecord.User.IsInitShowHoliday)
        {
            GameRecord.User.IsInitShowHoliday = false;
            TSingleton<GameRecord>.Singleton.SaveUser(true);
        }
        
        // Slots are filled only when the list fits the two slots; with three or more ids, none are
        // filled. With fewer than two ids, the unused slot keeps its prefab content.
        if (GameRecord.User.HolidayGift.Count <= 2 && giftObj.Length == 2)
        {
            for (int i = 0; i < GameRecord.User.HolidayGift.Count; i++)
            {
                TableGoods goodsConfig = TSingleton<TableDB>.Singleton.GoodsTable[GameRecord.User.HolidayGift[i]];
                giftObj[i].GoodsId = GameRecord.User.HolidayGift[i];
                giftObj[i].goldCount.text = goodsConfig.m_Count.ToString();
                giftObj[i].zhadanCount.text = "×" + goodsConfig.m_ZhadanItem;
                giftObj[i].rainbowCount.text = "×" + goodsConfig.m_CaihongItem;
                giftObj[i].zhayaoCount.text = "×" + goodsConfig.m_ZhayaoItem;
                giftObj[i].hammerCount.text = "×" + goodsConfig.m_ChuiziItem;
                giftObj[i].bigHammerCount.text = "×" + goodsConfig.m_BigHammerItem;
                // Minutes are shown as whole hours by integer division: 90 minutes shows "1h".
                giftObj[i].wuxianCount.text = (goodsConfig.m_WuXianItem / 60) + "h";
                giftObj[i].PackagePrice.text = "$ " + goodsConfig.m_Price;
                giftObj[i].sale.text = goodsConfig.m_Sale * 100 + "%";
                // Runs from OnCreated, so each button gets its listener once per window instance.
                AddBuyBtnEvents(giftObj[i]);
                
                giftObj[i].gold.sprite = TSingleton<RTexture>.Singleton.LoadSprite(goodsConfig.m_SpecialImage);
                giftObj[i].gold.SetNativeSize();
                
                
            }
        }
    }
    
    protected override void OnShow(object[] param)
    {
        base.OnShow(param);

        ShowCount++;

        Dictionary<StatEventParam, string> eventparam = new Dictionary<StatEventParam, string>();
        // The logged value joins IntHolidayGiftCount and the updated ShowCount with an underscore,
        // e.g. "2_5".
        eventparam.Add(StatEventParam.Package_Count, GameRecord.User.IntHolidayGiftCount + "_" + ShowCount);
        StatManager.instance.Event(StatEvent.OpenHolidayPackage, eventparam);

        // With two or more packs left, every slot shows. With exactly one, only its slot shows.
        // With none, the slots keep their previous state.
        if (GameRecord.User.HolidayGift.Count > 1)
        {
            for (int i = 0; i < giftObj.Length; i++)
            {
                giftObj[i].gameObject.SetActive(true);
            }
        }
        else if(GameRecord.User.HolidayGift.Count > 0)
        {
            for (int i = 0; i < giftObj.Length; i++)
            {
                giftObj[i].gameObject.SetActive(false);
            }
            // Goods 3016 always uses slot 0.
            if (GameRecord.User.HolidayGift.Contains(3016))
            {
                giftObj[0].gameObject.SetActive(true);
            }
            else
            {
                // Otherwise the slot whose GoodsId matches the remaining id is shown, with slot 0
                // as the fallback.
                int index = giftObj[1].GoodsId == GameRecord.User.HolidayGift[0] ? 1 : 0;
                giftObj[index].gameObject.SetActive(true);
            }
        }
    }
    
    public void CloseWindow()
    {
        chooseCount = 2;
        Close();
    }

    protected override void OnHide()
    {
        base.OnHide();

        if (chooseCount > 0 && MainPanelControl.instance != null)
        {
            MainPanelControl.instance.ShowWindow();
        }
    }
    
    private void AddBuyBtnEvents(GiftItems items)
    {
        // The lambda reads items.GoodsId at click time, so it uses the id InitGift assigned to
        // that slot.
        items.BuyButton.onClick.AddListener(() =>
        {
            //取得商品信息
            TableGoods giftGoods = TSingleton<TableDB>.Singleton.GoodsTable[items.GoodsId];
            
            IAPManager.instance.BuyProductID(giftGoods.m_IAPId.ToString(), iap =>
            {
                Debug.Log("购买成功");
                //发钻石
                CurrencyManager.instance.AddSilver(giftGoods.m_Count, CurrencyType.HOLIDAYGIFT);
                //发道具
                GameRecord.User.itemZhaDanCount += giftGoods.m_ZhadanItem;
                GameRecord.User.itemZhaYaoCount += giftGoods.m_ZhayaoItem;
                GameRecord.User.itemCaihongCount += giftGoods.m_CaihongItem;
                GameRecord.User.itemChuiziCount += giftGoods.m_ChuiziItem;
                GameRecord.User.itemBigHammerCount += giftGoods.m_BigHammerItem;

                //临时处理，如果送了无限精力的话
                if (Stamina.instance.staminaIsInfinite)
                {
                    GameRecord.User.myTime = DateTime.Parse(GameRecord.User.myTime).AddMinutes(giftGoods.m_WuXianItem).ToString();
                }
                else//正常情况
                {
                    GameRecord.User.myTime = DateTime.Now.AddMinutes(giftGoods.m_WuXianItem).ToString();
                    GameRecord.User.staminaIsInfinite = (int)IsInfinitVariable.Yes;
                }

                if (GameRecord.User.HolidayGift.Contains(items.GoodsId))
                {
                    GameRecord.User.HolidayGift.Remove(items.GoodsId);
                }

                GameRecord.User.HolidayPriceCount = 0;
                // Buying the last pack ends the holiday offer: GiftIsOpenTime becomes now and the
                // main panel's button is hidden.
                if (GameRecord.User.HolidayGift.Count == 0)
                {
                    GameRecord.User.GiftIsOpenTime = DateTime.Now.ToString();
                    GameRecord.User.IsHolidayGiftOpen = false;
                    if (MainPanelControl.instance != null)
                    {
                        MainPanelControl.instance.holidayGiftButton.SetActive(false);
                    }
                }

                //IAP记录
                GameRecord.User.GoldPayCount += giftGoods.m_Price;

                // GoldPayCount now includes this price. The first-tier choices in GoldPackManager
                // and UISpecialOffer compare against that total.
                TSingleton<ClientCore.GameRecord>.Singleton.SaveUser(true);
                
                //弹出反馈
                //远程购买的话，反馈商品数量
                TSingleton<GoodsManager>.Singleton.TiShiType = 2;
                TSingleton<UIManager>.Singleton.ShowWindow("TiShiFanKui", null, UILayer.Notice, null, true);
                //打点
                StatManager.instance.Pay((double)giftGoods.m_Price, StatPaySource.GooglePlay, giftGoods.m_ID.ToString(), 1, giftGoods.m_Price);
                StatManager.instance.Buy(giftGoods.m_StatisticsId.ToString(), giftGoods.m_Count, giftGoods.m_Price);
                // The window is looked up by name and marked as bought, so its OnHide still
                // reopens the main panel.
                UIHolidayGift holidayGiftWindow = (UIHolidayGift)TSingleton<UIManager>.Singleton.GetWindow("HolidayGift");
                if (holidayGiftWindow != null)
                {
                    holidayGiftWindow.chooseCount = 1;
                    holidayGiftWindow.Close();
                }
                
                Dictionary<StatEventParam, string> eventparam = new Dictionary<StatEventParam, string>();
                eventparam.Add(StatEventParam.Item_Id, giftGoods.m_StatisticsId.ToString());
                eventparam.Add(StatEventParam.Package_Count, GameRecord.User.IntHolidayGiftCount + "_" + ShowCount);
                StatManager.instance.Event(StatEvent.BuyHolidayPackage, eventparam);
                
            }, () =>
            {
                // On failure, only an event with the statistics id is logged; nothing is granted
                // and the window stays open.
                Dictionary<StatEventParam, string> eventparam = new Dictionary<StatEventParam, string>();
                eventparam.Add(StatEventParam.Item_Id, giftGoods.m_StatisticsId.ToString());
                StatManager.instance.Event(StatEvent.BuyHolidayPackageFailed, eventparam);
                Debug.Log("购买失败");
            });
        });
    }
}
