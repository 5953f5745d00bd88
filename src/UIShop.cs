/*
 * Runs the shop window. On creation it fills the new-gold slots from fixed goods ids and
 * subscribes to gold-change messages. On each show it reads the caller's popup type, resets
 * costGold (the purchase total for this visit) and re-arms a one-second timer that reveals the
 * sale badges. ShopItems purchase handlers add to costGold and close the window through the static
 * instance, and OnHide then uses the popup type to decide which flow to resume, such as buy steps,
 * bomb purchase or the level start. The other Init methods fill the first and second panels from
 * the goods table, and Watch and WatchVideoTime handle a rewarded ad and its cooldown.
 */
using ClientCore;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class UIShop : BaseWindow
{
    public ShopItems[] _newGoldItmes;
    public GameObject[] saleObj;
    public ShopItems[] _firstGift;
    public ShopItems[] _firstGold;
    public ShopItems[] _GoldItems;
    public ShopItems[] _GiftItems;
    public GameObject watchVideo;
    public Text watchCount;
    public Button watchButton;
    public Sprite[] _videoSprite;
    public Text goldCount;
    public GameObject FirstObj;
    public GameObject SecondObj;

    /// <summary>
    /// IntiNewGold indexes this array by slot position, so _newGoldItmes must have at most six
    /// entries or the array access throws.
    /// </summary>
    private int[] giftId = { 2007, 2003, 2005, 2002, 2004, 2008 };

    List<int> _giftlist;
    List<int> _goldlist;
    [System.NonSerialized]
    public float costGold = 0;
    /// <summary>
    /// Set in Awake and used by ShopItems to add to costGold and close the shop; it holds the most
    /// recently awakened shop.
    /// </summary>
    public static UIShop instance;

    /// <summary>
    /// Subscription token for the ChangeGold message, disposed in OnDestroy so the handler does not
    /// outlive the window.
    /// </summary>
    private System.IDisposable _goldChangeEvent;
    private void Awake()
    {
        instance = this;
    }
    protected override void OnCreated()
    {
        base.OnCreated();

        watchVideo.gameObject.SetActive(false);
        IntiNewGold();
        _goldChangeEvent = SharpCore.Messaging.Messenger.Default.Subscribe<UserSetting>("ChangeGold", OnGoldChanged);

    }

    /// <summary>
    /// The font shrinks to 45 when the silver count has six or more characters, e.g. 123456, and is
    /// 58 for shorter values such as 99999.
    /// </summary>
    private void OnGoldChanged(UserSetting userSetting)
    {
        goldCount.text = CurrencyManager.instance.Silver.ToString();
        if (CurrencyManager.instance.Silver.ToString().Length >= 6)
        {
            goldCount.fontSize = 45;
        }
        else
        {
            goldCount.fontSize = 58;
        }
    }

    protected override void OnInited()
    {
        base.OnInited();
        // Applies the same formatting as OnGoldChanged once, so the label is right before any
        // ChangeGold message arrives.
        goldCount.text = CurrencyManager.instance.Silver.ToString();
        if (CurrencyManager.instance.Silver.ToString().Length >= 6)
        {
            goldCount.fontSize = 45;
        }
        else
        {
            goldCount.fontSize = 58;
        }
    }

    /// <summary>
    /// _chooseCount holds the popup type passed as the first show parameter; it is 0 when none is
    /// passed, and OnHide branches on it.
    /// </summary>
    int _chooseCount = 0;
    bool isDigitalBomb = false;
    bool isBuyStep = false;
    int _openFromType = 0;

    public int openFromType
    {
        get
        {
            return _openFromType;
        }
    }

    /// <summary>
    /// Optional parameters come in this order: popup type as an int, a bool for isDigitalBomb, and
    /// the open-from type as an int. The OpenShop stat event fires only when all three are passed,
    /// and it reports _chooseCount as Operate_Type.
    /// </summary>
    protected override void OnShow(params object[] param)
    {
        base.OnShow(param);
        isDigitalBomb = false;

        _updateTime = 0f;
        // Re-arms Update so the sale badges hidden below appear again one second into this
        // showing.
        isOpenSale = true;
        for (int i = 0; i < saleObj.Length; i++)
        {
            saleObj[i].SetActive(false);
        }

        _chooseCount = 0;
        costGold = 0;

        if (MainPanelControl.instance != null)
            MainPanelControl.instance.GoldRed.gameObject.SetActive(false);

        if (param.Length > 0)
        {
             _chooseCount = (int)param[0];
            if (param.Length > 1)
            {
                isDigitalBomb = (bool)param[1];
            }
            if (param.Length > 2)
            {
                Dictionary<StatEventParam, string> statParam = new Dictionary<StatEventParam, string>();
                _openFromType = (int)param[2];
                statParam.Add(StatEventParam.Operate_Type, _chooseCount.ToString());
                StatManager.instance.Event(StatEvent.OpenShop, statParam);
            }
        }

        // Marks the shop as opened and saves immediately on every show.
        GameRecord.User.IsOpenShop = true;
        TSingleton<GameRecord>.Singleton.SaveUser(true);

        watchVideo.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills each new-gold slot from the goods row at the same index of giftId and wires it as a
    /// gold purchase.
    /// </summary>
    private void IntiNewGold()
    {
        for (int i = 0; i<_newGoldItmes.Length; i++)
        {
            _newGoldItmes[i].ItemImage.sprite = TSingleton<RTexture>.Singleton.LoadSprite(TSingleton<TableDB>.Singleton.GoodsTable[giftId[i]].m_SpecialImage);
            _newGoldItmes[i].ItemImage.SetNativeSize();

            _newGoldItmes[i].ItemCount.text = TSingleton<TableDB>.Singleton.GoodsTable[giftId[i]].m_Count.ToString();
            _newGoldItmes[i].ItemPrice.text = "$ " + TSingleton<TableDB>.Singleton.GoodsTable[giftId[i]].m_Price.ToString();
            _newGoldItmes[i].GoodsId = (int)giftId[i];
            _newGoldItmes[i].GoldOnClick();
        }
    }

    private void InitFirst()
    {
        _animator.SetBool("isFirstClose", true);
        FirstObj.SetActive(true);
        SecondObj.SetActive(false);
    }

    /// <summary>
    /// Keeps only goods 3001 to 3006 whose m_ShowType is 1, in ascending id order. If their count
    /// differs from the number of _firstGift slots, it logs an error and leaves every slot
    /// unfilled. For example, with 3002 and 3005 shown and two slots, slot 0 gets 3002 and slot 1
    /// gets 3005.
    /// </summary>
    void InitFirstGift()
    {
        int[] giftId = new int[6] { 3001, 3002, 3003, 3004, 3005, 3006 };
        _giftlist = new List<int>();
        for (int i = 0; i < 6; i++)
        {
            TableGoods goods = TSingleton<TableDB>.Singleton.GoodsTable[i + 3001];
            if (goods.m_ShowType == 1)
            {
                _giftlist.Add(i + 3001);
                continue;
            }
        }
        _giftlist.Sort();
        if (_firstGift.Length != _giftlist.Count)
        {
            Debug.LogError("第一个界面礼包显示数量不正确！");
            return;
        }
        for (int i = 0; i < _firstGift.Length; i++)
        {
            TableGoods goods = TSingleton<TableDB>.Singleton.GoodsTable[_giftlist[i]];
            _firstGift[i].ItemImage.sprite = TSingleton<RTexture>.Singleton.LoadSprite(goods.m_SpecialImage);
            _firstGift[i].ItemImage.SetNativeSize();
            _firstGift[i].ItemCount.text = goods.m_Count.ToString();
            _firstGift[i].ItemPrice.text = "$ " + goods.m_Price.ToString();
            _firstGift[i].GiftName.text = goods.m_Desc;
            _firstGift[i].GoodsId = _giftlist[i];
            // All four item icons are hidden first, so a reused slot shows only the items its
            // current pack grants.
            _firstGift[i].SmallBombImage.gameObject.SetActive(false);
            _firstGift[i].RainbowImage.gameObject.SetActive(false);
            _firstGift[i].MiddleBombImage.gameObject.SetActive(false);
            _firstGift[i].HammerImage.gameObject.SetActive(false);
            if (goods.m_ZhadanItem > 0)
            {
                _firstGift[i].SmallBombImage.gameObject.SetActive(true);
                _firstGift[i].SmallBombCount.text = goods.m_ZhadanItem.ToString();
            }
            if (goods.m_CaihongItem > 0)
            {
                _firstGift[i].RainbowImage.gameObject.SetActive(true);
                _firstGift[i].RainbowCount.text = goods.m_CaihongItem.ToString();
            }
            if (goods.m_ZhayaoItem > 0)
            {
                _firstGift[i].MiddleBombImage.gameObject.SetActive(true);
                _firstGift[i].MiddleBombText.text = goods.m_ZhayaoItem.ToString();
            }
            if (goods.m_ChuiziItem > 0)
            {
                _firstGift[i].HammerImage.gameObject.SetActive(true);
                _firstGift[i].HammerCount.text = goods.m_ChuiziItem.ToString();
            }
            _firstGift[i].GiftOnClick();
        }
    }

    /// <summary>
    /// Returns, sorted, the ids that occur most often in _buyList. For example, [5, 3, 5, 7, 3]
    /// counts 5 and 3 twice and 7 once, so the result is [3, 5]; an empty list yields an empty
    /// result.
    /// </summary>
    private List<int> getList(List<int> _buyList)
    {
        Dictionary<int, int> dic = new Dictionary<int, int>();
        List<int> li = new List<int>();
        List<int> li1 = new List<int>();
        for (int i = 0; i < _buyList.Count; i++)
        {
            if (dic.ContainsKey(_buyList[i]))
            {
                dic[_buyList[i]]++;
                continue;
            }
            dic.Add(_buyList[i], 1);
        }
        foreach (var item in dic)
        {
            if (!li.Contains(item.Value))
            {
                li.Add(item.Value);
            }
        }
        // After sorting, the last entry of li is the highest occurrence count.
        li.Sort();
        foreach (var item in dic)
        {
            if (item.Value == li[li.Count - 1])
            {
                if (!li1.Contains(item.Key))
                    li1.Add(item.Key);
            }
        }
        li1.Sort();
        return li1;
    }

    /// <summary>
    /// Applies the same m_ShowType filter and length check as InitFirstGift to goods 2001 to 2006,
    /// wiring each shown slot as a gold purchase.
    /// </summary>
    void InitFirstGolf()
    {
        int[] giftId = new int[6] { 2001, 2002, 2003, 2004, 2005, 2006 };
        _goldlist = new List<int>();
        for (int i = 0; i < 6; i++)
        {
            TableGoods goods = TSingleton<TableDB>.Singleton.GoodsTable[i + 2001];
            if (goods.m_ShowType == 1)
            {
                _goldlist.Add(i + 2001);
            }
        }
        _goldlist.Sort();

        if (_firstGold.Length != _goldlist.Count)
        {
            Debug.LogError("第一个界面金币显示数量不正确！");
            return;
        }
        for (int i = 0; i < _firstGold.Length; i++)
        {
            TableGoods goods = TSingleton<TableDB>.Singleton.GoodsTable[_goldlist[i]];
            _firstGold[i].GoodsId = _goldlist[i];
            _firstGold[i].ItemImage.sprite = TSingleton<RTexture>.Singleton.LoadSprite(goods.m_SpecialImage);
            _firstGold[i].ItemImage.SetNativeSize();
            _firstGold[i].ItemCount.text = goods.m_Count.ToString();
            _firstGold[i].ItemPrice.text = "$ " + goods.m_Price.ToString();
            _firstGold[i].GoldOnClick();
        }
    }

    /// <summary>
    /// Switches to the second panel and sets the Animator parameters, fetching the Animator with
    /// GetComponent rather than through _animator.
    /// </summary>
    public void InitSecond()
    {
        FirstObj.SetActive(false);
        SecondObj.SetActive(true);
        GetComponent<Animator>().SetBool("isFirstClose", false);
        GetComponent<Animator>().SetInteger("state", 3);
    }

    /// <summary>
    /// Slot i always shows goods 2001 + i with no m_ShowType filter, so the table needs a row for
    /// every slot index.
    /// </summary>
    void InitSecondGold()
    {
        for (int i = 0; i < _GoldItems.Length; i++)
        {
            _GoldItems[i].ItemImage.sprite = TSingleton<RTexture>.Singleton.LoadSprite(TSingleton<TableDB>.Singleton.GoodsTable[i + 2001].m_SpecialImage);
            _GoldItems[i].ItemImage.SetNativeSize();
            _GoldItems[i].ItemCount.text = TSingleton<TableDB>.Singleton.GoodsTable[i + 2001].m_Count.ToString();
            _GoldItems[i].ItemPrice.text = "$ " + TSingleton<TableDB>.Singleton.GoodsTable[i + 2001].m_Price.ToString();
            _GoldItems[i].GoodsId = i + 2001;
            _GoldItems[i].GoldOnClick();
        }
    }

    /// <summary>
    /// Slot i shows gift 3001 + i; item icons are reset and shown only for nonzero counts, as in
    /// InitFirstGift.
    /// </summary>
    void InitSecondGift()
    {
        for (int i = 0; i < _GiftItems.Length; i++)
        {
            TableGoods goods = TSingleton<TableDB>.Singleton.GoodsTable[i + 3001];
            _GiftItems[i].ItemImage.sprite = TSingleton<RTexture>.Singleton.LoadSprite(goods.m_SpecialImage);
            _GiftItems[i].ItemImage.SetNativeSize();
            _GiftItems[i].ItemCount.text = goods.m_Count.ToString();
            _GiftItems[i].ItemPrice.text = "$ " + goods.m_Price.ToString();
            _GiftItems[i].GiftName.text = goods.m_Desc;
            _GiftItems[i].GoodsId = i + 3001;
            _GiftItems[i].SmallBombImage.gameObject.SetActive(false);
            _GiftItems[i].RainbowImage.gameObject.SetActive(false);
            _GiftItems[i].MiddleBombImage.gameObject.SetActive(false);
            _GiftItems[i].HammerImage.gameObject.SetActive(false);
            if (goods.m_ZhadanItem > 0)
            {
                _GiftItems[i].SmallBombImage.gameObject.SetActive(true);
                _GiftItems[i].SmallBombCount.text = goods.m_ZhadanItem.ToString();
            }
            if (goods.m_CaihongItem > 0)
            {
                _GiftItems[i].RainbowImage.gameObject.SetActive(true);
                _GiftItems[i].RainbowCount.text = goods.m_CaihongItem.ToString();
            }
            if (goods.m_ZhayaoItem > 0)
            {
                _GiftItems[i].MiddleBombImage.gameObject.SetActive(true);
                _GiftItems[i].MiddleBombText.text = goods.m_ZhayaoItem.ToString();
            }
            if (goods.m_ChuiziItem > 0)
            {
                _GiftItems[i].HammerImage.gameObject.SetActive(true);
                _GiftItems[i].HammerCount.text = goods.m_ChuiziItem.ToString();
            }
            _GiftItems[i].GiftOnClick();
        }
    }

    public void CloseWindow()
    {
        Close();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (_goldChangeEvent != null)
        {
            _goldChangeEvent.Dispose();
            _goldChangeEvent = null;
        }
    }

    /// <summary>
    /// Resumes the flow that opened the shop by comparing _chooseCount with PopUpType values; each
    /// check is a separate if, so every one that matches runs.
    /// </summary>
    protected override void OnHide()
    {
        base.OnHide();
        // Positive popup types also re-arm the sale-badge timer and hide the badges, as OnShow
        // does.
        if (_chooseCount > 0)
        {
            _updateTime = 0f;
            isOpenSale = true;
            for (int i = 0; i < saleObj.Length; i++)
            {
                saleObj[i].SetActive(false);
            }
        }
        if (_chooseCount == (int)PopUpType.NOTSTEP)
        {
            TSingleton<UIManager>.Singleton.ShowWindow("MainPanel", null, UILayer.Popup, null, false);
        }
        if (_chooseCount == (int)PopUpType.STEPS)
        {
            // With no purchase this visit and CheckGoldPack returning false, a player with zero
            // stamina leaves the game and any other player goes back to StartLevel. After a
            // purchase, the buy-steps window completes its step purchase instead.
            if (costGold == 0)
            {
                if (!GoldPackManager.instance.CheckGoldPack())
                {
                    if (GameRecord.User.stamina == 0)
                    {
                        GamePanelControl.instance.CloseGame();
                    }
                    else
                    {
                        TSingleton<UIManager>.Singleton.ShowWindow("StartLevel", new UnityEngine.Object[0], UILayer.Popup, null, true);
                    }
                }
            }
            else
            {
                TSingleton<UIManager>.Singleton.GetWindow<UIBuySteps>("BuySteps", true).BuyStepEx();
            }
        }
        if (_chooseCount == (int)PopUpType.HAMMER)
        {
            UIBuyBomb _buyBombWindow = TSingleton<UIManager>.Singleton.GetWindow<UIBuyBomb>("BuyBomb", true);
            _buyBombWindow.BuyEx();
            _buyBombWindow.OnHideEx();
        }
        if (_chooseCount == (int)PopUpType.SMALLBOMB)
        {
            UIBuyBomb _buyBombWindow = TSingleton<UIManager>.Singleton.GetWindow<UIBuyBomb>("BuyBomb", true);
            _buyBombWindow.BuyEx();
        }
        if (_chooseCount == (int)PopUpType.PHYSICA)
        {
            // Completes the stamina purchase, then sets IsFromBuyState to 1 on StartLevel before
            // showing it.
            UIPhysica _Physica = TSingleton<UIManager>.Singleton.GetWindow<UIPhysica>("Physica", true);
            _Physica.BuyEx();
            TSingleton<UIManager>.Singleton.GetWindow<UIStartGame>("StartLevel", true).IsFromBuyState = 1;
            UIStartGame startGame = TSingleton<UIManager>.Singleton.ShowWindow("StartLevel", null, UILayer.Popup, null, true).GetComponent<UIStartGame>();
        }
        // Both bomb popup types finish the bomb purchase and return to StartLevel, with
        // IsFromBuyState set to 1 the same way as the stamina case.
        if (_chooseCount == (int)PopUpType.DIGITALBOMB || _chooseCount == (int)PopUpType.DAIBOMB)
        {
            TSingleton<UIManager>.Singleton.GetWindow<UIBuyBomb>("BuyBomb", true).BuyEx();
            TSingleton<UIManager>.Singleton.GetWindow<UIStartGame>("StartLevel", true).IsFromBuyState = 1;
            UIStartGame startGame = TSingleton<UIManager>.Singleton.ShowWindow("StartLevel", null, UILayer.Popup, null, true).GetComponent<UIStartGame>();
        }
    }

    /// <summary>
    /// Shows ad 4. Only on reward success does it start a two-minute cooldown stored as a
    /// local-time string, decrement WatchVideoCount, swap the button sprite and disable the button,
    /// and credit the WACTCHVIDEO activity's gold award.
    /// </summary>
    public void Watch()
    {
        AdShowCallback callback = new AdShowCallback();
        callback.onRewardSuccess = (str) =>
        {
            PlayerData.instance.WatchVideoTime = DateTime.Now.AddMinutes(2).ToString();
            PlayerData.instance.IsWatchVideo = false;
            PlayerData.instance.WatchVideoCount--;

            watchButton.GetComponent<Image>().sprite = _videoSprite[1];
            CurrencyManager.instance.AddSilver(TSingleton<TableDB>.Singleton.ActivityTable[(int)Activity.WACTCHVIDEO].m_GoldAward, CurrencyType.WACTCHVIDEO);
            watchButton.enabled = false;
        };
        AdManager.instance.ShowAd(4, callback);

    }
    private float _updateTime;

    private float CheckTime = 1;

    private bool isOpenSale;
    /// <summary>
    /// Time is counted only while the window is visible. Once CheckTime, one second, has passed
    /// with isOpenSale set, every sale badge is shown and the flag is cleared, so this happens once
    /// per showing.
    /// </summary>
    private void Update()
    {
        if (!visible)
            return;
        _updateTime += Time.deltaTime;
        if (_updateTime >= CheckTime && isOpenSale)
        {
            _updateTime = 0;
            isOpenSale = false;
            for (int i = 0; i < saleObj.Length; i++)
            {
                saleObj[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Zero or positive seconds remaining until the stored WatchVideoTime mean the cooldown is
    /// still running, so the button stays disabled; once that time has passed, the button is
    /// re-enabled. The stored string must parse with DateTime.Parse.
    /// </summary>
    private void WatchVideoTime()
    {
        double time = (DateTime.Parse(PlayerData.instance.WatchVideoTime) - DateTime.Now).TotalSeconds;
        if (time >= 0)
        {
            watchButton.enabled = false;
            PlayerData.instance.IsWatchVideo = false;
        }
        else
        {
            watchButton.enabled = true;
            PlayerData.instance.IsWatchVideo = true;
        }
    }
}
