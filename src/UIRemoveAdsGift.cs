/*
 * Sells the remove-ads gift from goods row 3024 and records how the window was reached. OnShow
 * reads _isInitiative from its first parameter, bumps a show or click counter with a matching stat
 * event, prices the button from the row and rebinds the buy handler. A successful purchase adds
 * the row's four item counts, sets IsBuyRemoveAdsGift and logs a second stat split the same way.
 * It then shows the feedback window, hides the main panel's remove-ads button and closes through
 * CloseWindow so OnHide reopens the main panel.
 */
using System.Collections.Generic;
using ClientCore;
using UnityEngine;
using UnityEngine.UI;


public class UIRemoveAdsGift : BaseWindow {

    public Button BuyButton;

    public Text BuyPrice;
    
    private int _chooseCount;
    
    private int _removeAdsGiftId = 3024;

    /// <summary>
    /// Keeps its last value when OnShow gets no parameter, so a show without one repeats the
    /// previous mode.
    /// </summary>
    private bool _isInitiative;
    private void BindBuyPiggyEvent()
    {
        // OnShow rebinds on every show; clearing first keeps one purchase per click.
        BuyButton.onClick.RemoveAllListeners();
        BuyButton.onClick.AddListener(delegate
        {            
            TableGoods giftGoods = TSingleton<TableDB>.Singleton.GoodsTable[_removeAdsGiftId];
            IAPManager.instance.BuyProductID(giftGoods.m_IAPId.ToString(), delegate(IAPItem iap) {
                Debug.Log("购买成功");
                GameRecord.User.itemZhaDanCount += giftGoods.m_ZhadanItem;
                GameRecord.User.itemZhaYaoCount += giftGoods.m_ZhayaoItem;
                GameRecord.User.itemCaihongCount += giftGoods.m_CaihongItem;
                GameRecord.User.itemChuiziCount += giftGoods.m_ChuiziItem;
                GameRecord.User.IsBuyRemoveAdsGift = true;
                Debug.Log("RemoveAdSpRICE" + giftGoods.m_Price);
                TSingleton<GameRecord>.Singleton.SaveUser(true);
                Dictionary<StatEventParam, string> props = new Dictionary<StatEventParam, string>();
                // _isInitiative is read when the purchase succeeds, so it reflects the most recent
                // OnShow.
                if (_isInitiative)
                {
                    GameRecord.User.ShowBuyRemoveAdsCount++;
                    props.Add(StatEventParam.Buy_Count, GameRecord.User.ShowBuyRemoveAdsCount.ToString());
                    StatManager.instance.Event(StatEvent.ShowBuyRemoveAds, props);
                }
                else
                {
                    GameRecord.User.ClickBuyRemoveAdsCount++;
                    props.Add(StatEventParam.Buy_Count, GameRecord.User.ClickBuyRemoveAdsCount.ToString());
                    StatManager.instance.Event(StatEvent.ClickBuyRemoveAds, props);
                }
                // Saved again because the counters above changed after the first save.
                TSingleton<GameRecord>.Singleton.SaveUser(true);
                TSingleton<GoodsManager>.Singleton.TiShiType = 2;
                    TSingleton<UIManager>.Singleton.ShowWindow("TiShiFanKui", null, UILayer.Notice, null, true);
                // GoldPayCount grows by the row's m_Price on each purchase; it changes after the
                // last SaveUser call in this handler.
                GameRecord.User.GoldPayCount += giftGoods.m_Price;
                MainPanelControl.instance.RemoveAdsGiftButton.SetActive(false);
                CloseWindow();
            }, delegate ()
            {
                Debug.Log("购买失败");
            });
        });

    }
    
    protected override void OnShow(object[] param)
    {
        base.OnShow(param);
        if (param != null && param.Length > 0)
        {
            _isInitiative = (bool) param[0];
        }
        if (_isInitiative)
        {
            GameRecord.User.ShowRemoveAdsGiftCount++;
            Dictionary<StatEventParam, string> props = new Dictionary<StatEventParam, string>();
            props.Add(StatEventParam.Item_Id, _removeAdsGiftId.ToString());
            props[StatEventParam.Package_Count] = GameRecord.User.ShowRemoveAdsGiftCount.ToString();
            StatManager.instance.Event(StatEvent.ShowRemoveAds, props);
        }
        else
        {
            GameRecord.User.RemoveAdsGiftClickCount++;
            Dictionary<StatEventParam, string> props = new Dictionary<StatEventParam, string>();
            props.Add(StatEventParam.Item_Id, _removeAdsGiftId.ToString());
            props[StatEventParam.Click_Count] = GameRecord.User.RemoveAdsGiftClickCount.ToString();
            StatManager.instance.Event(StatEvent.RemoveAdsClick, props);
        }
        // Saves the counter bumped above before the buy button is bound.
        TSingleton<GameRecord>.Singleton.SaveUser(true);
        BuyPrice.text = "$ " + TSingleton<TableDB>.Singleton.GoodsTable[_removeAdsGiftId].m_Price;
        BindBuyPiggyEvent();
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
        if (_chooseCount == 1)
	 	{
	 		if (MainPanelControl.instance != null)
	 		{
	 			MainPanelControl.instance.ShowWindow();
	 		}
	 	}
	 }
}
