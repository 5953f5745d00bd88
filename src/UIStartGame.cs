/*
 * Runs the pre-level start window of a match game: it shows the level's targets and difficulty
 * art, lets the player toggle three boosters, offers rewarded-video bonuses, and chooses what
 * happens once the window closes. OnCreated and OnInited fill in level data once, and OnShow
 * resets the boosters and ad offers on each opening. Button handlers only record a choice in
 * _chooseCount (and sometimes call Close), and OnHide later acts on it: start the level, go back,
 * open the booster shop, or enter after an ad. Selections pass to the shared ItemManager through
 * its _itemId list and isSelect flag, and a list kept here lets selections be restored after a
 * purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using SharpCore;
using SharpCore.Messaging;
using ClientCore;
using DG.Tweening;
using MatchGame;
using UnityEngine.Networking;
using System;
using UnityEngine.SceneManagement;
using MatchGame.MapEditor;

/// <summary>
/// 游戏开始界面「0」
/// </summary>
public class UIStartGame : BaseWindow
{
    /// <summary>
    /// 关卡图片背景
    /// </summary>
    public Image bgImage;

    public Image xuxianImage;

    /// <summary>
    /// 玩法、目标
    /// </summary>
    public Image levelTargetImage;

    /// <summary>
    /// 首页名字底板
    /// </summary>
    public Image levelNameImage;

    /// <summary>
    /// 奖励满贯倍数提示信息
    /// </summary>
    public Image rewardTipImage;

    /// <summary>
    /// 分割线花纹
    /// </summary>
    public Image[] huawenImage;

    public Sprite[] huawenSprite;

    /// <summary>
    /// 游戏开始界面背景3张
    /// </summary>
    public Sprite[] bgSprite;

    /// <summary>
    /// 玩法、目标
    /// </summary>
    public Sprite[] levelTargetSprite;

    /// <summary>
    /// 首页名字底板
    /// </summary>
    public Sprite[] levelNameSprite;

    /// <summary>
    /// 奖励满贯倍数提示信息
    /// </summary>
    public Sprite[] rewardTipSprite;

    public Text levelText;

    public Button StartButton;

    public Text ButtonText;

    public GameObject freeObj;

    public GameObject freeAgainAll;

    public Text adCount;

    public GameObject adGameObjectAll;

    bool isFromGame = false;

    /// <summary>
    /// 需求
    /// </summary>
    public Text[] reqTexts;

    public Image[] reqImages;

    // ================================道具================================================
    public StartItems[] startItems;

    public Text[] anItemNums;

    public Image[] AnImage;

    public Image GuideTip;

    public Image machineImage;

    public Sprite[] machineSprite;

    public Text FreePlayText;

    public GameObject FreeAgagin;

    public GameObject FreeAddStep;

    public GameObject FreeProp;

    public GameObject chooseFreeProp;

    /// <summary>
    /// The value 4 is also used, set when a rewarded video started from Watch finishes. OnShow
    /// resets it to 2, so hiding the window without any button choice acts as a close.
    /// </summary>
    private int _chooseCount = 0; //0关闭；1选择开始游戏，去关卡 ；2关闭 ；3购买

    private IDisposable _levelChangeEvent;

    /// <summary>
    /// -1 is the normal state. Any other value makes initItem replay the booster choices saved in
    /// BeSelectedItem, and makes UseItem and cancelUseItem leave that list unchanged while it is
    /// being replayed.
    /// </summary>
    public int IsFromBuyState = -1;

    bool isShowAddStep = false;
    private float _checkDelayTimer;
    private bool _isWatchFreeProp;

    protected override void OnCreated()
    {
        base.OnCreated();

        // Every target slot starts hidden; InitTargets turns on only those the level fills, so
        // unused slots stay hidden.
        for (int i = 0; i < reqImages.Length; i++)
        {
            reqImages[i].gameObject.SetActive(false);
        }

        // The handle is kept so OnDestroy can dispose the subscription; the handler only updates
        // the level caption.
        _levelChangeEvent = Messenger.Default.Subscribe<UserSetting>("ChangeLevel", OnLevelChanged);
    }

    private void OnLevelChanged(UserSetting userSetting)
    {
        levelText.text = "Level " + GameRecord.User.level;
    }

    protected override void OnInited()
    {
        base.OnInited();
        // InitTargets and InitState both return early when the level has no LevelGoldTable row,
        // which leaves the target slots and difficulty art at their defaults.
        InitTargets();
        // mlevel is read once here and is later compared against booster unlock levels, so it
        // stays at the value from when the window was first initialised.
        mlevel = GameRecord.User.level;
        InitState();
    }

    protected override void OnShow(params object[] param)
    {
        StartButton.gameObject.SetActive(true);
        freeObj.SetActive(false);

        isShowAddStep = false;

        if (BeSelectedItem == null)
        {
            BeSelectedItem = new List<int>();
        }
        // Outside the game scene an ad is preloaded under the same conditions DelayCheckVideo uses
        // to offer it. Add-steps is tried first; the start-prop video is used only when add-steps
        // is not available.
        if (SceneManager.GetActiveScene().name != "GameScene")
        {
            // GetHashCode on these enum values indexes AdTable the same way the int casts do
            // elsewhere. The limit of 3 matches the cap that OnHide raises each time the add-steps
            // offer is shown and not taken.
            if (GameRecord.User.level > TSingleton<TableDB>.Singleton.AdTable[RewardVideoSource.AddSteps.GetHashCode()].adLevel
                && GameRecord.User.ShowAddStepAdCount < 3 && AdManager.instance.IsEnoughCount(RewardVideoSource.AddSteps.GetHashCode()))
            {
                AdManager.instance.LoadAd((int)RewardVideoSource.AddSteps);
            }
            else if (GameRecord.User.level > TSingleton<TableDB>.Singleton.AdTable[(int)RewardVideoSource.StartProp].adLevel && AdManager.instance.IsEnoughCount(RewardVideoSource.StartProp.GetHashCode()) && GameRecord.User.IsOpenStartProp)
            {
                AdManager.instance.LoadAd((int)RewardVideoSource.StartProp);
            }
            ButtonText.text = "Play";

        }
        // A free start prop already won is shown as claimed: its button is disabled so the video
        // cannot be watched again.
        if (GameRecord.User.IsGetStartProp)
        {
            FreeProp.SetActive(true);
            FreeProp.GetComponent<Button>().enabled = false;
            chooseFreeProp.SetActive(true);
        }
        // Starts as 2 (close) so that closing the window without pressing Play or buying returns
        // the player to the previous screen.
        _chooseCount = 2;
        TSingleton<ItemManager>.Singleton._itemId.Clear();

        if (GameRecord.User.IsOpenMachine)
        {
            machineImage.gameObject.SetActive(true);
            // ContinuousPassLevels minus one, clamped to 0..2, picks one of three sprites: 0 or 1
            // passes give 0, 2 gives 1, and 3 or more give 2.
            machineImage.sprite = machineSprite[Mathf.Min(2, Mathf.Max(0, PlayerData.instance.ContinuousPassLevels - 1))];
        }

        // Clears every booster's tick and cover. When IsFromBuyState is not -1, cancelUseItem
        // keeps BeSelectedItem, so initItem can re-apply those choices further down.
        for (int i = 0; i < startItems.Length; i++)
        {
            cancelUseItem(i);
            isZDItem = false;
            isCHItem = false;
            isZYItem = false;
        }

        // Converts each goods ID into the item ID from its GoodsTable row; slot order matches
        // startItems and the three Use*Item handlers (0, 1, 2).
        opening_item = new int[opening_goods.Length];
        for (int i = 0; i < opening_goods.Length; i++)
        {
            opening_item[i] = TSingleton<TableDB>.Singleton.GoodsTable[opening_goods[i]].m_ItemID;
        }
        for (int i = 0; i < opening_goods.Length; i++)
        {
            if (opening_goods[i] == 3)
            {
                m_refresh_index = i;
                break;
            }
        }
        // Every booster starts unselected before initItem rebuilds counts and unlock state and
        // possibly replays saved choices.
        TSingleton<ItemManager>.Singleton.isSelect = false;
        initItem();

        // While the newbie guide is running and its current step belongs to this screen (scene 2,
        // type 1), the guide is shown after 0.5 s instead of the ad offers. In every other case
        // DelayCheckVideo sets up the free-play or free-prop buttons.
        if (PlayerData.instance.IsFinishGuide == false)
        {
            Table<TableNewbieGuide> cfg = TSingleton<TableDB>.Singleton.NewbieGuideTable;
            if (cfg.ContainsRow(PlayerData.instance.GuideId) == true)
            {
                TableNewbieGuide guideTable = (TableNewbieGuide)cfg[PlayerData.instance.GuideId];
                if (guideTable != null)
                {
                    if (GuideManager.instance.curGuideCfg.m_Scene == 2
                        && GuideManager.instance.curGuideCfg.m_GuideType == 1)
                    {
                        StartCoroutine(GuideManager.instance.WaitShowGuide(0.5f));
                    }
                    else
                    {
                        DelayCheckVideo();
                    }
                }
                else
                {
                    DelayCheckVideo();
                }
            }
            else
            {
                DelayCheckVideo();
            }
        }
        else
        {
            DelayCheckVideo();
        }

        GuideTip.gameObject.SetActive(false);
        // After exactly three failures in a row above level 10, a hint appears after a short
        // delay. Update hides it again when the mouse button is pressed.
        if (PlayerData.instance.ContinuousFailLevels == 3 && GameRecord.User.level > 10)
        {
            StartCoroutine(waitForGuideTip());
        }
        // Counts boosters with more than three in stock for the idle breathing animation; the
        // count is fixed until the next OnShow.
        InitItemBreate();
    }

    /// <summary>
    /// Chooses which rewarded-video button replaces the plain Start button. In the game scene this
    /// is the retry video; elsewhere it is the add-steps video or else the free start prop.
    /// </summary>
    private void DelayCheckVideo()
    {
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            int maxAdNum = TSingleton<TableDB>.Singleton.AdTable[RewardVideoSource.Retry.GetHashCode()].maxCount;
            // IsShowFreeStaminAd flips on every call from the game scene, so below the table's
            // maxCount the retry video is offered every other time. For example, it is shown, then
            // skipped, then shown again.
            if (GameRecord.User.ShowFreeStaminAdCount < maxAdNum && GameRecord.User.IsShowFreeStaminAd)
            {
                StartButton.gameObject.SetActive(false);
                freeObj.SetActive(true);
                FreePlayText.text = "Retry";
                FreeAgagin.SetActive(true);
                freeAgainAll.SetActive(true);
                FreeAddStep.SetActive(false);
                adGameObjectAll.SetActive(false);
                GameRecord.User.IsShowFreeStaminAd = false;
                // Only the branch that offers the video saves the user; the other branch sets the
                // flag back to true without saving.
                TSingleton<GameRecord>.Singleton.SaveUser();
            }
            else
            {
                StartButton.gameObject.SetActive(false);
                freeObj.SetActive(true);
                freeAgainAll.SetActive(false);
                GameRecord.User.IsShowFreeStaminAd = true;
            }
        }
        else
        {
            if (GameRecord.User.level > TSingleton<TableDB>.Singleton.AdTable[RewardVideoSource.AddSteps.GetHashCode()].adLevel
                && GameRecord.User.ShowAddStepAdCount < 3 && AdManager.instance.IsEnoughCount(RewardVideoSource.AddSteps.GetHashCode()))
            {
                // Marks that the add-steps offer was shown, so OnHide can count it against the
                // three-offer limit if it is not taken.
                isShowAddStep = true;

                StartButton.gameObject.SetActive(false);
                freeObj.SetActive(true);
                FreePlayText.text = "Play";
                FreeAgagin.SetActive(false);
                FreeAddStep.SetActive(true);

                // The remaining views are the table maximum minus views already used: with a
                // maxCount of 5 and 2 used, the label reads 3.
                adCount.text = (TSingleton<TableDB>.Singleton.AdTable[RewardVideoSource.AddSteps.GetHashCode()].maxCount - AdManager.instance.GetAdCount(RewardVideoSource.AddSteps.GetHashCode())).ToString();
            }
            else if (GameRecord.User.level > TSingleton<TableDB>.Singleton.AdTable[(int)RewardVideoSource.StartProp].adLevel && AdManager.instance.IsEnoughCount(RewardVideoSource.StartProp.GetHashCode()) && GameRecord.User.IsOpenStartProp)
            {
                // Shows the free-prop button in its unclaimed state; WatchFreeProp runs when it is
                // pressed.
                FreeProp.SetActive(true);
                chooseFreeProp.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Plays the start-prop video if one is loaded; if none is, nothing happens. The reward
    /// callback only sets a flag, and Update turns that flag into the saved reward on its next
    /// frame.
    /// </summary>
    public void WatchFreeProp()
    {
        AdShowCallback callback = new AdShowCallback();
        callback.onRewardSuccess = str =>
        {
            _isWatchFreeProp = true;
        };
        if (AdManager.instance.HasVideo(RewardVideoSource.StartProp.ToString()))
        {
            AdManager.instance.ShowAd(RewardVideoSource.StartProp.GetHashCode(), callback);
        }
    }

    private IEnumerator waitForGuideTip()
    {
        // The hint appears 0.667 s after the window opens rather than at once.
        yield return new WaitForSeconds(0.667f);
        GuideTip.gameObject.SetActive(true);
    }

    /// <summary>
    /// Picks background, target, name-plate and divider art from the level's difficulty value
    /// m_LevelHard, which indexes every sprite array, so each array needs an entry for every
    /// difficulty.
    /// </summary>
    private void InitState()
    {
        rewardTipImage.gameObject.SetActive(false);
        // The level caption is set before the table check, so a level with no LevelGoldTable row
        // still shows its number.
        levelText.text = "Level " + GameRecord.User.level;

        if (TSingleton<TableDB>.Singleton.LevelGoldTable.ContainsRow(GameRecord.User.level) == false)
            return;

        // Indexed by mlevel, which OnInited set from the same GameRecord.User.level checked just
        // above.
        TableLevelGold levelHardTable = TSingleton<TableDB>.Singleton.LevelGoldTable[mlevel];

        bgImage.sprite = bgSprite[levelHardTable.m_LevelHard];
        levelTargetImage.sprite = levelTargetSprite[levelHardTable.m_LevelHard];
        levelTargetImage.SetNativeSize();
        levelNameImage.sprite = levelNameSprite[levelHardTable.m_LevelHard];
        levelNameImage.SetNativeSize();
        for (int i = 0; i < huawenImage.Length; i++)
        {
            huawenImage[i].sprite = huawenSprite[levelHardTable.m_LevelHard];
        }

        // Difficulty 0 keeps the reward-multiplier tip hidden. Difficulties 1 and 2 show their own
        // tip sprite and recolour the level caption's outline, with RGB 152/2/1 and about
        // 105/0/170 on a 0–255 scale.
        if (levelHardTable.m_LevelHard == 1)
        {
            rewardTipImage.gameObject.SetActive(true);
            rewardTipImage.sprite = rewardTipSprite[0];
            levelText.GetComponent<Outline>().effectColor = new Color(152f / 255f, 2f / 255f, 1f / 255f);
        }
        else if (levelHardTable.m_LevelHard == 2)
        {
            rewardTipImage.gameObject.SetActive(true);
            rewardTipImage.sprite = rewardTipSprite[1];
            levelText.GetComponent<Outline>().effectColor = new Color(105f / 255f, 0, 0.668f);
        }
    }

    /// <summary>
    /// Carries out the choice recorded in _chooseCount after the window hides: 1 start, 2 close, 3
    /// booster shop, 4 enter after a watched video. Any hide while the add-steps offer was showing
    /// also counts against its limit.
    /// </summary>
    protected override void OnHide()
    {
        base.OnHide();

        if (_chooseCount == 1)
        {
            // A start with no stamina clears the booster choices and opens the stamina popup and
            // main panel, so the level is not entered.
            if (Stamina.instance.enoughStamina)
            {
                // The interstitial counter in InsertIntoAd runs only when isFromGame is set.
                if (isFromGame)
                {
                    InsertIntoAd();
                }

                Stamina.instance.DecreaseStamina();
                //开始游戏
                TSingleton<ClientCore.Scene>.Singleton.EnterScene((int)EnumScene.GameScene, GameRecord.User.level);
            }
            else
            {
                //显示体力
                TSingleton<ItemManager>.Singleton._itemId.Clear();
                TSingleton<UIManager>.Singleton.ShowWindow("Physica", new object[] { 2 }, UILayer.Popup);
                TSingleton<UIManager>.Singleton.ShowWindow("MainPanel", null, UILayer.Popup);

            }

            // In the main scene an open Gourmetfestival window is closed when leaving for a level,
            // going back, or opening the shop.
            if (SceneManager.GetActiveScene().name == "MainScene" && PlayerData.instance.IsFoodActiveOpen)
            {
                UIGourmetfestival gourFest = TSingleton<UIManager>.Singleton.GetWindow("Gourmetfestival") as UIGourmetfestival;
                if (gourFest != null)
                {
                    gourFest.Close();
                }
            }
        }
        if (_chooseCount == 2)
        {
            if (SceneManager.GetActiveScene().name == "MainScene")
            {
                TSingleton<UIManager>.Singleton.ShowWindow("MainPanel", null, UILayer.Popup);
                if (PlayerData.instance.IsFoodActiveOpen)
                {
                    UIGourmetfestival gourFest = TSingleton<UIManager>.Singleton.GetWindow("Gourmetfestival") as UIGourmetfestival;
                    if (gourFest != null)
                    {
                        gourFest.Close();
                    }
                }
            }
            if (SceneManager.GetActiveScene().name == "GameScene")
            {
                // Closing from inside the game scene ends the current game instead of showing the
                // main panel.
                GamePanelControl.instance.CloseGame();
            }
            TSingleton<ItemManager>.Singleton._itemId.Clear();
        }
        if (_chooseCount == 3)
        {
            // UseZDItem, UseCHItem or UseZYItem recorded which booster to buy in
            // ItemManager.buybomb before closing.
            TSingleton<UIManager>.Singleton.ShowWindow("BuyBomb", new object[] { }, UILayer.Popup, null, true);

            if (SceneManager.GetActiveScene().name == "MainScene" && PlayerData.instance.IsFoodActiveOpen)
            {
                UIGourmetfestival gourFest = TSingleton<UIManager>.Singleton.GetWindow("Gourmetfestival") as UIGourmetfestival;
                if (gourFest != null)
                {
                    gourFest.Close();
                }
            }
        }

        // Entering after a watched video skips the stamina check and charge that path 1 applies.
        if (_chooseCount == 4)
        {
            TSingleton<ClientCore.Scene>.Singleton.EnterScene((int)EnumScene.GameScene, GameRecord.User.level);
            if (SceneManager.GetActiveScene().name == "MainScene")
            {
                // From the main scene above level 20, the add-steps counter is set to -1, which
                // the block below treats as a marker and never increments.
                if (GameRecord.User.level > 20)
                {
                    GameRecord.User.ShowAddStepAdCount = -1;
                    TSingleton<GoodsManager>.Singleton._isWatchAddSteps = true;
                }
            }
        }
        // Any choice other than 4 means the add-steps offer was seen but not used, so the counter
        // goes up by one. Once it reaches 3, OnShow and DelayCheckVideo stop offering and
        // preloading it.
        if (_chooseCount > 0 && isShowAddStep && _chooseCount != 4)
        {
            isShowAddStep = false;
            if (GameRecord.User.ShowAddStepAdCount != -1)
            {
                GameRecord.User.ShowAddStepAdCount += 1;
                TSingleton<GameRecord>.Singleton.SaveUser();
            }
        }
    }

    /// <summary>
    /// Timer for the booster breathing animation, advanced in Update.
    /// </summary>
    float _updateTime = 0;

    /// <summary>
    /// Number of boosters with more than three in stock, set by InitItemBreate; it is separate from
    /// _chooseCount.
    /// </summary>
    int chooseCount = 0;

    int mlevel = 0;

    /// <summary>
    /// Goods IDs for the three booster slots; OnShow maps each one to an item ID in opening_item.
    /// </summary>
    int[] opening_goods = { 1003, 1001, 1002 };

    int[] opening_item;

    int m_refresh_index;

    /// <summary>
    /// Last booster slot passed to UseItem.
    /// </summary>
    int select_index = -1;

    /// <summary>
    /// Per-slot selected flags for slots 0, 1 and 2; the Use*Item handlers read them to choose
    /// between selecting and cancelling.
    /// </summary>
    bool isZDItem = false;
    bool isCHItem = false;
    bool isZYItem = false;

    const float CheckTime = 3f;

    /// <summary>
    /// Booster slots chosen during normal play. It keeps the choices across a trip to the shop, so
    /// initItem can re-apply them when IsFromBuyState is not -1.
    /// </summary>
    List<int> BeSelectedItem = null;

    private void Update()
    {
        if (visible == false)
            return;

        // Any held mouse button dismisses the streak hint shown by waitForGuideTip.
        if (PlayerData.instance.ContinuousFailLevels == 3 && GameRecord.User.level > 10)
        {
            if (Input.GetMouseButton(0))//具体的判断以前已经处理过了
            {
                GuideTip.gameObject.SetActive(false);
            }
        }

        if (GameRecord.User.level > 10 && chooseCount > 0)
        {
            // After a pulse the timer restarts at -CheckTime, so the first pulse comes 3 s after
            // opening and the next ones every 6 s. Each 2.25 s pulse therefore ends before the
            // next one starts.
            _updateTime += Time.deltaTime;
            if (_updateTime >= CheckTime)
            {
                _updateTime = -CheckTime;
                CheckItemBreate();
            }
        }

        // Applies the free start-prop reward flagged by the WatchFreeProp callback: it marks the
        // prop as won and no longer offered, shows it as chosen, disables its button and saves.
        if (_isWatchFreeProp)
        {
            _isWatchFreeProp = false;
            GameRecord.User.IsOpenStartProp = false;
            GameRecord.User.IsGetStartProp = true;
            chooseFreeProp.SetActive(true);
            FreeProp.GetComponent<Button>().enabled = false;
            TSingleton<GameRecord>.Singleton.SaveUser();
        }
    }

    /// <summary>
    /// Shows an interstitial after a number of retries that depends on spending. A spend of 1.99 or
    /// less gives a threshold of 2 retries, under 9.99 gives 4, and 9.99 or more gives no ads at
    /// all.
    /// </summary>
    private void InsertIntoAd()
    {
        int showConNum = 0;
        float payCount = GameRecord.User.GoldPayCount;
        if (payCount <= 1.99f)
        {
            showConNum = 2;
        }
        else if (payCount < 9.99f && payCount >= 1.99f)
        {
            showConNum = 4;
        }
        else
        {
            return;
        }

        // The retry counter is incremented and saved before the threshold test, so it builds up
        // across windows.
        int continueFailCount = (++GameRecord.User.RetryCount);
        TSingleton<GameRecord>.Singleton.SaveUser();
        if (continueFailCount >= showConNum)
        {
            DateTime time = DateTime.Now;
            if (!string.IsNullOrEmpty(GameRecord.User.LastAdTime))
            {
                double TimeMinutes = (time - DateTime.Parse(GameRecord.User.LastAdTime)).TotalMinutes;
                // An interstitial shown within the last two minutes blocks this one. The counter
                // is then left above the threshold, so the next retry tries again.
                if (TimeMinutes <= 2 && TimeMinutes > 0)
                {
                    Debug.Log("CD两分钟广告");
                    return;
                }
            }
            // Showing the ad resets the retry counter and stores the time for the two-minute
            // cooldown.
            GameRecord.User.RetryCount = 0;
            continueFailCount = 0;
            GameRecord.User.LastAdTime = time.ToString();
            TSingleton<GameRecord>.Singleton.SaveUser();
            Debug.Log("播放广告");
            AdManager.instance.ShowInterstitial((int)RewardVideoSource.Retry, new AdShowCallback());
        }
        // Requests a preload when the next retry would reach 3. For example, a counter of 2 gives
        // 2+1=3 and sets LoadAd, while a counter just reset to 0 does not.
        if (continueFailCount + 1 >= 3)
        {
            GameRecord.User.LoadAd = true;
            Debug.Log("进行预加载");
            TSingleton<GameRecord>.Singleton.SaveUser();
        }
    }

    private void InitItemBreate()
    {
        // A booster counts only when its stock is above 3, so zero to three boosters can breathe.
        chooseCount = 0;
        if (GameRecord.User.itemZhaDanCount > 3)
            ++chooseCount;
        if (GameRecord.User.itemCaihongCount > 3)
            ++chooseCount;
        if (GameRecord.User.itemZhaYaoCount > 3)
            ++chooseCount;
    }

    /// <summary>
    /// Picks one stocked booster to pulse. Counts are re-read here, so if stock has changed since
    /// InitItemBreate, a branch can pulse nothing.
    /// </summary>
    private void CheckItemBreate()
    {
        if (chooseCount == 1)
        {
            if (GameRecord.User.itemZhaDanCount > 3)
            {
                ItemBreathing(startItems[0].gameObject);
            }
            if (GameRecord.User.itemCaihongCount > 3)
            {
                ItemBreathing(startItems[1].gameObject);
            }
            if (GameRecord.User.itemZhaYaoCount > 3)
            {
                ItemBreathing(startItems[2].gameObject);
            }
        }
        // With two stocked boosters, exactly one of the three pair checks matches and picks either
        // member with equal chance.
        if (chooseCount == 2)
        {
            if (GameRecord.User.itemZhaDanCount > 3 && GameRecord.User.itemCaihongCount > 3)
            {
                float t = UnityEngine.Random.value;
                if (t <= 0.5f)
                {
                    ItemBreathing(startItems[0].gameObject);
                }
                else
                {
                    ItemBreathing(startItems[1].gameObject);
                }
            }
            if (GameRecord.User.itemCaihongCount > 3 && GameRecord.User.itemZhaYaoCount > 3)
            {
                float t = UnityEngine.Random.value;
                if (t <= 0.5f)
                {
                    ItemBreathing(startItems[1].gameObject);
                }
                else
                {
                    ItemBreathing(startItems[2].gameObject);
                }
            }
            if (GameRecord.User.itemZhaYaoCount > 3 && GameRecord.User.itemZhaDanCount > 3)
            {
                float t = UnityEngine.Random.value;
                if (t <= 0.5)
                {
                    ItemBreathing(startItems[0].gameObject);
                }
                else
                {
                    ItemBreathing(startItems[2].gameObject);
                }
            }
        }
        // With all three stocked, one is chosen by thirds of the random value: up to 0.33 gives
        // slot 0, up to 0.667 gives slot 1, and above that gives slot 2.
        if (chooseCount == 3)
        {
            float t = UnityEngine.Random.value;
            if (t <= 0.33f)
            {
                ItemBreathing(startItems[0].gameObject);
            }
            if (t > 0.33f && t <= 0.667f)
            {
                ItemBreathing(startItems[1].gameObject);
            }
            if (t > 0.667f)
            {
                ItemBreathing(startItems[2].gameObject);
            }
        }
    }

    /// <summary>
    /// Chained LeanTween scales go to 1.12, 0.88, 1.12 and 0.88 at 0.5 s each, then back to 1 in
    /// 0.25 s. The pulse takes 2.25 s and leaves the object at its normal size.
    /// </summary>
    private void ItemBreathing(GameObject obj)
    {
        LeanTween.scale(obj, new Vector3(1.12f, 1.12f, 1.12f), 0.5f).setOnComplete(() =>
        {
            LeanTween.scale(obj, new Vector3(0.88f, 0.88f, 0.88f), 0.5f).setOnComplete(() =>
            {
                LeanTween.scale(obj, new Vector3(1.12f, 1.12f, 1.12f), 0.5f).setOnComplete(() =>
                {
                    LeanTween.scale(obj, new Vector3(0.88f, 0.88f, 0.88f), 0.5f).setOnComplete(() =>
                    {
                        LeanTween.scale(obj, new Vector3(1f, 1f, 1f), 0.25f);
                    });
                });
            });
        });
    }

    /// <summary>
    /// Plays the retry video in the game scene and the add-steps video elsewhere. If no video is
    /// loaded, nothing happens and the window stays open.
    /// </summary>
    public void Watch()
    {
        AdShowCallback callback = new AdShowCallback();
        callback.onRewardSuccess = str =>
        {
            // Setting 4 before Close makes OnHide enter the level with no stamina charge.
            _chooseCount = 4;
            // Only a callback value of 11 grants the add-steps bonus; other values enter without
            // it.
            if (str == 11)
            {
                TSingleton<GoodsManager>.Singleton._isWatchAddSteps = true;
            }
            if (SceneManager.GetActiveScene().name == "GameScene")
            {
                // Free retries are counted only in the game scene, against the Retry maxCount
                // checked in DelayCheckVideo.
                GameRecord.User.ShowFreeStaminAdCount++;
            }
            TSingleton<GameRecord>.Singleton.SaveUser();
            Close();
        };
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            if (AdManager.instance.HasVideo(RewardVideoSource.Retry.ToString()))
            {
                AdManager.instance.ShowAd(RewardVideoSource.Retry.GetHashCode(), callback);
            }
        }
        else
        {
            if (AdManager.instance.HasVideo(RewardVideoSource.AddSteps.ToString()))
            {
                AdManager.instance.ShowAd(RewardVideoSource.AddSteps.GetHashCode(), callback);
            }
        }
    }

    //开始游戏
    public void StartGame()
    {
        // At guide steps 24, 31 and 34, each with its pending booster-guide flag, the level is
        // entered directly and the flag is cleared. The window does not close through OnHide, so
        // the stamina check and charge are skipped.
        TableNewbieGuide cfg = GuideManager.instance.curGuideCfg;
        if (cfg != null)
        {
            if (cfg.m_ID == 24 && GameRecord.User.HasZDItemsGuide == true)
            {
                TSingleton<ClientCore.Scene>.Singleton.EnterScene((int)EnumScene.GameScene, GameRecord.User.level);
                GameRecord.User.HasZDItemsGuide = false;
                TSingleton<GameRecord>.Singleton.SaveUser();

                return;
            }

            if (cfg.m_ID == 31 && GameRecord.User.HasChItemsGuide == true)
            {
                TSingleton<ClientCore.Scene>.Singleton.EnterScene((int)EnumScene.GameScene, GameRecord.User.level);
                GameRecord.User.HasChItemsGuide = false;
                TSingleton<GameRecord>.Singleton.SaveUser();

                return;
            }

            if (cfg.m_ID == 34 && GameRecord.User.HasZYItemsGuide == true)
            {
                TSingleton<ClientCore.Scene>.Singleton.EnterScene((int)EnumScene.GameScene, GameRecord.User.level);
                GameRecord.User.HasZYItemsGuide = false;
                TSingleton<GameRecord>.Singleton.SaveUser();

                return;
            }
        }

        // The normal path: OnHide starts the level if stamina allows.
        _chooseCount = 1;
        Close();
    }

    //关闭
    public void CloseWindow()
    {
        // Only records the close choice and drops the saved booster picks; it does not hide the
        // window itself.
        _chooseCount = 2;
        BeSelectedItem.Clear();
    }

    /// <summary>
    /// 初始化需求数量
    /// </summary>
    private void InitTargets()
    {
        if (TSingleton<TableDB>.Singleton.LevelGoldTable.ContainsRow(GameRecord.User.level) == false)
            return;

        EditorModelPieceItem[] _target = TSingleton<LevelManager>.Singleton.GetTarget(GameRecord.User.level).getTargetCopy();

        for (int i = 0; i < reqTexts.Length; i++)
        {
            if (i < _target.Length)
            {
                TargetNum num = new TargetNum(_target[i].count);
                reqTexts[i].text = num.ToString();
                reqImages[i].gameObject.SetActive(true);
                string objName = Common.getPiecePrefabNameByID(_target[i].piece);
                reqImages[i].sprite = TSingleton<RTexture>.Singleton.LoadObjSprite(objName);
            }
        }
    }

    /// <summary>
    /// With stock, this toggles the booster on or off. With none, it records the bomb type to buy
    /// and closes with choice 3, so OnHide opens the shop.
    /// </summary>
    public void UseZDItem()
    {
        if (GameRecord.User.itemZhaDanCount > 0)
        {
            if (isZDItem == false)
            {
                UseItem(0);
            }
            else
            {
                cancelUseItem(0);
                isZDItem = false;
            }
        }
        else
        {
            TSingleton<ItemManager>.Singleton.buybomb = (int)EnumBomb.Burst;
            _chooseCount = 3;
            Close();
        }
    }
    /// <summary>
    /// Same toggle-or-buy pattern for slot 1, using the Color bomb type.
    /// </summary>
    public void UseCHItem()
    {
        if (GameRecord.User.itemCaihongCount > 0)
        {
            if (isCHItem == false)
            {
                UseItem(1);
            }
            else
            {
                cancelUseItem(1);
                isCHItem = false;
            }
        }
        else
        {
            TSingleton<ItemManager>.Singleton.buybomb = (int)EnumBomb.Color;
            _chooseCount = 3;
            Close();
        }
    }
    /// <summary>
    /// Same toggle-or-buy pattern for slot 2, using the Drug bomb type.
    /// </summary>
    public void UseZYItem()
    {
        if (GameRecord.User.itemZhaYaoCount > 0)
        {
            if (isZYItem == false)
            {
                UseItem(2);
            }
            else
            {
                cancelUseItem(2);
                isZYItem = false;
            }
        }
        else
        {
            TSingleton<ItemManager>.Singleton.buybomb = (int)EnumBomb.Drug;
            _chooseCount = 3;
            Close();
        }
    }

    /// <summary>
    /// Removes the slot from ItemManager's selection list, clears ItemManager.isSelect and restores
    /// the count display. Callers reset the matching per-slot flag themselves.
    /// </summary>
    private void cancelUseItem(int index)
    {
        TSingleton<ItemManager>.Singleton.isSelect = false;
        if (TSingleton<ItemManager>.Singleton._itemId.Contains(index))
            TSingleton<ItemManager>.Singleton._itemId.Remove(index);
        // While saved choices are being replayed, the list is left alone, because initItem is
        // iterating it.
        if (IsFromBuyState == -1)
        {
            BeSelectedItem.Remove(index);
        }
        startItems[index].zhedangImage.gameObject.SetActive(false);
        startItems[index].gouImage.gameObject.SetActive(false);
        startItems[index].numText.gameObject.SetActive(true);
        startItems[index].numText.enabled = true;
    }

    /// <summary>
    /// Selects a booster if its item is unlocked at mlevel and it has a count label. It covers the
    /// slot, shows the tick, hides the count, and adds the slot to ItemManager's list.
    /// </summary>
    private void UseItem(int index)
    {
        select_index = index;
        // The shared ItemManager.isSelect is only a default; each slot replaces it with its own
        // flag.
        bool isSelect = TSingleton<ItemManager>.Singleton.isSelect;
        if (index == 0)
        {
            isSelect = isZDItem;
        }
        if (index == 1)
        {
            isSelect = isCHItem;
        }
        if (index == 2)
        {
            isSelect = isZYItem;
        }

        if (TSingleton<TableDB>.Singleton.ItemTable[opening_item[index]].m_ItemLockedLevel <= mlevel)
        {
            if (startItems[index].numText.text.Length > 0)
            {
                // select_index was just set to index, so only the slot's own flag decides whether
                // selecting happens here.
                if (isSelect == false || select_index != index)
                {
                    startItems[index].zhedangImage.gameObject.SetActive(true);
                    startItems[index].gouImage.gameObject.SetActive(true);
                    startItems[index].numText.gameObject.SetActive(false);
                    startItems[index].numText.enabled = false;
                    if (IsFromBuyState == -1)
                    {
                        BeSelectedItem.Add(index);
                    }
                    TSingleton<ItemManager>.Singleton.isSelect = true;
                    TSingleton<ItemManager>.Singleton._itemId.Add(index);
                    // Selecting each booster during its matching guide step (23, 30 or 33) moves
                    // the guide on after 0.3 s.
                    if (index == 0)
                    {
                        isZDItem = true;
                        if (GuideManager.instance.curGuideCfg != null)
                        {
                            if (GuideManager.instance.curGuideCfg.m_ID == 23)
                            {
                                StartCoroutine(GuideManager.instance.WaitShowGuide(0.3f));
                            }
                        }
                    }
                    if (index == 1)
                    {
                        isCHItem = true;
                        if (GuideManager.instance.curGuideCfg != null)
                        {
                            if (GuideManager.instance.curGuideCfg.m_ID == 30)
                            {
                                StartCoroutine(GuideManager.instance.WaitShowGuide(0.3f));
                            }
                        }
                    }
                    if (index == 2)
                    {
                        isZYItem = true;
                        if (GuideManager.instance.curGuideCfg != null)
                        {
                            if (GuideManager.instance.curGuideCfg.m_ID == 33)
                            {
                                StartCoroutine(GuideManager.instance.WaitShowGuide(0.3f));
                            }
                        }
                    }
                }
            }
            else
            {
                select_index = index;
            }
        }
    }

    /// <summary>
    /// Shows each slot as unlocked (item and sprite) or locked (placeholder AnImage) by comparing
    /// mlevel with the item's unlock level. It then refreshes the stock counts and replays saved
    /// choices after a purchase.
    /// </summary>
    public void initItem()
    {
        for (int i = 0; i < opening_item.Length; i++)
        {
            if (mlevel >= TSingleton<TableDB>.Singleton.ItemTable[opening_item[i]].m_ItemLockedLevel)
            {
                startItems[i].gameObject.SetActive(true);
                startItems[i].itemImage.sprite = TSingleton<RTexture>.Singleton.LoadSprite(TSingleton<TableDB>.Singleton.ItemTable[opening_item[i]].m_ItemImage);
                AnImage[i].gameObject.SetActive(false);
            }
            else
            {
                startItems[i].gameObject.SetActive(false);
                AnImage[i].gameObject.SetActive(true);
            }
        }

        // Count labels are always set, even to "0", so the length check in UseItem passes for
        // unlocked slots.
        startItems[0].numText.text = GameRecord.User.itemZhaDanCount.ToString();
        startItems[1].numText.text = GameRecord.User.itemCaihongCount.ToString();
        startItems[2].numText.text = GameRecord.User.itemZhaYaoCount.ToString();

        anItemNums[1].text = GameRecord.User.itemCaihongCount.ToString();
        anItemNums[2].text = GameRecord.User.itemZhaYaoCount.ToString();
        // Each locked-slot badge is hidden when the player owns none of that booster.
        if (GameRecord.User.itemZhaDanCount > 0)
        {
            anItemNums[0].transform.parent.gameObject.SetActive(true);
            anItemNums[0].text = GameRecord.User.itemZhaDanCount.ToString();
        }
        else
        {
            anItemNums[0].transform.parent.gameObject.SetActive(false);
        }
        if (GameRecord.User.itemCaihongCount > 0)
        {
            anItemNums[1].transform.parent.gameObject.SetActive(true);
            anItemNums[1].text = GameRecord.User.itemCaihongCount.ToString();
        }
        else
        {
            anItemNums[1].transform.parent.gameObject.SetActive(false);
        }
        if (GameRecord.User.itemZhaYaoCount > 0)
        {
            anItemNums[2].transform.parent.gameObject.SetActive(true);
            anItemNums[2].text = GameRecord.User.itemZhaYaoCount.ToString();
        }
        else
        {
            anItemNums[2].transform.parent.gameObject.SetActive(false);
        }

        // With no stock, the count is replaced by a plus icon, which matches the handlers
        // switching to the buy path.
        if (GameRecord.User.itemZhaDanCount > 0)
        {
            startItems[0].numText.gameObject.SetActive(true);
            startItems[0].addImage.gameObject.SetActive(false);
        }
        else
        {
            startItems[0].numText.gameObject.SetActive(false);
            startItems[0].addImage.gameObject.SetActive(true);
        }
        if (GameRecord.User.itemCaihongCount > 0)
        {
            startItems[1].numText.gameObject.SetActive(true);
            startItems[1].addImage.gameObject.SetActive(false);
        }
        else
        {
            startItems[1].numText.gameObject.SetActive(false);
            startItems[1].addImage.gameObject.SetActive(true);
        }
        if (GameRecord.User.itemZhaYaoCount > 0)
        {
            startItems[2].numText.gameObject.SetActive(true);
            startItems[2].addImage.gameObject.SetActive(false);
        }
        else
        {
            startItems[2].numText.gameObject.SetActive(false);
            startItems[2].addImage.gameObject.SetActive(true);
        }
        // Re-applies choices saved before a shop trip. Any slot that still has no stock takes the
        // buy path again and closes the window. IsFromBuyState stays non -1 during the loop, so
        // the list is not changed while it is iterated.
        if (IsFromBuyState != -1)
        {
            for (int i = 0; i < BeSelectedItem.Count; i++)
            {
                switch (BeSelectedItem[i])
                {
                    case 0:
                        UseZDItem();
                        break;
                    case 1:
                        UseCHItem();
                        break;
                    case 2:
                        UseZYItem();
                        break;
                    default:
                        break;
                }
            }
            // Back to the normal state, so later selections are recorded in BeSelectedItem again.
            IsFromBuyState = -1;
        }

    }

    /// <summary>
    /// Adds a slot to the saved choices directly, without the unlock or stock checks in UseItem.
    /// </summary>
    public void AddInSelectedList(int index)
    {
        BeSelectedItem.Add(index);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Disposes the "ChangeLevel" subscription so the handler stops being called after the
        // window is destroyed.
        if (_levelChangeEvent != null)
        {
            _levelChangeEvent.Dispose();
            _levelChangeEvent = null;
        }

        rewardTipImage = null;
        machineImage = null;
        xuxianImage = null;
        bgImage = null;
        levelTargetImage = null;
        levelNameImage = null;
        StartButton = null;
        for (int i = 0; i < huawenImage.Length; i++)
        {
            huawenImage[i] = null;
        }
        for (int i = 0; i < AnImage.Length; i++)
        {
            AnImage[i] = null;
        }
        // Each slot's image is cleared before the startItems array itself is cleared below,
        // because after that the slots can no longer be reached.
        for (int i = 0; i < startItems.Length; i++)
        {
            startItems[i].itemImage = null;
        }

        Array.Clear(levelTargetSprite, 0, levelTargetSprite.Length);
        Array.Clear(machineSprite, 0, machineSprite.Length);
        Array.Clear(bgSprite, 0, bgSprite.Length);
        Array.Clear(huawenSprite, 0, huawenSprite.Length);
        Array.Clear(levelNameSprite, 0, levelNameSprite.Length);
        Array.Clear(rewardTipSprite, 0, rewardTipSprite.Length);
        Array.Clear(startItems, 0, startItems.Length);
    }
}
