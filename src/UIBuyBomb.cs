/*
 * Runs a purchase popup for one of six goods chosen by ItemManager.buybomb, each mapped to a fixed
 * GoodsTable row (1 to 1003, 2 to 1001, 3 to 1002, 4 to 1004, 5 to 1005, 6 to 1010). OnShow fills
 * the icon, price and count from that row. For option 4 it may also swap the silver price for a
 * rewarded-video offer through InitAd. Buy, BuyEx, WatchAd and CloseWindow record an outcome code
 * in _chooseCount before closing, and OnHide reads that code, finishCount and the active scene to
 * decide which window opens next. Because the same window is shown again, OnShow resets this
 * per-show state first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using ClientCore;

public class UIBuyBomb : BaseWindow
{
    public Image bombImage;
    public Text priceText;
    public Image TexiaoImage;
    public Text bombCount;
    public GameObject GoldObj;
    public GameObject BuyButton;
    public GameObject FreeContent;
    public Text adCount;
    public Text buyText;
    /// <summary>
    /// Outcome code read by OnHide: 0 nothing chosen, 1 bought option 1 to 3 or closed via
    /// CloseWindow, 2 not enough silver, 3 bought option 4 to 6 after a finished level, 4 ad reward
    /// granted.
    /// </summary>
    private int _chooseCount;
    /// <summary>
    /// When false (set by BuyEx), a successful purchase leaves the window open and a silver
    /// shortfall does nothing instead of redirecting to the shop.
    /// </summary>
    private bool whetherClose = true;
    /// <summary>
    /// Taken from the first show parameter; the value 1 switches OnHide to the post-level routing
    /// and blocks the ad offer in InitAd.
    /// </summary>
    private int finishCount = 0;
    /// <summary>
    /// True only while the free-video panel is displayed for option 4; OnHide uses it to count a
    /// declined offer.
    /// </summary>
    private bool _isHasShowAd;
    /// <summary>
    /// Set after buying option 4 or 6 and never cleared in this class, so it stays true across
    /// later shows.
    /// </summary>
    public bool IsBuyHammer;

    /// <summary>
    /// With no parameters finishCount stays 0 and the in-level or main-scene routing applies.
    /// </summary>
    protected override  void OnShow(params object[] param)
    {
        base.OnShow(param);
        whetherClose = true;
        finishCount = 0;//如果带参数表明了关卡结束

        // param[0] is unboxed as int, so callers must pass a boxed int; any other type throws
        // here.
        if (param.Length > 0)
        {
            finishCount = (int)param[0];
        }
        _isHasShowAd = false;
        // Start with the silver-purchase controls visible; InitAd may swap them for the free panel
        // afterwards.
        GoldObj.SetActive(true);
        BuyButton.SetActive(true);
        FreeContent.SetActive(false);
        _chooseCount = 0;
        // Each option reads one GoodsTable row; a buybomb value outside 1 to 6 matches no branch
        // and leaves the icon and texts from the previous show.
        if (TSingleton<ItemManager>.Singleton.buybomb == 1)
        {
            bombImage.sprite = TSingleton<RTexture>.Singleton.LoadSprite(TSingleton<TableDB>.Singleton.GoodsTable[1003].m_SpecialImage);
            priceText.text = TSingleton<TableDB>.Singleton.GoodsTable[1003].m_Price.ToString();
            // The count text is m_Count prefixed with a multiplication sign, e.g. a count of 3
            // shows ×3.
            bombCount.text = "×" + TSingleton<TableDB>.Singleton.GoodsTable[1003].m_Count.ToString();
        }
        if (TSingleton<ItemManager>.Singleton.buybomb == 2)
        {
            bombImage.sprite = TSingleton<RTexture>.Singleton.LoadSprite(TSingleton<TableDB>.Singleton.GoodsTable[1001].m_SpecialImage);
            priceText.text = TSingleton<TableDB>.Singleton.GoodsTable[1001].m_Price.ToString();
            bombCount.text = "×" + TSingleton<TableDB>.Singleton.GoodsTable[1001].m_Count.ToString();
        }
        if (TSingleton<ItemManager>.Singleton.buybomb == 3)
        {
            bombImage.sprite = TSingleton<RTexture>.Singleton.LoadSprite(TSingleton<TableDB>.Singleton.GoodsTable[1002].m_SpecialImage);
            priceText.text = TSingleton<TableDB>.Singleton.GoodsTable[1002].m_Price.ToString();
            bombCount.text = "×" + TSingleton<TableDB>.Singleton.GoodsTable[1002].m_Count.ToString();
        }

        if (TSingleton<ItemManager>.Singleton.buybomb == 4)
        {
            bombImage.sprite = TSingleton<RTexture>.Singleton.LoadSprite(TSingleton<TableDB>.Singleton.GoodsTable[1004].m_SpecialImage);
            priceText.text = TSingleton<TableDB>.Singleton.GoodsTable[1004].m_Price.ToString();
            bombCount.text = "×" + TSingleton<TableDB>.Singleton.GoodsTable[1004].m_Count.ToString();
            // Only option 4 can offer a rewarded video, and InitAd must run after priceText is
            // filled because it copies that text.
            InitAd(RewardVideoSource.Hammer);
        }
        if (TSingleton<ItemManager>.Singleton.buybomb == 5)
        {
            bombImage.sprite = TSingleton<RTexture>.Singleton.LoadSprite(TSingleton<TableDB>.Singleton.GoodsTable[1005].m_SpecialImage);
            priceText.text = TSingleton<TableDB>.Singleton.GoodsTable[1005].m_Price.ToString();
            bombCount.text = "×" + TSingleton<TableDB>.Singleton.GoodsTable[1005].m_Count.ToString();
        }

        if (TSingleton<ItemManager>.Singleton.buybomb == 6)
        {
            bombImage.sprite = TSingleton<RTexture>.Singleton.LoadSprite(TSingleton<TableDB>.Singleton.GoodsTable[1010].m_SpecialImage);
            priceText.text = TSingleton<TableDB>.Singleton.GoodsTable[1010].m_Price.ToString();
            bombCount.text = "×" + TSingleton<TableDB>.Singleton.GoodsTable[1010].m_Count.ToString();
        }

        // Resizes the image to the sprite just loaded, since rows can use sprites of different
        // sizes.
        bombImage.SetNativeSize();
    }

    /// <summary>
    /// 初始化广告次数
    /// </summary>
    /// <param name="type"></param>
    private void InitAd(RewardVideoSource type)
    {
        // All three gates must pass: the level has not finished, fewer than three offers have been
        // declined this level (ShowlevelAdCount, raised in OnHide), and ShowTryDaoju is below the
        // table's maxCount for the given source.
        if (finishCount != 1 && GameRecord.User.ShowlevelAdCount < 3)
        {
            int showMax = TSingleton<TableDB>.Singleton.AdTable[(int)type].maxCount; //拿到可看视频广告的最大次数
            if (GameRecord.User.ShowTryDaoju < showMax)
            {
                // The availability check uses the Hammer source name; when no video is ready the
                // silver controls stay shown.
                _isHasShowAd = AdManager.instance.HasVideo(RewardVideoSource.Hammer.ToString()); // 视频可获取
                GoldObj.SetActive(!_isHasShowAd);
                BuyButton.SetActive(!_isHasShowAd);
                FreeContent.SetActive(_isHasShowAd);
                // The free panel's button text mirrors the price already shown.
                buyText.text = priceText.text;
                GameRecord.Singleton.SaveUser(true);
                // Remaining views are maxCount minus views used for that type, e.g. maxCount 5
                // with 2 used displays 3.
                adCount.text = ( TSingleton<TableDB>.Singleton.AdTable[((int)type)].maxCount- AdManager.instance.GetAdCount((int)type)).ToString();
            }
        }
    }
    /// <summary>
    /// Plays a rewarded video only for option 4, with ad table row 9 used for both the cap and
    /// ShowAd; nothing happens if no video is ready or the cap is reached.
    /// </summary>
    public void WatchAd()
    {
        AdShowCallback call = new AdShowCallback();
        // On reward, code 4 makes OnHide use the item at once; ShowlevelAdCount becomes -1, a
        // marker OnHide checks before counting declines, and it still passes InitAd's below-three
        // test.
        call.onRewardSuccess = (str) =>
        {
            _chooseCount = 4;
            GameRecord.User.ShowlevelAdCount = -1;
            // ShowTryDaoju counts granted views against the maxCount cap checked here and in
            // InitAd.
            GameRecord.User.ShowTryDaoju++;
            Close();
        };
        if (AdManager.instance.HasVideo(RewardVideoSource.Hammer.ToString()) && TSingleton<ItemManager>.Singleton.buybomb == 4)
        {
            int showMax = TSingleton<TableDB>.Singleton.AdTable[9].maxCount;
            if (GameRecord.User.ShowTryDaoju < showMax)
            {
                AdManager.instance.ShowAd(9, call);
            }
        }
    }

    /// <summary>
    /// Spins the effect image 1.2 degrees per frame around the back axis while visible; speed
    /// follows frame rate, e.g. 72 degrees per second at 60 fps.
    /// </summary>
    private void Update()
    {
        if (!visible)
        {
            return;
        }
        TexiaoImage.transform.Rotate(Vector3.back * 1.2f);
    }

    protected override void OnClose()
    {
        base.OnClose();

    }

    /// <summary>
    /// Same continuation as the post-level route in OnHide: reopen StartLevel when stamina allows,
    /// otherwise end the game panel.
    /// </summary>
    public void OnHideEx()
    {
        if (Stamina.instance.enoughStamina)
        {
            UIManager.Singleton.ShowWindow("StartLevel", null, UILayer.Popup, null, true);
        }
        else
        {
            GamePanelControl.instance.CloseGame();
        }
    }
    /// <summary>
    /// base.OnHide runs first; then only the branch for the single value held in _chooseCount
    /// applies, followed by the decline counting at the end.
    /// </summary>
    protected override void OnHide()
    {
        base.OnHide();

        if (_chooseCount == 1)
        {
            if (finishCount == 1)
            {
                if (Stamina.instance.enoughStamina)
                {
                    UIManager.Singleton.ShowWindow("StartLevel", null, UILayer.Popup, null, true);
                }
                else
                {
                    GamePanelControl.instance.CloseGame();
                }
            }
            else
            {
                // Outside a finished level, StartLevel is reopened from the main scene and marked
                // with IsFromBuyState 1 before it is shown.
                if (SceneManager.GetActiveScene().name == "MainScene")
                {
                    UIManager.Singleton.GetWindow<UIStartGame>("StartLevel", true).IsFromBuyState = 1;
                    UIManager.Singleton.ShowWindow("StartLevel", null, UILayer.Popup, null, true);
                }

                if (SceneManager.GetActiveScene().name == "GameScene")
                {
                    // In the game scene StartLevel reopens only before the first step of an
                    // unfinished target; after play has started the popup just closes.
                    if (!GridManager.Instance().targetManager.isFinishTarget && ClientCore.GridManager.Instance().targetManager.getStep() == 0)
                    {
                        UIManager.Singleton.GetWindow<UIStartGame>("StartLevel", true).IsFromBuyState = 1;
                        UIManager.Singleton.ShowWindow("StartLevel", null, UILayer.Popup, null, true);
                    }
                }
            }
        }
        // Not enough silver: open the Shop, passing a different first argument for post-level,
        // main scene, unstarted level and level in progress.
        if (_chooseCount == 2)
        {
            if (finishCount == 1)
            {
                UIManager.Singleton.ShowWindow("Shop", new object[] { 4, false, 1 }, UILayer.Popup, null, true);
            }
            else
            {
                if (SceneManager.GetActiveScene().name == "MainScene")
                {
                    UIManager.Singleton.ShowWindow("Shop", new object[] { 7, false, 1 }, UILayer.Popup, null, true);
                }

                if (SceneManager.GetActiveScene().name == "GameScene")
                {
                    if (!GridManager.Instance().targetManager.isFinishTarget && ClientCore.GridManager.Instance().targetManager.getStep() == 0)
                    {
                        UIManager.Singleton.ShowWindow("Shop", new object[] { 3, false, 1 }, UILayer.Popup, null, true);
                    }
                    else
                    {
                        UIManager.Singleton.ShowWindow("Shop", new object[] { 5, false, 1 }, UILayer.Popup, null, true);
                    }
                }
            }

        }
        // Options 4 to 6 bought after a finished level skip immediate use in Buy and continue here
        // like OnHideEx.
        if (_chooseCount == 3)
        {
            if (finishCount == 1)
            {
                if (Stamina.instance.enoughStamina)
                {
                    UIManager.Singleton.ShowWindow("StartLevel", null, UILayer.Popup, null, true);
                }
                else
                {
                    GamePanelControl.instance.CloseGame();
                }
            }
        }

        if (_chooseCount == 4)
        {
            // Ad reward triggers item click 0, provided the option is still 4.
            if (TSingleton<ItemManager>.Singleton.buybomb == 4)
            {
                GameItemManager.instance.onItemClick(0);
            }
        }
        // During a level, a non-ad outcome counts one declined free offer if the video panel was
        // shown, e.g. ShowlevelAdCount 2 becomes 3 and InitAd stops offering; the -1 marker is
        // left untouched.
        if (_chooseCount > 0 && _chooseCount !=4 && finishCount !=1 )
        {
            if (SceneManager.GetActiveScene().name == "GameScene"&& TSingleton<ItemManager>.Singleton.buybomb==4 && _isHasShowAd)
            {
                _isHasShowAd=false;
                if (GameRecord.User.ShowlevelAdCount != -1)
                {
                    GameRecord.User.ShowlevelAdCount++;
                    GameRecord.Singleton.SaveUser(true);
                }
            }
        }
    }



    /// <summary>
    /// Charges silver for the current option, adds the row's m_Count to the matching counter on the
    /// user record and saves before closing; a shortfall goes to waitForBuy. The branches are
    /// separate ifs on buybomb, so only one runs.
    /// </summary>
    public void Buy()
    {
        // StartLevel is fetched up front because options 1 to 3 add their item to its selected
        // list.
        UIStartGame startGameUI = UIManager.Singleton.GetWindow<UIStartGame>("StartLevel", true);
        UserSetting userSettingEx = GameRecord.User;

        if (TSingleton<ItemManager>.Singleton.buybomb == 1)
        {
            TableGoods goods = TSingleton<TableDB>.Singleton.GoodsTable[1003];
            if (CurrencyManager.instance.enoughSliver((int)goods.m_Price))
            {
                CurrencyManager.instance.UseSilver((int)goods.m_Price,CurrencyType.BUYBOMB);
                userSettingEx.itemZhaDanCount += goods.m_Count;
                GameRecord.Singleton.SaveUser(true);
                // Options 1, 2 and 3 add indices 0, 1 and 2 to StartLevel's selected list.
                startGameUI.AddInSelectedList(0);
                _chooseCount = 1;
                CloseEx();
                // TiShiFanKui is shown after TiShiType is set; purchases set 2 and waitForBuy sets
                // 3.
                TSingleton<GoodsManager>.Singleton.TiShiType = 2;
                UIManager.Singleton.ShowWindow("TiShiFanKui", null, UILayer.Notice, null, true);
                // Statistics are reported with the row's id, count and price after the purchase is
                // saved.
                StatManager.instance.Buy(TSingleton<TableDB>.Singleton.GoodsTable[1003].m_StatisticsId.ToString(), goods.m_Count, goods.m_Price);
            }
            else
            {
                waitForBuy();
            }
        }
        if (TSingleton<ItemManager>.Singleton.buybomb == 2)
        {
            TableGoods goods = TSingleton<TableDB>.Singleton.GoodsTable[1001];
            if (CurrencyManager.instance.enoughSliver((int)goods.m_Price))
            {
                CurrencyManager.instance.UseSilver((int)goods.m_Price, CurrencyType.BUYBOMB);
                userSettingEx.itemCaihongCount += goods.m_Count;
                GameRecord.Singleton.SaveUser(true);
                _chooseCount = 1;
                startGameUI.AddInSelectedList(1);
                CloseEx();
                TSingleton<GoodsManager>.Singleton.TiShiType = 2;
                UIManager.Singleton.ShowWindow("TiShiFanKui", null, UILayer.Notice, null, true);
                StatManager.instance.Buy(TSingleton<TableDB>.Singleton.GoodsTable[1001].m_StatisticsId.ToString(), goods.m_Count, goods.m_Price);
            }
            else
            {
                waitForBuy();
            }
        }
        if (TSingleton<ItemManager>.Singleton.buybomb == 3)
        {
            TableGoods goods = TSingleton<TableDB>.Singleton.GoodsTable[1002];
            if (CurrencyManager.instance.enoughSliver((int)goods.m_Price))
            {
                CurrencyManager.instance.UseSilver((int)goods.m_Price, CurrencyType.BUYBOMB);
                userSettingEx.itemZhaYaoCount += goods.m_Count;
                GameRecord.Singleton.SaveUser(true);
                _chooseCount = 1;
                CloseEx();
                startGameUI.AddInSelectedList(2);
                TSingleton<GoodsManager>.Singleton.TiShiType = 2;
                UIManager.Singleton.ShowWindow("TiShiFanKui", null, UILayer.Notice, null, true);
                StatManager.instance.Buy(TSingleton<TableDB>.Singleton.GoodsTable[1002].m_StatisticsId.ToString(), goods.m_Count, goods.m_Price);

            }
            else
            {
                waitForBuy();
            }
        }

        if (TSingleton<ItemManager>.Singleton.buybomb == 4)
        {
            TableGoods goods = TSingleton<TableDB>.Singleton.GoodsTable[1004];
            if (CurrencyManager.instance.enoughSliver((int)goods.m_Price))
            {
                CurrencyManager.instance.UseSilver((int)goods.m_Price, CurrencyType.BUYBOMB);
                userSettingEx.itemChuiziCount += goods.m_Count;
                GameRecord.Singleton.SaveUser(true);
                GameItemManager.instance.initItem();
                // After a finished level the item is kept for OnHide's code 3 route; otherwise it
                // is used at once and _chooseCount stays 0, so OnHide opens nothing.
                if (finishCount == 1)
                {
                    _chooseCount = 3;
                }
                else
                {
                    GamePanelControl.instance.UseChuiZi();
                }
                // Options 4 and 6 set IsBuyHammer; option 5 does not.
                IsBuyHammer = true;
                CloseEx();
                TSingleton<GoodsManager>.Singleton.TiShiType = 2;
                UIManager.Singleton.ShowWindow("TiShiFanKui", null, UILayer.Notice, null, true);
                StatManager.instance.Buy(TSingleton<TableDB>.Singleton.GoodsTable[1004].m_StatisticsId.ToString(), goods.m_Count, goods.m_Price);
            }
            else
            {
                waitForBuy();
            }
        }

        if (TSingleton<ItemManager>.Singleton.buybomb == 5)
        {
            TableGoods goods = TSingleton<TableDB>.Singleton.GoodsTable[1005];
            if (CurrencyManager.instance.enoughSliver((int)goods.m_Price))
            {
                CurrencyManager.instance.UseSilver((int)goods.m_Price, CurrencyType.BUYBOMB);
                userSettingEx.itemSwitchCount += goods.m_Count;
                GameRecord.Singleton.SaveUser(true);
                GameItemManager.instance.initItem();
                if (finishCount == 1)
                {
                    _chooseCount = 3;
                }
                else
                {
                    // The in-level path uses the bought item immediately, like options 4 and 6.
                    GamePanelControl.instance.UseSwitch();
                }
                CloseEx();
                TSingleton<GoodsManager>.Singleton.TiShiType = 2;
                UIManager.Singleton.ShowWindow("TiShiFanKui", null, UILayer.Notice, null, true);
                StatManager.instance.Buy(TSingleton<TableDB>.Singleton.GoodsTable[1005].m_StatisticsId.ToString(), goods.m_Count, goods.m_Price);
            }
            else
            {
                waitForBuy();
            }
        }

        if (TSingleton<ItemManager>.Singleton.buybomb == 6)
        {
            TableGoods goods = TSingleton<TableDB>.Singleton.GoodsTable[1010];
            if (CurrencyManager.instance.enoughSliver((int)goods.m_Price))
            {
                CurrencyManager.instance.UseSilver((int)goods.m_Price, CurrencyType.BUYBOMB);
                userSettingEx.itemBigHammerCount += goods.m_Count;
                GameRecord.Singleton.SaveUser(true);
                GameItemManager.instance.initItem();
                IsBuyHammer = true;
                if (finishCount == 1)
                {
                    _chooseCount = 3;
                }
                else
                {
                    GamePanelControl.instance.UseBigHammer();
                }
                CloseEx();
                TSingleton<GoodsManager>.Singleton.TiShiType = 2;
                UIManager.Singleton.ShowWindow("TiShiFanKui", null, UILayer.Notice, null, true);
                StatManager.instance.Buy(TSingleton<TableDB>.Singleton.GoodsTable[1010].m_StatisticsId.ToString(), goods.m_Count, goods.m_Price);
            }
            else
            {
                waitForBuy();
            }
        }
    }

    /// <summary>
    /// Closes only when whetherClose is true, so BuyEx can purchase without closing.
    /// </summary>
    private void CloseEx()
    {
        if (whetherClose)
        {
            Close();
        }
    }

    /// <summary>
    /// whetherClose stays false until the next OnShow, so later Buy calls during this show also
    /// keep the window open.
    /// </summary>
    public void BuyEx()
    {
        whetherClose = false;
        Buy();
    }

    /// <summary>
    /// When closing is allowed, records code 2 so OnHide opens the Shop and shows the notice with
    /// TiShiType 3; under BuyEx it does nothing.
    /// </summary>
    private void waitForBuy()
    {
        if (whetherClose)
        {
            _chooseCount = 2;
            Close();
            TSingleton<GoodsManager>.Singleton.TiShiType = 3;
            UIManager.Singleton.ShowWindow("TiShiFanKui", null, UILayer.Notice, null, true);
        }
    }
    /// <summary>
    /// Code 1 makes OnHide route as after buying options 1 to 3, reopening StartLevel where
    /// applicable, and counts a declined offer if one was shown.
    /// </summary>
    public void CloseWindow()
    {
        _chooseCount = 1;
        Close();
    }
}
