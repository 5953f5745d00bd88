/*
 * Runs the victory screen after a level is cleared. On show it records the win once per window
 * instance, refreshes the stamina, line-power and gold counters, and may open the piggy-bank panel
 * and the food-festival window. Update checks every four seconds whether to offer the
 * double-reward video. After a successful ad it counts the reward up to the doubled value, and
 * while coins fly it ticks the piggy counter up. GameVictory runs EffectFly, which plays the fly
 * effects, grants silver and line power, saves and closes. The chooseCount value set there tells
 * OnHide where to go next.
 */
using ClientCore;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Org.BouncyCastle.Utilities.Date;

public class UIGameVictory : BaseWindow
{

    public Text AllRewardText;

    public Text XinCount;

    public Text PhysicaCount;

    public Image WuxianImage;

    public Text LinePowerCount;

    public Text GoldCount;

    public Button CloseButton;

    public Image GoldImage;

    public Image LinePowerImage;

    public Image xinImage;

    public Image AllRewardImage;

    public GameObject texiao;

    public GameObject maria;

    public CanvasGroup group;

    private GameObject videoButtonGo;

    public Button videoButton;

    public Text videoCount;

    public GameObject videoTextGameObject;

    public Image texiaoImage;

    bool _isVideo;

    /// <summary>
    /// Countdown that drives the stamina recovery label; taken from the game object in OnCreated
    /// and started or stopped by CheckStamina.
    /// </summary>
    TimerBehaviour _timer;

    /// <summary>
    /// The fail streak saved just before ClearContinuousFailLevels sets it to zero.
    /// </summary>
    int ContinusFailNum;

    public Text cunQianGuanText;

    public GameObject cunQianGuan;

    public Transform targetPos;

    /// <summary>
    /// While true, Update raises currentMoney by 10 each frame until it reaches the stored piggy
    /// balance.
    /// </summary>
    private bool canFly;

    [HideInInspector]
    public int currentMoney;

    /// <summary>
    /// isGameVin is set true only in OnCreated and cleared on the first OnShow, so the win
    /// bookkeeping runs once per instance; hasReceived stops the video check once the reward is
    /// collected.
    /// </summary>
    bool isGameVin, hasReceived;

    /// <summary>
    /// Visible time gathered toward the four-second video check.
    /// </summary>
    float _checkDelayTimer;

    protected override void OnCreated()
    {
        base.OnCreated();
        // Effects stay hidden until the window is shown; the video button is cached and hidden
        // until DelayCheckVideo offers it.
        texiao.SetActive(false);
        maria.SetActive(false);
        videoButtonGo = videoButton.gameObject;
        videoButtonGo.SetActive(false);
        _timer = gameObject.GetTimer();
        isGameVin = true;
    }

    /// <summary>
    /// Set by the ad reward callback and consumed by Update, which starts the count-up tween on the
    /// next frame.
    /// </summary>
    bool _watched;

    /// <summary>
    /// Reward value before doubling; it is the start value of the count-up tween.
    /// </summary>
    int oldGoldCount;

    /// <summary>
    /// 0 = nothing on hide, 1 = re-enter scene 2, 2 = show the food-festival reward.
    /// </summary>
    int chooseCount;

    protected override void OnShow(params object[] param)
    {
        // Preloads an interstitial ad while the screen is up.
        AdManager.instance.LoadAd(AdSourceType.Interstitial);
        // Hidden here; the wait coroutine shows it again after four seconds.
        CloseButton.gameObject.SetActive(false);
        var gamePause = (UIGamePause)TSingleton<UIManager>.Singleton.GetWindow("GamePause");
        if (gamePause != null)
        {
            gamePause.Close();
        }
        // Reset so that closing before collecting triggers no scene change in OnHide.
        chooseCount = 0;
        GSoundManager.instance.PlayAudio(67, 0, false);
        StartCoroutine(wait());
        if (isGameVin)
        {
            isGameVin = false;
            GridManager.Instance().targetManager.GameWin();
            CheckPiggyGift();
            ContinusFailNum = PlayerData.instance.ContinuousFailLevels;
            // Runs after the snapshot above, because it sets the fail streak to zero.
            ClearContinuousFailLevels();
        }
        XinCount.text = Stamina.instance.stamina.ToString();
        LinePowerCount.text = LinePower.instance.linePower.ToString();
        GoldCount.text = CurrencyManager.instance.Silver.ToString();
        // With infinite stamina the count is replaced by the infinity image.
        if (Stamina.instance.staminaIsInfinite)
        {
            XinCount.gameObject.SetActive(false);
            WuxianImage.gameObject.SetActive(true);
        }
        AllRewardText.text = TSingleton<GoodsManager>.Singleton.levelRewardCount.ToString();
        TSingleton<GoodsManager>.Singleton.isVectory = true;
        TSingleton<GoodsManager>.Singleton._isVictoryShowRandomAd = true;
        maria.SetActive(true);
        var ran = UnityEngine.Random.value;
        if (PlayerData.instance.IsFoodActiveOpen)
        {
            TSingleton<ItemManager>.Singleton.isShowFoodGift = false;
            TSingleton<UIManager>.Singleton.ShowWindow("Gourmetfestival");
        }
        CheckStamina();
        // Re-arms the periodic video check in Update for this showing.
        hasReceived = false;
    }

    private void CheckPiggyGift()
    {
        // If the piggy gift is already open, this just shows the stored balance.
        if (GameRecord.User.OpenPiggyGift)
        {
            cunQianGuan.SetActive(true);
            currentMoney = GameRecord.User.PiggyGoldNum;
            PiggyGiftManager.instance.OpenInGamePanel();
            cunQianGuanText.text = "$" + currentMoney;
        }
        else
        {
            if (PiggyGiftManager.instance.JudgeTime())//判断游戏时间
            {
                // Opens a new round when no end time is stored or the stored end time has passed;
                // DateTime.Parse throws if the stored text is not a valid date.
                if (string.IsNullOrEmpty(GameRecord.User.PiggyEndTime) || (DateTime.Now - DateTime.Parse(GameRecord.User.PiggyEndTime)).TotalSeconds > 0)
                {
                    cunQianGuan.SetActive(true);
                    // Seeds both the stored and shown balance with m_Send of the goods row for the
                    // current price level.
                    currentMoney = GameRecord.User.PiggyGoldNum = TSingleton<TableDB>.Singleton.GoodsTable[GameRecord.User.PiggyCurrentPriceLevel].m_Send;
                    PiggyGiftManager.instance.OpenInGamePanel();
                    cunQianGuanText.text = "$" + currentMoney;
                    GameRecord.User.OpenPiggyGift = true;
                }
            }
        }
    }

    private void ClearContinuousFailLevels()
    {
        PlayerData.instance.ContinuousFailLevels = 0;
        PlayerData.instance.ContinuousPassLevels++;
        // Five or more straight passes set ability to 0. Otherwise the level's m_difficult_p1 is
        // subtracted and the result is clamped at 0: ability 10 with p1 4 gives 6, and ability 3
        // with p1 5 gives 0.
        if (PlayerData.instance.ContinuousPassLevels >= 5)
        {
            PlayerData.instance.PlayerAbility = 0;
        }
        else
        {
            PlayerData.instance.PlayerAbility = Mathf.Max(PlayerData.instance.PlayerAbility - TSingleton<TableDB>.Singleton.DifficultControl[GridManager.Instance().getLevelConfig().getIntLevelName()].m_difficult_p1, 0);
        }
        // Saves the streak and ability changes at once.
        TSingleton<GameRecord>.Singleton.SaveUser(true);
    }

    void DelayCheckVideo()
    {
        // Arms the offer once the player is at least two levels past PreviousLevel, e.g. level 12
        // with PreviousLevel 10.
        if (!GameRecord.User.IsShowDoubleBonous && (GameRecord.User.level - GameRecord.User.PreviousLevel) >= 2)
        {
            GameRecord.User.IsShowDoubleBonous = true;
            TSingleton<GameRecord>.Singleton.SaveUser(true);
        }
        // Row 1 of the ad table caps how many times the double-reward offer may be shown.
        var maxNum = TSingleton<TableDB>.Singleton.AdTable[1].maxCount;
        if (GameRecord.User.ShowDoubleBonousCount < maxNum && GameRecord.User.IsShowDoubleBonous)//看视频翻倍显示
        {
            videoTextGameObject.SetActive(false);
            videoButtonGo.SetActive(true);
            // Uses up the armed flag and moves PreviousLevel to the current level, so the next
            // offer needs two more levels.
            GameRecord.User.IsShowDoubleBonous = false;
            GameRecord.User.PreviousLevel = GameRecord.User.level;
            TSingleton<GameRecord>.Singleton.SaveUser(true);
        }
    }

    void Update()
    {
        if (!visible)
            return;

        // Runs only above AdTable[1].adLevel and before the reward is collected; every four
        // visible seconds it calls DelayCheckVideo and restarts the count.
        if (GameRecord.User.level > TSingleton<TableDB>.Singleton.AdTable[1].adLevel && !hasReceived)
        {
            _checkDelayTimer += Time.deltaTime;
            if (_checkDelayTimer >= 4)
            {
                DelayCheckVideo();
                _checkDelayTimer = 0f;
            }
        }

        if (_watched)
        {
            _watched = false;
            // Both buttons are disabled so the reward can't be collected while the count-up runs.
            CloseButton.enabled = false;
            videoButton.enabled = false;
            // Counts the label from the old value to the doubled one over two seconds, e.g. 50 to
            // 100, then collects through OnComplete.
            LeanTween.value(oldGoldCount, TSingleton<GoodsManager>.Singleton.levelRewardCount, 2.0f).setOnUpdate((val) => {
                OnUpdateGoldNumber(val);
            }).setOnComplete(()=> {
                OnComplete();
            });
           
        }

        if(canFly == true)
        {
            // Steps of 10 are clamped to the target: 95 with a balance of 100 goes to 105, then is
            // set back to 100.
            if(currentMoney < GameRecord.User.PiggyGoldNum)
            {
                currentMoney += 10;
                if (currentMoney > GameRecord.User.PiggyGoldNum)
                    currentMoney = GameRecord.User.PiggyGoldNum;
                cunQianGuanText.text = "$" + currentMoney;
            }
        }
    }

    void OnUpdateGoldNumber(float val)
    {
        // The tween value is cut to an int for display.
        AllRewardText.text = ((int)val).ToString();
    }

    void OnComplete()
    {
        GameVictory();
    }


    /// <summary>
    /// 看视频，播放视频
    /// </summary>
    public void Watch()
    {
        // On reward success it counts and saves the view, doubles the level reward by adding it to
        // itself (40 becomes 80) and sets _watched for Update. If no video is available, nothing
        // happens.
        AdShowCallback callback = new AdShowCallback();
        callback.onRewardSuccess = (str) => {
            GameRecord.User.ShowDoubleBonousCount++;
            TSingleton<GameRecord>.Singleton.SaveUser(true);
            oldGoldCount = TSingleton<GoodsManager>.Singleton.levelRewardCount;
            TSingleton<GoodsManager>.Singleton.levelRewardCount += TSingleton<GoodsManager>.Singleton.levelRewardCount;
            _watched = true;
        };
        if (AdManager.instance.HasVideo(RewardVideoSource.Victory.ToString()))
        {
            AdManager.instance.ShowAd(ADType.Reward, callback);
        }
    }

    /// <summary>
    /// 检查体力显示
    /// </summary>
    private void CheckStamina()
    {
        if (Stamina.instance.isFullStamina)//满体力
        {
            _timer.StopTimer();
            PhysicaCount.text = "Full";
        }
        else if (Stamina.instance.isRecovering)//体力恢复中
        {
            // Remaining seconds = (TimerSpacing − ms since staminaLastTime) / 1000; for example a
            // spacing of 1,800,000 ms with 600,000 ms elapsed gives 1200 s. When stamina is
            // neither full nor recovering, the label is left unchanged.
            var k = (uint)((Stamina.instance.TimerSpacing - (DateTimeUtilities.CurrentUnixMs() - GameRecord.User.staminaLastTime)) / 1000);
            PhysicaCount.text = k.GetTimeMinFormat();
            _timer.StartTimer(k, (t) =>
            {
                PhysicaCount.text = t.GetTimeMinFormat();
            });
        }
    }

    public void GameVictory()
    {
        // Stops the video check, cancels tweens on this window's object and hides both buttons so
        // the reward can't be taken twice.
        hasReceived = true;
        LeanTween.cancel(gameObject);
        CloseButton.gameObject.SetActive(false);
        videoButton.gameObject.SetActive(false);
        StartCoroutine(EffectFly());
    }
    IEnumerator EffectFly()
    {
        TSingleton<GoodsManager>.Singleton.isGameFail = false;
        xinImage.enabled = false;
        DestroyImmediate(texiao);
        AllRewardImage.gameObject.SetActive(false);
        AllRewardText.gameObject.SetActive(false);
        // A one-second move used as a timer for the collect sound.
        LeanTween.moveZ(transform.gameObject, 0, 1.0f).setOnComplete(() =>
        {
         	GSoundManager.instance.PlayAudio(4, 0, false);
        });
        // One line-power effect is spawned per awarded line-power unit, each 0.05 s after the one
        // before; a zero-length moveZ with a delay acts as a delayed callback.
        for (int i = 0; i < TSingleton<TableDB>.Singleton.LevelGoldTable[GridManager.Instance().getLevelConfig().getIntLevelName()].m_LinePowerAwards; i++)
        {
            float delayLineTime = 0.05f * i;
            LeanTween.moveZ(LinePowerImage.gameObject, 0, 0).setOnComplete(() =>
            {
                GameObject go = null;
                go = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("xingdongli", PREFAB_TYPE.EFFECT);
                go.transform.position = xinImage.transform.position;
                go.transform.SetParent(LinePowerImage.transform.parent);
                Fly(go.gameObject, go.transform.position, LinePowerImage.transform.position);
            }).delay = delayLineTime;
        }
        // Four gold coins fly to the gold counter, 0.03 s apart.
        for (int i = 0; i < 4; i++)
        {
            float delayGoldTime = 0.03f * i;
            LeanTween.moveZ(GoldImage.gameObject, 0, 0).setOnComplete(() =>
            {
                GameObject go = null;
                go = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("E_Gold_Fly", PREFAB_TYPE.EFFECT);
                foreach (Transform t in go.transform)
                {
                    t.gameObject.SetActive(true);
                }
                go.transform.position = AllRewardImage.transform.position;
                go.transform.SetParent(GoldImage.transform.parent);
                Fly(go.gameObject, go.transform.position, GoldImage.transform.position);
            }).delay = delayGoldTime;
        }

        // m_Send is the starting piggy value and m_Count its cap for the current price level.
        var giftGoods = TSingleton<TableDB>.Singleton.GoodsTable[GameRecord.User.PiggyCurrentPriceLevel];
        int startMoney = giftGoods.m_Send;
        int maxMoney = giftGoods.m_Count;

        // Coins also fly to the piggy bank only when its panel is visible, the balance is not
        // above the cap and IsTriggerSix is false; canFly starts the counter.
        if (cunQianGuan.activeSelf && GameRecord.User.PiggyGoldNum <= maxMoney && !GameRecord.User.IsTriggerSix)
        {

            Debug.Log("存钱罐特效开启");
            canFly = true;
            for (int i = 0; i < 4; i++)
            {
                float delayGoldTime = 0.03f * i;
                LeanTween.moveZ(GoldImage.gameObject, 0, 0).setOnComplete(() =>
                {
                    GameObject go = null;
                    go = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("E_Gold_Fly", PREFAB_TYPE.EFFECT);
                    foreach (Transform t in go.transform)
                    {
                        t.gameObject.SetActive(true);
                    }
                    go.transform.position = AllRewardImage.transform.position;
                    go.transform.SetParent(targetPos.transform.parent);
                    Fly(go.gameObject, go.transform.position, targetPos.position);
                }).delay = delayGoldTime;
            }
        }
        
        // Waits about as long as the one-second flights.
        yield return new WaitForSeconds(1.0f);
        // The same test is checked again; this stops the counter and snaps the label to the final
        // balance.
        if (cunQianGuan.activeSelf && GameRecord.User.PiggyGoldNum <= maxMoney && !GameRecord.User.IsTriggerSix)
        {
            canFly = false;
            cunQianGuanText.text = "$" + GameRecord.User.PiggyGoldNum;
        }

        EffectManager.playEndEffect(LinePowerImage.transform.position + new Vector3(-0.1f, 0.15f, 0), "xingdongli_JS", () =>
        {
        });
        // Grants the reward, which may be doubled, and the level's line power, then resets
        // stuckCount and saves.
        CurrencyManager.instance.AddSilver(TSingleton<GoodsManager>.Singleton.levelRewardCount, CurrencyType.GAMEVICTORY);
        StatManager.instance.Bonus(TSingleton<GoodsManager>.Singleton.levelRewardCount, StatBonusSource.PassLevel);
        LinePower.instance.AddLinePower(TSingleton<TableDB>.Singleton.LevelGoldTable[GridManager.Instance().getLevelConfig().getIntLevelName()].m_LinePowerAwards);

        GameRecord.User.stuckCount = 0;
        TSingleton<GameRecord>.Singleton.SaveUser(true);
        LinePowerCount.text = LinePower.instance.linePower.ToString();
        GoldCount.text = CurrencyManager.instance.Silver.ToString();
        // When the festival is open and its window has rewardId below 0, the festival is ended and
        // scene 2 is entered; with a reward id, OnHide shows that reward. In all other cases the
        // scene is entered.
        if (PlayerData.instance.IsFoodActiveOpen)
        {
            if (UIGourmetfestival.instance != null)
            {
                if(UIGourmetfestival.instance.rewardId < 0)
                {
                    UIGourmetfestival.instance.DesFoodActive();
                    chooseCount = 1;
                    Close();
                }
                else
                {
                    chooseCount = 2;
                    Close();
                }
            }
            else
            {
                chooseCount = 1;
                Close();
            }
        }
        else
        {
            chooseCount = 1;
            Close();
        }
    }
    IEnumerator wait()
    {
        // Plays the second sound after two seconds and shows the close button after four.
        yield return new WaitForSeconds(2.0f);
        GSoundManager.instance.PlayAudio(66, 0, false);
        yield return new WaitForSeconds(2.0f);
        CloseButton.gameObject.SetActive(true);
    }
    protected override void OnHide()
    {
        base.OnHide();

        // chooseCount 0, set when the window closes before collecting, leaves the player where
        // they are.
        if (chooseCount == 1)
        {
            TSingleton<Scene>.Singleton.EnterScene(2, GameRecord.User.level);
        }
        if (chooseCount == 2)
        {
            UIGourmetfestival.instance.ShowReward();
        }
    }
    void Fly(GameObject obj, Vector3 from, Vector3 to)
    {
        // The four Bezier points are start, a point below the start at the target's x, a point
        // below the start at the start's x, and the target. The object moves along them for one
        // second with sine easing and then goes back to the pool.
        Vector3 to1 = new Vector3(to.x, from.y - Constants.gapoffest, 0);
        Vector3 to2 = new Vector3(from.x, from.y - Constants.gapoffest, 0);
        Vector3[] tos = { from, to1, to2, to };
        LTBezierPath LBP = new LTBezierPath(tos);
        float t = 1;//总时间
        LeanTween.move(obj, LBP, t).setOnComplete(() =>
        {
            TSingleton<PrefabPoolManager>.Singleton.DespawnObject(obj, PREFAB_TYPE.EFFECT);
        }).setEase(LeanTweenType.easeInOutSine);
    }
}
