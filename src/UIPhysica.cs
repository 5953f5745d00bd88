/*
 * Stamina popup that shows current stamina or an infinite marker, plus the recovery timer copied
 * from MainPanelControl. When stamina is short it offers a silver-bought refill or a rewarded ad
 * worth one point. Request and Giving ask for or give stamina through friends, logging into
 * Facebook first when needed. Four pieces of state decide what follows a close: chooseCount
 * (friend window), isOpenShop (shop), whetherClose (whether buying closes the popup) and _closeInt
 * (main panel animation, StartLevel or nothing). OnShow resets all four, and OnHide routes on
 * them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ClientCore;
using Loxodon.Framework;
using Loxodon.Framework.Contexts;
using Loxodon.Framework.Services;
using RVO;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using DG.Tweening.Core;
using Security.RSA;
using System.Security.Cryptography;
using UnityEngine.SceneManagement;
public class UIPhysica : BaseWindow
{

    public Button RequestButton;
    public Button GiveButton;
    public Button ReinstateButton;
    public Text XingText;
    public Text StaminaTimeText;
    public Text StaminaPrice;

    public Image wuxianImage;

    public Image texiaoImage;
    public Button FreeButton;

    /// <summary>
    /// Set in Awake to the latest instance so other code can reach the popup statically.
    /// </summary>
    public static UIPhysica instance;
    /// <summary>
    /// 1 after Request, 2 after Giving; any non-zero value makes OnHide open FriendInteraction.
    /// </summary>
    public int chooseCount =0;

    private bool isOpenShop = false;


    private const float checekTime = 1f;    // 1秒钟检测一次
    /// <summary>
    /// Starts at the full interval, so the first visible Update refreshes the timer text at once;
    /// after that it refreshes about once per second.
    /// </summary>
    private float _updeteTime = checekTime;
    /// <summary>
    /// Set by the ad reward callback and consumed in Update, which grants the stamina and hides the
    /// buttons there rather than inside the callback.
    /// </summary>
    private bool _watched = false;

    private bool whetherClose=true;//付款是否可以关闭界面

    /// <summary>
    /// 0 suppresses both follow-ups, 1 plays the main panel animation, and 2 opens StartLevel after
    /// a purchase.
    /// </summary>
    private int _closeInt = 1;//关闭后的状态

    void Awake()
    {
        instance = this;
    }

    protected override void OnCreated()
    {
        base.OnCreated();

    }

    protected override void OnShow(params object[] param)
    {
        _closeInt = 1;
        chooseCount = 0;
        isOpenShop = false;
        whetherClose = true;

        StaminaPrice.text = TSingleton<TableDB>.Singleton.GameCofnigTable[1].m_StaminaPiece.ToString();

        if (Stamina.instance.staminaIsInfinite)//无限
        {
            XingText.text = "∞";
            XingText.gameObject.SetActive(false);

            wuxianImage.gameObject.SetActive(true);
        }
        else
        {
            XingText.text = Stamina.instance.stamina.ToString();
            XingText.gameObject.SetActive(true);

            wuxianImage.gameObject.SetActive(false);
        }

        StaminaTimeText.text = MainPanelControl.instance.textStaminaStatus.text;


        // With enough finite stamina the refill and free buttons are hidden; with infinite stamina
        // they keep whatever state they had.
        if (Stamina.instance.enoughStamina)//体力够的情况下 无法恢复  免费还可以接受
        {
            if (!Stamina.instance.staminaIsInfinite)
            {
                ReinstateButton.gameObject.SetActive(false);
                FreeButton.gameObject.SetActive(false);
            }
        }
        else
        {
            ReinstateButton.gameObject.SetActive(true);

            // Only when stamina is short may the caller's first argument override _closeInt, and
            // that argument must be an int.
            if(param.Length>0)
                _closeInt = (int)param[0];

            // Ad slot 13 is offered only past its table level and while AdManager still allows it.
            // The ad is preloaded before the button appears.
            if (GameRecord.User.level > TSingleton<TableDB>.Singleton.AdTable[13].adLevel
                && AdManager.instance.IsEnoughCount(13))
            {
                AdManager.instance.LoadAd(13);
                FreeButton.gameObject.SetActive(true);
            }

        }
        
    }

    void Update()
    {

        if (!visible)
        {
            return;
        }

    
        // Time accumulates across frames; at 60 fps, for example, about 60 frames pass between
        // refreshes.
        _updeteTime += Time.deltaTime;
        if (_updeteTime >= checekTime)
        {
            StaminaTimeText.text = MainPanelControl.instance.textStaminaStatus.text;
         _updeteTime = 0;
        }

        // Spins the effect image 1.5 degrees per frame about the view axis, so its speed follows
        // the frame rate.
        texiaoImage.transform.Rotate(Vector3.back * 1.5f);

        if (_watched)
        {
            _watched = false;

            FreeButton.gameObject.SetActive(false);
            ReinstateButton.gameObject.SetActive(false);

            Stamina.instance.IncreaseStamina(1, IncreaseStaminaSource.AdFree);
            XingText.text = Stamina.instance.stamina.ToString();
        }



    }

    public void WatchAd()
    {

        var adCallback = new AdShowCallback();
        adCallback.onRewardSuccess = (str) =>
        {
            _watched = true;
        };
        // The ad is shown only if a FreeEnergy video is available; otherwise the tap does nothing.
        if (AdManager.instance.HasVideo(RewardVideoSource.FreeEnergy.ToString()))
        {
            AdManager.instance.ShowAd(13, adCallback);
        }


    }

    /// <summary>
    /// 节省体力  购买
    /// </summary>
    //回复
    public void Reinstate()
    {
        UserSetting _user = GameRecord.User;
        // The price is m_StaminaPiece from config row 1. On success, stats are logged, silver is
        // spent, stamina rises by m_MaxStamina and the user is saved; _closeInt 2 then sends the
        // player to StartLevel on close. Without enough silver, isOpenShop routes OnHide to the
        // shop instead.
        if (CurrencyManager.instance.enoughSliver(TSingleton<TableDB>.Singleton.GameCofnigTable[1].m_StaminaPiece))
        {
            StatManager.instance.Use(TSingleton<TableDB>.Singleton.GoodsTable[1008].m_StatisticsId.ToString(), TSingleton<TableDB>.Singleton.GameCofnigTable[1].m_StaminaPiece, TSingleton<TableDB>.Singleton.GameCofnigTable[1].m_StaminaPiece);


            StatManager.instance.FirstEvent(StatEvent.FirstBuy_Heart);
            GameRecord.User.buyHeartCount++;
            Dictionary<StatEventParam, string> dict = new Dictionary<StatEventParam, string>();
            dict.Add(StatEventParam.Buy_Count, GameRecord.User.buyHeartCount.ToString());
            StatManager.instance.Event(StatEvent.Buy_Heart, dict);

            CurrencyManager.instance.UseSilver(TSingleton<TableDB>.Singleton.GameCofnigTable[1].m_StaminaPiece, CurrencyType.PHYSICA);

            Stamina.instance.IncreaseStamina(TSingleton<TableDB>.Singleton.GameCofnigTable[1].m_MaxStamina, IncreaseStaminaSource.Buy);

            TSingleton<GameRecord>.Singleton.SaveUser(true);

            _closeInt = 2;
        }
        else
        {
            isOpenShop = true;
        }

        // whetherClose is true unless BuyEx ran during this showing; it is reset only in OnShow.
        if (whetherClose)
        {
            Close();
        }
        
    }

    /// <summary>
    /// 额外购买
    /// </summary>
    public void BuyEx()
    {
        // Buys the same way as Reinstate but keeps the popup open.
        whetherClose = false;
        Reinstate();
    }

    //请求
    public void Request()
    {
        if (isFBLoggedIn)
        {
            chooseCount = 1;
            Close();
        }
        else
        {
            // When not logged in, the login service is replaced, and the choice is recorded and
            // the popup closed only from the login callback.
            ApplicationContext context = Context.GetApplicationContext();
            context.GetContainer().Unregister<ILoginService>();
            FacebookLogin loginService = new FacebookLogin();
            loginService.loginFromGame = true;
            context.GetContainer().Register<ILoginService>(loginService);
            loginService.Login();

            loginService.onLoggedInFromGame = () =>
            {
                chooseCount = 1;
                Close();

            };


        }
    }

    //赠送
    public void Giving()
    {
        if (isFBLoggedIn)
        {
            chooseCount = 2;
            Close();
        }
        else
        {
            ApplicationContext context = Context.GetApplicationContext();
            context.GetContainer().Unregister<ILoginService>();
            FacebookLogin loginService = new FacebookLogin();
            loginService.loginFromGame = true;
            context.GetContainer().Register<ILoginService>(loginService);
            loginService.Login();

            loginService.onLoggedInFromGame = () =>
            {
                chooseCount = 2;
                Close();

            };

        }
    }

    //关闭自身
    public void CloseWindow()
    {

        // A completed purchase keeps 2 so StartLevel still opens; any other close returns to the
        // main panel animation.
        if(_closeInt!=2)
            _closeInt = 1;
        
        Close();
    }

    protected override void OnClose()
    {
        base.OnClose();
    }
    protected override void OnHide()
    {
        base.OnHide();

        // Opening FriendInteraction or the shop sets _closeInt to 0, which skips both checks
        // below. The shop opens with arguments 6, false, 1, with MainPanel hidden and a
        // TiShiFanKui notice of type 3.
        if (chooseCount > 0)
        {
            _closeInt = 0;
            TSingleton<UIManager>.Singleton.ShowWindow("FriendInteraction", null, UILayer.Popup, null, false);
        }

        if (isOpenShop)
        {
            _closeInt = 0;
            TSingleton<UIManager>.Singleton.HideWindow("MainPanel");
            TSingleton<UIManager>.Singleton.ShowWindow("Shop", new object[] { 6, false, 1 }, UILayer.Popup, null, true);
            TSingleton<GoodsManager>.Singleton.TiShiType = 3;
            TSingleton<UIManager>.Singleton.ShowWindow("TiShiFanKui", null, UILayer.Notice, null, true);
        }

        if (_closeInt == 1 && MainPanelControl.instance != null)
        {
            MainPanelControl.instance.ShowAnimation();
        }

        if (_closeInt == 2)
        {
            // StartLevel follows a purchase only in MainScene. IsFromBuyState is set on the window
            // fetched before it is shown.
            if (SceneManager.GetActiveScene().name == "MainScene")
            {
                var window = TSingleton<UIManager>.Singleton.GetWindow<UIStartGame>("StartLevel", true);
                window.IsFromBuyState = 1;
                var startLevel = TSingleton<UIManager>.Singleton.ShowWindow("StartLevel", null, UILayer.Popup, null, true).GetComponent<UIStartGame>();
            }
        }

    }
}
