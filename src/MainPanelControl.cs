/*
 * Runs the main menu panel: it shows the stamina, line power, gold and level counters, and each
 * time the panel is shown it checks every timed gift, event, guide and ad rule. All of that state
 * is kept in GameRecord.User and PlayerData. A check that wants a popup calls AddShowQueue, which
 * stores a de-duplicated, ascending list of ACTIVITY_TYPE values as JSON in
 * PlayerData.ShowActivity; ShowWindow then pops the lowest entry after half a second. Buttons that
 * lead to another full window store a code in _chooseCount and close the panel, and OnHide reads
 * that code to decide which window opens next. Update re-runs the countdown checks every tenth
 * frame and drives the idle button animations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ClientCore;
using DG.Tweening;
using Org.BouncyCastle.Utilities.Date;
using UnityEngine;
using UnityEngine.UI;
using SharpCore.Messaging;

public class MainPanelControl : BaseWindow
{
    /// <summary>
    /// Current stamina count; Timespeed hides it while an infinite-stamina period is running and
    /// shows WuxianImage in its place.
    /// </summary>
    public Text PhysicaCount;

    public Image WuxianImage;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; CheckPiggyGiftTime calls ClosePiggyGift through it.
    /// </summary>
    public static MainPanelControl instance;

    public Text CurrentLevelCout;

    public Text LinepowerCount;

    public Text GoldCount;

    /// <summary>
    /// OnCreated first gives this a fresh TableGameConfig, then replaces it with row 1 of
    /// GameCofnigTable when that row exists.
    /// </summary>
    private TableGameConfig gameConfigTable;

    /// <summary>
    /// Shows "Full", the recovery countdown fed by _timer, or, during infinite stamina, the time
    /// left as written by Timespeed.
    /// </summary>
    public Text textStaminaStatus;

    private int time;

    public GameObject GourmetOpen;

    public GameObject DramaRed;

    /// <summary>
    /// Set by CheckDramaRed and read by ShowEffect, so the drama dot comes back after OnBeforeHide
    /// has hidden it.
    /// </summary>
    public bool whetherShowDramaRed;

    public GameObject openLuckButton;

    public GameObject openFree;

    private StoryPointManager storyPointManager;

    public Image GoldImage;

    public Image StartImage;

    public Image XinImage;

    public Image LinepowerImage;

    public Button buttonLinepow;

    public Image GoldRed;

    /// <summary>
    /// Indexed by the m_LevelHard value of the current level's LevelGoldTable row in OnInited, so
    /// it needs one entry per difficulty value.
    /// </summary>
    public Sprite[] startSpirte;

    public GameObject profitsButton;

    public Text profitsTime;

    public Image profitsRed;

    /// <summary>
    /// Remembers whether the profits dot should show; OnShow turns the dot back on from this flag
    /// after OnBeforeHide turned it off.
    /// </summary>
    public bool whetherShowProfitsRed;

    public GameObject SpecialPackButton;

    public Text specialTime;

    public GameObject StartGame;

    /// <summary>
    /// Animator of StartGame, fetched in Awake; Update moves it to state 1 after a minute idle with
    /// no line power, and back to 0 on a tap.
    /// </summary>
    private Animator startbtn;

    public GameObject DramaShow;

    /// <summary>
    /// Animator of DramaShow, fetched in Awake; Update moves it to state 1 after a minute idle with
    /// more than one line power.
    /// </summary>
    private Animator Dramabtn;

    /// <summary>
    /// Seconds since the last press while no finger or mouse button is held; Update resets it on
    /// each press and after each 60-second trigger.
    /// </summary>
    private float mainPanelCheckTime;

    private bool isOnTap;

    public GameObject openMachine;

    public Text machineTime;

    /// <summary>
    /// Set to true by the matching gold-button spawner methods below.
    /// </summary>
    private bool hasHotDogBtn;

    private bool hasSimpleBtn;

    private bool hasFrenchBtn;

    public GameObject GoldPackButton;

    public Text GoldGiftTime;

    public GameObject holidayGiftButton;

    public Text holidayText;

    public GameObject piggyGiftButton;

    public Text piggyGiftText;

    public GameObject BeginnerGiftButton;

    public Text BeginnerGiftText;

    public GameObject facebookButton;

    public GameObject RemoveAdsGiftButton;

    /// <summary>
    /// The three interval tables are filled in OnCreated with four entries each; GetIntervalTimes
    /// picks the table by amount paid and the entry by DiminiRank clamped to 0..3.
    /// </summary>
    public int[] lowPlayer;

    public int[] middlePlayer;

    public int[] highPlayer;

    /// <summary>
    /// Countdown timer bound to this panel's GameObject in OnCreated; CheckStamina starts and stops
    /// it.
    /// </summary>
    private TimerBehaviour _timer;

    /// <summary>
    /// Subscriptions made in OnCreated and disposed in OnDestroy; each handler rewrites one counter
    /// label.
    /// </summary>
    private IDisposable _goldChangeEvent;

    private IDisposable _levelChangeEvent;

    private IDisposable _apChangeEvent;

    private IDisposable _staminaChangeEvent;

    /// <summary>
    /// Chosen in OnCreated with a 50% roll. While it is true, OnShow skips its one automatic
    /// ShowWindow and Update calls DelayCheckVideo once a second instead.
    /// </summary>
    public bool _isShowRandomAd;

    /// <summary>
    /// True from OnCreated. The first OnShow that really calls ShowWindow clears it, so the queue
    /// is popped automatically at most once per panel creation.
    /// </summary>
    private bool isShowWindow;

    /// <summary>
    /// Set by CheckGuide when a guide opens another window, so ShowWindow does not put queued
    /// popups on top of it; OnShow clears it each time.
    /// </summary>
    private bool isWindowGuide;

    private float _updateRandomAdTime;

    /// <summary>
    /// The code OnHide reads after Close: 1 shop, 2 gourmet machine opened by hand, 3 gourmet
    /// machine opened automatically, 4 settings, 5 start level, 6 profits. OnShow resets it to 0,
    /// so a plain hide opens nothing.
    /// </summary>
    private int _chooseCount;

    /// <summary>
    /// Scratch fields for the hour, minute and second split in ProfitsTimeSpeed.
    /// </summary>
    private int hour;

    private int minute;

    private int second;
    
    /// <summary>
    /// Ends the piggy bank offer and clears its saved progress: gold kept, both fill-level popup
    /// flags and the previous money value. The copy of PiggyOpenTime keeps a record of when the
    /// ended offer started. The offer cannot reopen before the next local midnight.
    /// </summary>
    public void ClosePiggyGift()
    {
        GameRecord.User.OpenPiggyGift = false;
        GameRecord.User.PiggyGoldNum = 0;
        GameRecord.User.LastPiggyGiftOpenTime = GameRecord.User.PiggyOpenTime;
        GameRecord.User.IsTriggerThree = false;
        GameRecord.User.IsTriggerSix = false;
        GameRecord.User.PreviousMoney = 0;
        // The end time is the start of tomorrow; closing at 15:30 gives 00:00 of the next day.
        // CheckPiggyGift compares against it before reopening the offer after a failed game.
        DateTime dateTime = DateTime.Now.AddDays(1.0);
        GameRecord.User.PiggyEndTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, 0, 0, 0).ToString();
        this.piggyGiftButton.SetActive(false);
        GameRecord.Singleton.SaveUser(true);
    }

    /// <summary>
    /// Like the other _chooseCount buttons, this only records the choice and closes; OnHide opens
    /// the target window once the panel is hidden.
    /// </summary>
    public void OpenProfits()
    {
        this._chooseCount = 6;
        this.Close();
    }

    public void OpenPhysicaStrength()
    {
        // Plays the panel's hide animation (state 3) before the popup opens on top of it.
        this.HideAinmation();
        UIManager.Singleton.ShowWindow("Physica", new object[0], UILayer.Popup, null, false);
    }

    public void OpenChickGold()
    {
        this._chooseCount = 1;
        this.Close();
    }

    /// <summary>
    /// Opens the level start flow. If the player has passed the last row of LevelGoldTable, a
    /// "NoLevel" popup is shown instead; with 500 rows, level 501 goes to "NoLevel".
    /// </summary>
    public void OpenStartGame()
    {
        if (GameRecord.User.level > TableDB.Singleton.LevelGoldTable.RowCount())
        {
            UIManager.Singleton.ShowWindow("NoLevel", new object[0], UILayer.Popup, null, false);
            return;
        }
        // A pending load-test level replaces the saved level once; the flag is cleared first, so
        // later starts use the real progress.
        if (PlayerData.instance.LoadTest)
        {
            PlayerData.instance.LoadTest = false;
            GameRecord.User.level = PlayerData.instance.LoadTestLevel;
        }
        this._chooseCount = 5;
        this.Close();
    }

    public void OpenDiamondShop()
    {
        UIManager.Singleton.ShowWindow("ClickGold", new object[0], UILayer.Popup, null, false);
    }

    public void OpenSetting()
    {
        this._chooseCount = 4;
        this.Close();
    }

    public void OpenDrama()
    {
        this.HideAinmation();
        UIManager.Singleton.ShowWindow("Drama", new object[0], UILayer.Popup, null, false);
    }

    public void TakePhone()
    {
        UIManager.Singleton.ShowWindow("TakePhoto", new object[0], UILayer.Popup, null, false);
    }

    public void OpenLucky()
    {
        UIManager.Singleton.ShowWindow("LuckyGuy", new object[0], UILayer.Popup, null, false);
    }

    public void OpenFree()
    {
        UIManager.Singleton.ShowWindow("GiftBox", new object[0], UILayer.Popup, null, false);
    }

    public void OpenSpecial()
    {
        UIManager.Singleton.ShowWindow("SpecialOffer", new object[0], UILayer.Popup, null, false);
    }

    public void OpenGoldSpecial()
    {
        UIManager.Singleton.ShowWindow("GoldPack", new object[0], UILayer.Popup, null, true);
    }

    public void OpenHolidayGift()
    {
        UIManager.Singleton.ShowWindow("HolidayGift", new object[0], UILayer.Popup, null, false);
    }

    public void OpenPiggyGift()
    {
        UIManager.Singleton.ShowWindow("PiggyGift", new object[0], UILayer.Popup, null, false);
    }

    public void RemoveAdsGift()
    {
        UIManager.Singleton.ShowWindow("RemoveAdsGift", new object[] { false }, UILayer.Popup, null, false);
    }

    public void OpenBeginnerGift()
    {
        UIManager.Singleton.ShowWindow("BeginnerGift", new object[0], UILayer.Popup, null, false);
    }

    public void OpenGourmetMachine()
    {
        this._chooseCount = 2;
        this.Close();
    }

    public void OpenFaceBook()
    {
        UIManager.Singleton.ShowWindow("ToFackBook", new object[0], UILayer.Popup, null, false);
    }

    /// <summary>
    /// Refreshes the stamina status text. When stamina is full it stops the countdown. When stamina
    /// is recovering and not infinite, it starts a countdown to the next point. In every other case
    /// it leaves the text and the timer as they are.
    /// </summary>
    private void CheckStamina()
    {
        if (Stamina.instance.isFullStamina)
        {
            _timer.StopTimer();
            this.textStaminaStatus.text = "Full";
            return;
        }
        if (Stamina.instance.isRecovering && !Stamina.instance.staminaIsInfinite)
        {
            // Seconds left equals TimerSpacing minus the milliseconds since the last recovery,
            // divided by 1000; a spacing of 300000 ms with 120000 ms elapsed gives 180 seconds.
            uint time = (uint)((Stamina.instance.TimerSpacing - (DateTimeUtilities.CurrentUnixMs() - GameRecord.User.staminaLastTime)) / 1000L);
            this.textStaminaStatus.text = SystemTime.GetTimeMinFormat(time);
            // The timer callback rewrites the label with each remaining value, so the text keeps
            // counting down without help from Update.
            _timer.StartTimer(time,(t)=> {
                this.textStaminaStatus.text = SystemTime.GetTimeMinFormat(t);
            }, null);
        }
    }

    /// <summary>
    /// Handles the remove-ads offer, only while it has not been bought. Its button shows above
    /// level 6. The popup is queued once, after three or more interstitial ads, and clearing
    /// IsOpenRemoveAdsGift stops it from being queued again.
    /// </summary>
    private void CheckRemoveAdsGift()
    {
        if (!GameRecord.User.IsBuyRemoveAdsGift)
        {
            if (GameRecord.User.level > 6)
            {
                this.RemoveAdsGiftButton.SetActive(true);
            }
            if (GameRecord.User.PlayInsertAdsCount >= 3 && GameRecord.User.IsOpenRemoveAdsGift == true)
            {
                AddShowQueue(ACTIVITY_TYPE.REMOVEADS);
                GameRecord.User.IsOpenRemoveAdsGift = false;
                GameRecord.Singleton.SaveUser(true);
            }
        }
    }

    /// <summary>
    /// Sets the daily rewarded-video limit. IntWatchVideo is 1 only on the first call after NewDay,
    /// so ActivePlayerDay goes up once per active day.
    /// </summary>
    private void CheckWatchVideo()
    {
        if (PlayerData.instance.IntWatchVideo == 1)
        {
            PlayerData.instance.IntWatchVideo = 2;
            PlayerData.instance.ActivePlayerDay++;
        }
        if (DateTime.Now.DayOfWeek.ToString() == "Saturday" || DateTime.Now.DayOfWeek.ToString() == "Sunday")
        {
            // Limit = (2 × active days + 8) / ((paid / 6)² + 1), doubled on Saturday and Sunday
            // and truncated to an int. With 1 active day and nothing paid: 10 on a weekday, 20 at
            // the weekend; paying 6 doubles the divisor, which gives 5.
            PlayerData.instance.WatchVideoCount = (int)((2 * PlayerData.instance.ActivePlayerDay + 8) / (Mathf.Pow(GameRecord.User.GoldPayCount / 6f, 2f) + 1) * 2);
        }
        else
        {
            PlayerData.instance.WatchVideoCount = (int)((2 * PlayerData.instance.ActivePlayerDay + 8) / (Mathf.Pow(GameRecord.User.GoldPayCount / 6f, 2f) + 1));
        }
        // Ad rows 3 and 7 take the new limit directly; rows 9 to 13 keep their own cap when it is
        // lower, through Mathf.Min.
        TableAd tableAd = TableDB.Singleton.AdTable[3];
        tableAd.maxCount = PlayerData.instance.WatchVideoCount;
        TableAd tableAd2 = TableDB.Singleton.AdTable[7];
        tableAd2.maxCount = PlayerData.instance.WatchVideoCount;
        TableAd tableAd3 = TableDB.Singleton.AdTable[9];
        tableAd3.maxCount = Mathf.Min(tableAd3.maxCount, PlayerData.instance.WatchVideoCount);
        TableAd tableAd4 = TableDB.Singleton.AdTable[10];
        tableAd4.maxCount = Mathf.Min(tableAd4.maxCount, PlayerData.instance.WatchVideoCount);
        TableAd tableAd5 = TableDB.Singleton.AdTable[11];
        tableAd5.maxCount = Mathf.Min(tableAd5.maxCount, PlayerData.instance.WatchVideoCount);
        TableAd tableAd6 = TableDB.Singleton.AdTable[12];
        tableAd6.maxCount = Mathf.Min(tableAd6.maxCount, PlayerData.instance.WatchVideoCount);
        TableAd tableAd7 = TableDB.Singleton.AdTable[13];
        tableAd7.maxCount = Mathf.Min(tableAd7.maxCount, PlayerData.instance.WatchVideoCount);
    }

    /// <summary>
    /// Queues the rate prompt for a player who has not rated. It is not shown on the day-of-year
    /// the prompt was last cancelled, and only after more than RATE_LEVEL_DURATION levels since the
    /// last prompt. With a duration of 5 and a last prompt at level 10, level 16 qualifies.
    /// </summary>
    private void CheckRateUs()
    {
        if (!GameRecord.User.IsHaveRate)
        {
            if (DateTime.UtcNow.DayOfYear != GameRecord.User.userData.LastCancelRateDay && GameRecord.User.level - GameRecord.User.IntRateUs > Constants.RATE_LEVEL_DURATION)
            {
                // Storing the current level starts the level count again for the next prompt.
                GameRecord.User.IntRateUs = GameRecord.User.level;
                AddShowQueue(ACTIVITY_TYPE.RATEUS);
            }
        }
    }

    /// <summary>
    /// Arms the two daily lucky-guy slots. NewDay sets both counters to 1, and a counter becomes 2
    /// once its slot has opened, so each slot opens at most once per day.
    /// </summary>
    private void CheckLuckGuy()
    {
        // Formatting and parsing the current time removes the fraction of a second before the time
        // of day is taken.
        TimeSpan timeOfDay = Convert.ToDateTime(DateTime.Now.ToString()).TimeOfDay;
        string input = "00:00";
        string input2 = "11:59";
        TimeSpan t = DateTime.Parse(input).TimeOfDay;
        TimeSpan t2 = DateTime.Parse(input2).TimeOfDay;
        // Both limits are strict, so the morning slot covers 00:00:01 to 11:58:59; exactly
        // midnight and the last minute before noon do not arm it.
        if (timeOfDay > t && timeOfDay < t2 && GameRecord.User.IntFirstLuck == 1)
        {
            GameRecord.User.IntFirstLuck = 2;
            GameRecord.User.IsFirstLuck = true;
            GameRecord.User.IsShowLuck = true;
            GameRecord.User.IsOpenStartProp = true;
            GameRecord.User.IsGetStartProp = false;
            GameRecord.Singleton.SaveUser(true);
        }
        string input3 = "12:00";
        string input4 = "23:59";
        TimeSpan t3 = DateTime.Parse(input3).TimeOfDay;
        TimeSpan t4 = DateTime.Parse(input4).TimeOfDay;
        if (timeOfDay > t3 && timeOfDay < t4 && GameRecord.User.IntSecondLuck == 1)
        {
            GameRecord.User.IntSecondLuck = 2;
            GameRecord.User.IsSecndLuck = true;
            GameRecord.User.IsShowLuck = true;
            GameRecord.User.IsOpenStartProp = true;
            GameRecord.User.IsGetStartProp = false;
            GameRecord.Singleton.SaveUser(true);
        }
        // The button stays visible while either slot is unused, and ad 2 is preloaded. The popup
        // is queued only when a lucky-guy video is ready; if none is ready, IsShowLuck stays true
        // and a later show tries again.
        if (GameRecord.User.IsFirstLuck || GameRecord.User.IsSecndLuck)
        {
            this.openLuckButton.SetActive(true);
            AdManager.instance.LoadAd(2);
            if (GameRecord.User.IsShowLuck && AdManager.instance.HasVideo(RewardVideoSource.LuckyGuy.ToString()))
            {
                AddShowQueue(ACTIVITY_TYPE.LUCKLY);
                GameRecord.User.IsShowLuck = false;
                GameRecord.Singleton.SaveUser(true);
            }
        }
    }

    /// <summary>
    /// Same pattern as CheckLuckGuy with three slots (08:00–11:59, 12:00–18:59, 19:00–23:59, strict
    /// limits) and ad 5. This state lives in PlayerData and is not saved here. Before 08:00 no slot
    /// arms.
    /// </summary>
    private void CheckGiftBox()
    {
        TimeSpan timeOfDay = Convert.ToDateTime(DateTime.Now.ToString()).TimeOfDay;
        string input = "08:00";
        string input2 = "11:59";
        TimeSpan t = DateTime.Parse(input).TimeOfDay;
        TimeSpan t2 = DateTime.Parse(input2).TimeOfDay;
        if (timeOfDay > t && timeOfDay < t2 && PlayerData.instance.IntFirstGiftBox == 1)
        {
            PlayerData.instance.IntFirstGiftBox = 2;
            PlayerData.instance.IsFirstGiftBox = true;
            PlayerData.instance.IsShowGiftBox = true;
        }
        string input3 = "12:00";
        string input4 = "18:59";
        TimeSpan t3 = DateTime.Parse(input3).TimeOfDay;
        TimeSpan t4 = DateTime.Parse(input4).TimeOfDay;
        if (timeOfDay > t3 && timeOfDay < t4 && PlayerData.instance.IntSecondGiftBox == 1)
        {
            PlayerData.instance.IntSecondGiftBox = 2;
            PlayerData.instance.IsSecondGiftBox = true;
            PlayerData.instance.IsShowGiftBox = true;
        }
        string input5 = "19:00";
        string input6 = "23:59";
        TimeSpan t5 = DateTime.Parse(input5).TimeOfDay;
        TimeSpan t6 = DateTime.Parse(input6).TimeOfDay;
        if (timeOfDay > t5 && timeOfDay < t6 && PlayerData.instance.IntThirdGiftBox == 1)
        {
            PlayerData.instance.IntThirdGiftBox = 2;
            PlayerData.instance.IsThirdGiftBox = true;
            PlayerData.instance.IsShowGiftBox = true;
        }
        if (PlayerData.instance.IsFirstGiftBox || PlayerData.instance.IsSecondGiftBox || PlayerData.instance.IsThirdGiftBox)
        {
            this.openFree.SetActive(true);
            AdManager.instance.LoadAd(5);
            if (PlayerData.instance.IsShowGiftBox && AdManager.instance.HasVideo(RewardVideoSource.GiftBox.ToString()))
            {
                AddShowQueue(ACTIVITY_TYPE.GIFTBOX);
                PlayerData.instance.IsShowGiftBox = false;
            }
        }
    }

    /// <summary>
    /// Picks and starts the tutorial step for the current state. GuideId -2 plays the opening
    /// story. GuideId 0 picks a step from the current level. A few in-progress ids are moved back
    /// one step so they replay from the start. The chosen id is then checked against
    /// NewbieGuideTable before it starts.
    /// </summary>
    private void CheckGuide()
    {
        if (!PlayerData.instance.IsFinishGuide)
        {
            // -2 is the state before the first story: the panel is hidden and story point 1 is
            // played instead of a guide.
            if (PlayerData.instance.GuideId == -2)
            {
                UIManager.Singleton.HideWindow("MainPanel");
                this.PlayStoryOne(1);
            }
            else
            {
                if (PlayerData.instance.GuideId == 0)
                {
                    // Guides for levels 2 to 5 are marked done as soon as they are chosen, so they
                    // run once. The guides chosen for the other listed levels are picked again
                    // whenever GuideId is 0 on that level.
                    if (GameRecord.User.level == 2 && !GameRecord.User.IsFinishLevelTwoGuide)
                    {
                        PlayerData.instance.GuideId = 3;
                        GameRecord.User.IsFinishLevelTwoGuide = true;
                    }
                    else if (GameRecord.User.level == 3 && !GameRecord.User.IsFinishLevelThreeGuide)
                    {
                        PlayerData.instance.GuideId = 10;
                        GameRecord.User.IsFinishLevelThreeGuide = true;
                    }
                    else if (GameRecord.User.level == 4 && !GameRecord.User.IsFinishLevelFourGuide)
                    {
                        PlayerData.instance.GuideId = 13;
                        GameRecord.User.IsFinishLevelFourGuide = true;
                    }
                    else if (GameRecord.User.level == 5 && !GameRecord.User.IsFinishLevelFiveGuide)
                    {
                        PlayerData.instance.GuideId = 15;
                        GameRecord.User.IsFinishLevelFiveGuide = true;
                    }
                    else if (GameRecord.User.level == 6)
                    {
                        PlayerData.instance.GuideId = 17;
                    }
                    else if (GameRecord.User.level == 7)
                    {
                        PlayerData.instance.GuideId = 18;
                    }
                    else if (GameRecord.User.level == 9)
                    {
                        PlayerData.instance.GuideId = 20;
                    }
                    else if (GameRecord.User.level == 10 && GameRecord.User.HasZDItemsGuide)
                    {
                        if (GameRecord.User.IsZDItmesGuide)
                        {
                            PlayerData.instance.GuideId = 22;
                        }
                        else
                        {
                            PlayerData.instance.GuideId = 23;
                        }
                    }
                    else if (GameRecord.User.level == 12)
                    {
                        PlayerData.instance.GuideId = 25;
                    }
                    else if (GameRecord.User.level == 14)
                    {
                        PlayerData.instance.GuideId = 27;
                    }
                    else if (GameRecord.User.level == 16 && GameRecord.User.HasChItemsGuide)
                    {
                        if (GameRecord.User.IsChItmesGuide)
                        {
                            PlayerData.instance.GuideId = 29;
                        }
                        else
                        {
                            PlayerData.instance.GuideId = 30;
                        }
                    }
                    else if (GameRecord.User.level == 18 && GameRecord.User.HasZYItemsGuide)
                    {
                        if (GameRecord.User.IsZYItmesGuide)
                        {
                            PlayerData.instance.GuideId = 32;
                        }
                        else
                        {
                            PlayerData.instance.GuideId = 33;
                        }
                    }
                    else if (GameRecord.User.level == 20)
                    {
                        PlayerData.instance.GuideId = 35;
                    }
                    else if (GameRecord.User.level == 22)
                    {
                        PlayerData.instance.GuideId = 36;
                    }
                    else if (GameRecord.User.level == 24)
                    {
                        PlayerData.instance.GuideId = 38;
                    }
                    else if (GameRecord.User.level == 25)
                    {
                        PlayerData.instance.GuideId = 40;
                    }
                    else if (GameRecord.User.level == 41)
                    {
                        PlayerData.instance.GuideId = 41;
                    }
                    else if (GameRecord.User.level == 66)
                    {
                        PlayerData.instance.GuideId = 42;
                    }
                    else if (GameRecord.User.level == 81)
                    {
                        PlayerData.instance.GuideId = 45;
                    }
                    else if (GameRecord.User.level == 116)
                    {
                        PlayerData.instance.GuideId = 46;
                    }
                    else if (GameRecord.User.level == 131)
                    {
                        PlayerData.instance.GuideId = 47;
                    }
                    else if (GameRecord.User.level == 146)
                    {
                        PlayerData.instance.GuideId = 48;
                    }
                    else if (GameRecord.User.level == 161)
                    {
                        PlayerData.instance.GuideId = 50;
                    }
                    else if (GameRecord.User.level == 176)
                    {
                        PlayerData.instance.GuideId = 51;
                    }
                    else if (GameRecord.User.level == 201)
                    {
                        PlayerData.instance.GuideId = 53;
                    }
                    else if (GameRecord.User.level == 251)
                    {
                        PlayerData.instance.GuideId = 54;
                    }
                    else if (GameRecord.User.level == 301)
                    {
                        PlayerData.instance.GuideId = 55;
                    }
                    else if (GameRecord.User.level == 401)
                    {
                        PlayerData.instance.GuideId = 57;
                    }
                }
                else if (PlayerData.instance.GuideId == 19)
                {
                    PlayerData.instance.GuideId = 18;
                }
                else if (PlayerData.instance.GuideId == 24 && GameRecord.User.HasZDItemsGuide)
                {
                    PlayerData.instance.GuideId = 23;
                }
                else if (PlayerData.instance.GuideId == 31 && GameRecord.User.HasChItemsGuide)
                {
                    PlayerData.instance.GuideId = 30;
                }
                else if (PlayerData.instance.GuideId == 34 && GameRecord.User.HasZYItemsGuide)
                {
                    PlayerData.instance.GuideId = 33;
                }
                else if (PlayerData.instance.GuideId == 39)
                {
                    PlayerData.instance.GuideId = 38;
                }
                else if (PlayerData.instance.GuideId == 58)
                {
                    PlayerData.instance.GuideId = 57;
                }
                var table = TableDB.Singleton.NewbieGuideTable;
                if (table.ContainsRow(PlayerData.instance.GuideId))
                {
                    var cf = TableDB.Singleton.NewbieGuideTable[PlayerData.instance.GuideId];
                    // A step whose unlock level differs from the player's level is dropped and
                    // GuideId goes back to 0. For row 22 this needs m_UnlockLevel 10 while the
                    // player is at level 10.
                    if (cf.m_UnlockLevel != GameRecord.User.level)
                    {
                        PlayerData.instance.GuideId = 0;
                        return;
                    }
                    if (cf != null)
                    {
                        GuideManager.instance.SetGuide(PlayerData.instance.GuideId);
                        // Only scene-2 guides start here. One aimed at the main panel shows at
                        // once; one aimed at another window opens that window and sets
                        // isWindowGuide, so queued popups wait.
                        if (GuideManager.instance.curGuideCfg.m_Scene == 2)
                        {
                            if (cf.m_WindowName != "MainPanel")
                            {
                                isWindowGuide = true;
                                if (cf.m_WindowName == "StartLevel")
                                {
                                    UIHelper.OpenStartGameWnd(ACTIVITY_TYPE.GOURMET);
                                }
                                else
                                {
                                    UIManager.Singleton.ShowWindow(cf.m_WindowName, null, UILayer.Popup, null, false);
                                }
                            }
                            else
                            {
                                GuideManager.instance.ShowGuide();
                            }
                        }
                    }
                }
                // During guide 3 the line power button is disabled so the guide's tap target
                // cannot be skipped.
                if (PlayerData.instance.GuideId == 3)
                {
                    this.buttonLinepow.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Returns time2 minus time1; with (now, end) it is the time left, and it is negative once the
    /// end has passed.
    /// </summary>
    public static TimeSpan GetTimeSub(DateTime time1, DateTime time2)
    {
        return time2 - time1;
    }

    /// <summary>
    /// Opens the special offer for 30 minutes and queues its popup. Every 20 self-shown openings
    /// lower UISpecialOffer.PriceLevel by one: at a count of 20 the count resets to 0 and then
    /// becomes 1.
    /// </summary>
    private void OpenSpecialOffer()
    {
        GameRecord.User.SpecialParkTime = DateTime.Now.AddHours(0.5).ToString();
        UISpecialOffer.SetSpecialParkUpdateTime(DateTime.Now.AddHours(0.5));
        GameRecord.User.IsOpenSpecialPack = true;
        GameRecord.User.GiftIsOpenTime = GameRecord.User.SpecialParkTime;
        if (UISpecialOffer.SelfShowCount >= 20)
        {
            UISpecialOffer.PriceLevel--;
            UISpecialOffer.SelfShowCount = 0;
        }
        UISpecialOffer.SelfShowCount++;
        GameRecord.User.SelfShowSpecialPack = true;
        AddShowQueue(ACTIVITY_TYPE.SPECIAL);
        GameRecord.Singleton.SaveUser(true);
    }

    /// <summary>
    /// The special pack is only for players above level 25. The first time, when no update time is
    /// saved, it sets the first offer level and opens. After that it opens once the saved
    /// SpecialPackUpdateTime has been reached.
    /// </summary>
    private void CheckSpecialPack()
    {
        if (GameRecord.User.level <= 25)
        {
            return;
        }
        if (!GameRecord.User.IsOpenSpecialPack)
        {
            if (string.IsNullOrEmpty(GameRecord.User.SpecialPackUpdateTime))
            {
                UISpecialOffer.SetFirstSpecialOfferLevel();
                this.OpenSpecialOffer();
            }
            else if (DateTime.Now.CompareTo(DateTime.Parse(GameRecord.User.SpecialPackUpdateTime)) >= 0)
            {
                this.OpenSpecialOffer();
            }
        }
        if (GameRecord.User.IsOpenSpecialPack)
        {
            this.SpecialPackButton.SetActive(true);
            GameRecord.Singleton.SaveUser(true);
        }
    }

    /// <summary>
    /// GoldPackManager decides whether a gold pack opens. SelfShowGoldPack is not cleared here, so
    /// every call while it stays true queues GOLDPACK again; AddShowQueue removes the duplicates.
    /// </summary>
    private void CheckGoldPack()
    {
        if (GoldPackManager.instance.CheckGoldGiftToOpen())
        {
            GameRecord.User.SelfShowGoldPack = true;
        }
        if (GameRecord.User.SelfShowGoldPack)
        {
            AddShowQueue(ACTIVITY_TYPE.GOLDPACK);
        }
        if (GameRecord.User.IsOpenGoldPack)
        {
            this.GoldPackButton.SetActive(true);
        }
    }

    /// <summary>
    /// Nothing here runs unless PiggyGiftManager.JudgeTime passes. An open offer re-queues its
    /// popup at the fill thresholds and after a day; a closed one reopens only after a failed game.
    /// </summary>
    private void CheckPiggyGift()
    {
        if (!PiggyGiftManager.instance.JudgeTime())
        {
            return;
        }
        if (GameRecord.User.OpenPiggyGift)
        {
            this.piggyGiftButton.SetActive(true);
            // The goods row for the current price level gives the full capacity. With a capacity
            // of 600, reaching 300 queues the popup once; reaching exactly 600 queues it once
            // more.
            int num = TableDB.Singleton.GoodsTable[GameRecord.User.PiggyCurrentPriceLevel].m_Count;
            if (GameRecord.User.PiggyGoldNum >= num / 2 && !GameRecord.User.IsTriggerThree)
            {
                AddShowQueue(ACTIVITY_TYPE.PIGGY);
                GameRecord.User.IsTriggerThree = true;
            }
            if (GameRecord.User.PiggyGoldNum == num && !GameRecord.User.IsTriggerSix)
            {
                AddShowQueue(ACTIVITY_TYPE.PIGGY);
                GameRecord.User.IsTriggerSix = true;
            }
            if (GameRecord.User.IsPiggyGiftOpenSecond)
            {
                // For a second opening, the popup is queued again once 24 hours have passed since
                // PiggyOpenTime, and the flag is cleared so this happens once.
                if (GetTimeSub(DateTime.Parse(GameRecord.User.PiggyOpenTime), DateTime.Now).TotalHours >= 24.0)
                {
                    GameRecord.User.IsPiggyGiftOpenSecond = false;
                    AddShowQueue(ACTIVITY_TYPE.PIGGY);
                }
            }
        }
        if (!GameRecord.User.OpenPiggyGift)
        {
            if (GoodsManager.Singleton.isGameFail || GoodsManager.Singleton.isVectory)
            {
                if (GoodsManager.Singleton.isGameFail)
                {
                    // An empty end time, or one already passed, allows reopening; ClosePiggyGift
                    // sets the end time to the next midnight.
                    if (string.IsNullOrEmpty(GameRecord.User.PiggyEndTime) || (DateTime.Now - DateTime.Parse(GameRecord.User.PiggyEndTime)).TotalSeconds > 0.0)
                    {
                        PiggyGiftManager.instance.OpenInMainPanel();
                        AddShowQueue(ACTIVITY_TYPE.PIGGY);
                        this.piggyGiftButton.SetActive(true);
                    }
                }
            }
        }
        GameRecord.Singleton.SaveUser(true);
    }

    /// <summary>
    /// The weekend holiday gift. It is skipped while any other gift is open and for players at
    /// level 20 or below. It is only offered between Saturday 09:00 and Monday 09:00 of the current
    /// week, as computed by GetSaturday.
    /// </summary>
    private void CheckHolidayGift()
    {
        if (GameRecord.User.IsOpenGoldPack || GameRecord.User.OpenPiggyGift || GameRecord.User.IsOpenSpecialPack || GameRecord.User.IsOpenBeginnerGift)
        {
            return;
        }
        if (GameRecord.User.level > 20)
        {
            DateTime now = DateTime.Now;
            DateTime[] aa = this.GetSaturday();
            if (now > aa[0] && now < aa[1])
            {
                if (!GameRecord.User.IsHolidayGiftOpen)
                {
                    // The weekly counter is reset when the last opening falls in a different week
                    // by IsSameWeek, so the gift can open once per week.
                    if (GameRecord.User.IntHolidayGiftCount != 0 && !this.IsSameWeek(DateTime.Parse(GameRecord.User.HolidayOpenTime), DateTime.Now))
                    {
                        GameRecord.User.IntHolidayGiftCount = 0;
                        GameRecord.Singleton.SaveUser(true);
                    }
                    if (GameRecord.User.IntHolidayGiftCount == 0)
                    {
                        this.AddShowQueue(ACTIVITY_TYPE.HOLIDAY);
                        GameRecord.User.IsInitShowHoliday = true;
                        GameRecord.User.IsShowSecondHoliday = true;
                        GameRecord.User.IsHolidayGiftOpen = true;
                        GameRecord.User.HolidayGift.Clear();
                        GameRecord.User.HolidayOpenTime = DateTime.Now.ToString();
                        // The gift runs until Monday 09:00; CheckHolidayTime counts down to this
                        // value.
                        GameRecord.User.HolidayGiftTime = aa[1].ToString();
                        GameRecord.User.GiftIsOpenTime = GameRecord.User.HolidayGiftTime;
                        GameRecord.User.HolidayEndTime = GameRecord.User.HolidayGiftTime;
                        // HolidayPriceCount counts openings. Item 3016 is always added, plus one
                        // item chosen by amount paid. Up to the third opening: above 9.99 gives
                        // 3019, above 4.99 gives 3018, otherwise 3017. From the fourth opening:
                        // above 9.99 gives 3018, otherwise 3017.
                        GameRecord.User.HolidayPriceCount++;
                        GameRecord.User.HolidayGift.Add(3016);
                        if (GameRecord.User.HolidayPriceCount > 3)
                        {
                            if (GameRecord.User.GoldPayCount > 9.99)
                            {
                                GameRecord.User.HolidayGift.Add(3018);
                            }
                            else
                            {
                                GameRecord.User.HolidayGift.Add(3017);
                            }
                        }
                        else if (GameRecord.User.GoldPayCount > 9.99)
                        {
                            GameRecord.User.HolidayGift.Add(3019);
                        }
                        else if (GameRecord.User.GoldPayCount > 4.99)
                        {
                            GameRecord.User.HolidayGift.Add(3018);
                        }
                        else
                        {
                            GameRecord.User.HolidayGift.Add(3017);
                        }
                        UIHolidayGift.ShowCount = 0;
                        GameRecord.User.IntHolidayGiftCount++;
                        GameRecord.Singleton.SaveUser(true);
                    }
                }
                if (GameRecord.User.IsHolidayGiftOpen)
                {
                    this.holidayGiftButton.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// The beginner gift is only for players who have never paid and whose level is 11 to 24. At
    /// level 25 or above it is forced closed.
    /// </summary>
    private void CheckBeginnerGift()
    {
        if (GameRecord.User.GoldPayCount != 0f)
        {
            return;
        }
        if (GameRecord.User.level <= 10)
        {
            return;
        }
        if (GameRecord.User.level >= 25)
        {
            GameRecord.User.IsOpenBeginnerGift = false;
            GameRecord.Singleton.SaveUser(true);
            return;
        }
        if (!GameRecord.User.IsOpenBeginnerGift)
        {
            this.AddShowQueue(ACTIVITY_TYPE.BEGINNERGIFT);
            GameRecord.User.IsFirstOpenBeginnerGift = false;
            GameRecord.User.IsOpenBeginnerGift = true;
            this.BeginnerGiftButton.SetActive(true);
            GameRecord.User.BeginnerGiftOpenTime = DateTime.Now.ToString();
            // The first countdown ends at 09:00 tomorrow, whatever the hour of opening.
            GameRecord.User.BeginnerGiftCountDownTime = new DateTime(DateTime.Now.AddDays(1.0).Year, DateTime.Now.AddDays(1.0).Month, DateTime.Now.AddDays(1.0).Day, 9, 0, 0).ToString();
            GameRecord.User.GiftIsOpenTime = GameRecord.User.BeginnerGiftCountDownTime;
            GameRecord.Singleton.SaveUser(true);
        }
        if (GameRecord.User.IsOpenBeginnerGift)
        {
            this.BeginnerGiftButton.SetActive(true);
            GameRecord.Singleton.SaveUser(true);
        }
        // A second popup is queued once it is 09:00 or later, and only while
        // IsFirstOpenBeginnerGift is still set.
        if (GameRecord.User.IsFirstOpenBeginnerGift && DateTime.Now.Hour >= 9)
        {
            this.AddShowQueue(ACTIVITY_TYPE.BEGINNERGIFT);
            GameRecord.User.IsFirstOpenBeginnerGift = false;
        }
    }

    /// <summary>
    /// Queues the stamina gift box. On the first three logins, below level 80, at zero stamina, it
    /// is queued once per day through IsDailyPopPhysicsGift. Otherwise it is queued when the last
    /// login was more than two days ago, and that time is then reset to now.
    /// </summary>
    private void CheckPhysicsBoxGift()
    {
        bool flag = false;
        if (GameRecord.User.UserLoginCount <= 3 && GameRecord.User.level < 80 && Stamina.instance.stamina <= 0 && GameRecord.User.IsDailyPopPhysicsGift)
        {
            this.AddShowQueue(ACTIVITY_TYPE.PhysicsGiftBox);
            GameRecord.User.IsDailyPopPhysicsGift = false;
            flag = true;
        }
        if(!flag && !string.IsNullOrEmpty(GameRecord.User.LastLoginTime))
        {
            DateTime lastLoginTime = DateTime.Parse(GameRecord.User.LastLoginTime);
            if((DateTime.Now - lastLoginTime).TotalDays > 2)
            {
                AddShowQueue(ACTIVITY_TYPE.PhysicsGiftBox);
                GameRecord.User.LastLoginTime = DateTime.Now.ToString();
            }

        }

        GameRecord.Singleton.SaveUser(true);
    }

    /// <summary>
    /// Closes a food festival that has ended and opens a new one when the player is inside a fresh
    /// weekend or midweek window. NewFoodActive starts at 0, becomes 1 or 2 for the window found
    /// and 3 once the festival opens.
    /// </summary>
    private void OpenFoodFestival()
    {
        PlayerData.instance.NewFoodActive = 0;
        if (!string.IsNullOrEmpty(GameRecord.User.foodTime) && PlayerData.instance.IsFoodActiveOpen)
        {
            // More than 48 hours left cannot come from a two-day run, so the festival is closed
            // with now as its last time. Time left below zero closes it with its own end time.
            TimeSpan timeSpan = DateTime.Parse(GameRecord.User.foodTime) - DateTime.Now;
            if (timeSpan.TotalHours > 48.0)
            {
                PlayerData.instance.FoodActivityTime = DateTime.Now.ToString();
                PlayerData.instance.IsFoodActiveOpen = false;
                GameRecord.User.ThroughCount = 0;
                GameRecord.User.FoodOverLevel = GameRecord.User.level;
                GameRecord.Singleton.SaveUser(true);
                if (UIGourmetfestival.instance != null)
                {
                    UIGourmetfestival.instance.transform.GetComponent<Animator>().SetInteger("state", 1);
                }
            }
            if (timeSpan.TotalSeconds < 0.0)
            {
                PlayerData.instance.FoodActivityTime = GameRecord.User.foodTime;
                PlayerData.instance.IsFoodActiveOpen = false;
                GameRecord.User.ThroughCount = 0;
                GameRecord.User.FoodOverLevel = GameRecord.User.level;
                GameRecord.Singleton.SaveUser(true);
                if (UIGourmetfestival.instance != null)
                {
                    UIGourmetfestival.instance.transform.GetComponent<Animator>().SetInteger("state", 1);
                }
            }
        }
        DateTime dateTime = default(DateTime);
        DateTime dateTime2 = default(DateTime);
        DateTime dateTime3 = default(DateTime);
        DateTime dateTime4 = default(DateTime);
        if (!PlayerData.instance.IsFoodActiveOpen)
        {
            DateTime t = DateTime.Parse(GameRecord.User.FoodActivityTime);
            // Sunday is counted as 7, so adding 6 − day reaches the Saturday of the current
            // Monday-to-Sunday week; on Sunday that is −1 day. The window is Saturday 09:00 to
            // Monday 09:00.
            int num = (DateTime.Now.DayOfWeek != DayOfWeek.Sunday) ? ((int)DateTime.Now.DayOfWeek) : 7;
            DateTime dateTime5 = DateTime.Now.AddDays((double)(6 - num));
            dateTime = new DateTime(dateTime5.Year, dateTime5.Month, dateTime5.Day, 9, 0, 0);
            dateTime2 = dateTime.AddDays(2.0);
            // The last activity time must lie outside the window, so a festival that already ran
            // in this window does not open again.
            if (DateTime.Now > dateTime && DateTime.Now < dateTime2 && (t <= dateTime || t >= dateTime2))
            {
                PlayerData.instance.NewFoodActive = 1;
            }
            // Same method with 3 − day gives Wednesday 09:00 to Friday 09:00; on a Wednesday the
            // offset is 0.
            int num2 = (DateTime.Now.DayOfWeek != DayOfWeek.Sunday) ? ((int)DateTime.Now.DayOfWeek) : 7;
            DateTime dateTime6 = DateTime.Now.AddDays((double)(3 - num2));
            dateTime3 = new DateTime(dateTime6.Year, dateTime6.Month, dateTime6.Day, 9, 0, 0);
            dateTime4 = dateTime3.AddDays(2.0);
            if (DateTime.Now > dateTime3 && DateTime.Now < dateTime4 && (t <= dateTime3 || t >= dateTime4))
            {
                PlayerData.instance.NewFoodActive = 2;
            }
        }
        // A first-time player opens a two-day festival at once, without waiting for a window.
        if (!PlayerData.instance.IsFoodActiveOpen && (PlayerData.instance.NewFoodActive == 1 || PlayerData.instance.NewFoodActive == 2 || PlayerData.instance.IsFirstFood))
        {
            if (PlayerData.instance.NewFoodActive == 1)
            {
                GameRecord.User.foodTime = dateTime2.ToString();
            }
            else if (PlayerData.instance.NewFoodActive == 2)
            {
                GameRecord.User.foodTime = dateTime4.ToString();
            }
            else
            {
                GameRecord.User.foodTime = DateTime.Now.AddDays(2.0).ToString();
            }
            PlayerData.instance.IsFirstFood = false;
            PlayerData.instance.NewFoodActive = 3;
            AddShowQueue(ACTIVITY_TYPE.GOURMET);
            GameRecord.User.ThroughCount = 0;
            PlayerData.instance.FoodProgress = 0f;
            PlayerData.instance.FoodLastProgress = 0f;
            PlayerData.instance.IsFoodActiveOpen = true;
            PlayerData.instance.ActivityRed = true;
            PlayerData.instance.FoodActivityTime = DateTime.Now.ToString();
            GameRecord.User.FoodOverLevel = GameRecord.User.level;
            GameRecord.Singleton.SaveUser(true);
        }
        this.GourmetOpen.SetActive(PlayerData.instance.IsFoodActiveOpen);
    }

    /// <summary>
    /// Same window rules as the food festival, applied to the gourmet machine. It stays locked only
    /// while the level is at or below GourmetMachineOpenLevel and there are at most three active
    /// days; either limit passed unlocks it.
    /// </summary>
    private void CheckGourmetMachine()
    {
        if (GameRecord.User.level <= Constants.GourmetMachineOpenLevel && PlayerData.instance.ActivePlayerDay <= 3)
        {
            return;
        }
        if (GameRecord.User.IsOpenMachine)
        {
            // An open machine whose cooling time has passed is closed before the checks that
            // follow.
            if (GetTimeSub(DateTime.Now, DateTime.Parse(GameRecord.User.MachineCoolingTime)).TotalSeconds <= 0.0)
            {
                GameRecord.User.IsOpenMachine = false;
                this.openMachine.SetActive(false);
                GameRecord.Singleton.SaveUser(true);
            }
        }
        TableGourmetMachine tableGourmetMachine2 = TableDB.Singleton.GourmetMachineTable[1];
        if (GameRecord.User.IsFirstOpenMachine)
        {
            GameRecord.User.IsFirstOpenMachine = false;
            AddShowQueue(ACTIVITY_TYPE.GOURMETMACHINE);
            GameRecord.User.IsOpenMachine = true;
            // The first opening lasts m_CoolingTime hours from GourmetMachineTable row 1.
            GameRecord.User.MachineCoolingTime = DateTime.Now.AddHours((double)tableGourmetMachine2.m_CoolingTime).ToString();
            GameRecord.User.MachineOpenTime = DateTime.Now.ToString();
            PlayerData.instance.ContinuousPassLevels = 0;
            GameRecord.Singleton.SaveUser(true);
        }
        int num = 0;
        DateTime dateTime = default(DateTime);
        DateTime dateTime2 = default(DateTime);
        DateTime dateTime3 = default(DateTime);
        DateTime dateTime4 = default(DateTime);
        if (!GameRecord.User.IsOpenMachine)
        {
            DateTime t = DateTime.Parse(GameRecord.User.MachineCoolingTime);
            int num2 = (DateTime.Now.DayOfWeek != DayOfWeek.Sunday) ? ((int)DateTime.Now.DayOfWeek) : 7;
            DateTime dateTime5 = DateTime.Now.AddDays((double)(6 - num2));
            dateTime = new DateTime(dateTime5.Year, dateTime5.Month, dateTime5.Day, 9, 0, 0);
            dateTime2 = dateTime.AddDays(2.0);
            if (DateTime.Now > dateTime && DateTime.Now < dateTime2 && (t <= dateTime || t >= dateTime2))
            {
                num = 1;
            }
            int num3 = (DateTime.Now.DayOfWeek != DayOfWeek.Sunday) ? ((int)DateTime.Now.DayOfWeek) : 7;
            DateTime dateTime6 = DateTime.Now.AddDays((double)(3 - num3));
            dateTime3 = new DateTime(dateTime6.Year, dateTime6.Month, dateTime6.Day, 9, 0, 0);
            dateTime4 = dateTime3.AddDays(2.0);
            if (DateTime.Now > dateTime3 && DateTime.Now < dateTime4 && (t <= dateTime3 || t >= dateTime4))
            {
                num = 2;
            }
        }
        if (num == 1 || num == 2)
        {
            AddShowQueue(ACTIVITY_TYPE.GOURMETMACHINE);
            GameRecord.User.IsOpenMachine = true;
            if (num == 1)
            {
                GameRecord.User.MachineCoolingTime = dateTime2.ToString();
            }
            else if (num == 2)
            {
                GameRecord.User.MachineCoolingTime = dateTime4.ToString();
            }
            GameRecord.User.MachineOpenTime = DateTime.Now.ToString();
            PlayerData.instance.ContinuousPassLevels = 0;
            GameRecord.Singleton.SaveUser(true);
        }
        if (GameRecord.User.IsOpenMachine)
        {
            this.openMachine.SetActive(true);
            // After a won level with at least one consecutive pass, waitForMac closes the panel so
            // OnHide opens the machine window; ShowWindow holds back queued popups in this same
            // case.
            if (GoodsManager.Singleton.isVectory && PlayerData.instance.ContinuousPassLevels > 0)
            {
                base.StartCoroutine(this.waitForMac());
            }
        }
    }

    /// <summary>
    /// Counts down to the beginner gift's end and closes the gift once time runs out. Setting
    /// IsFirstOpenBeginnerGift lets CheckBeginnerGift queue a new popup.
    /// </summary>
    private void CheckBeginnerGiftTime()
    {
        if (GameRecord.User.IsOpenBeginnerGift)
        {
            TimeSpan timeSpan = GetTimeSub(DateTime.Now, DateTime.Parse(GameRecord.User.BeginnerGiftCountDownTime));
            if (timeSpan.TotalSeconds >= 0.0)
            {
                // Hours come from TotalHours, so a span of 1 day 6 h 5 min 9 s shows as 30:05:09.
                this.BeginnerGiftText.text = ((int)timeSpan.TotalHours).ToString().PadLeft(2, '0') + ":" + timeSpan.Minutes.ToString().PadLeft(2, '0') + ":" + timeSpan.Seconds.ToString().PadLeft(2, '0');
            }
            else
            {
                GameRecord.User.IsOpenBeginnerGift = false;
                GameRecord.User.IsFirstOpenBeginnerGift = true;
                this.BeginnerGiftButton.SetActive(false);
                GameRecord.Singleton.SaveUser(true);
            }
        }
    }

    /// <summary>
    /// Counts down to Monday 09:00. The second holiday popup is queued once, when less than a day
    /// remains.
    /// </summary>
    private void CheckHolidayTime()
    {
        if (GameRecord.User.IsHolidayGiftOpen)
        {
            TimeSpan timeSpan = GetTimeSub(DateTime.Now, DateTime.Parse(GameRecord.User.HolidayGiftTime));
            // More than 48 hours left is longer than the window allows, so the gift is closed. The
            // lines that follow still run on the same span.
            if (timeSpan.TotalHours > 48.0)
            {
                GameRecord.User.IsHolidayGiftOpen = false;
                this.holidayGiftButton.SetActive(false);
                GameRecord.Singleton.SaveUser(true);
            }
            if (timeSpan.TotalSeconds >= 0.0)
            {
                if (timeSpan.TotalHours >= 24.0)
                {
                    this.holidayText.text = "2 Days";
                }
                else
                {
                    if (GameRecord.User.IsShowSecondHoliday)
                    {
                        GameRecord.User.IsShowSecondHoliday = false;
                        AddShowQueue(ACTIVITY_TYPE.HOLIDAY);
                    }
                    this.holidayText.text = ((int)timeSpan.TotalHours).ToString().PadLeft(2, '0') + ":" + timeSpan.Minutes.ToString().PadLeft(2, '0') + ":" + timeSpan.Seconds.ToString().PadLeft(2, '0');
                }
            }
            else
            {
                GameRecord.User.IsShowSecondHoliday = false;
                GameRecord.User.IsHolidayGiftOpen = false;
                this.holidayGiftButton.SetActive(false);
                GameRecord.Singleton.SaveUser(true);
                // Once expired, the gift check runs again at once, so a new window can start in
                // the same call.
                this.CheckHolidayGift();
            }
        }
    }

    /// <summary>
    /// Counts down to PiggyEndTime. With a day or more left it shows "2 Days" instead of the clock.
    /// </summary>
    private void CheckPiggyGiftTime()
    {
        if (GameRecord.User.OpenPiggyGift)
        {
            if (string.IsNullOrEmpty(GameRecord.User.PiggyEndTime))
            {
                return;
            }

            TimeSpan timeSpan = GetTimeSub(DateTime.Now, DateTime.Parse(GameRecord.User.PiggyEndTime));
            if (timeSpan.TotalSeconds > 0.0)
            {
                if (timeSpan.TotalDays >= 1.0)
                {
                    this.piggyGiftText.text = "2 Days";
                }
                else
                {
                    this.piggyGiftText.text = ((int)timeSpan.TotalHours).ToString().PadLeft(2, '0') + ":" + timeSpan.Minutes.ToString().PadLeft(2, '0') + ":" + timeSpan.Seconds.ToString().PadLeft(2, '0');
                }
            }
            else
            {
                // When time runs out, the price level drops by one but not below 3021: 3023
                // becomes 3022, and 3021 stays 3021.
                GameRecord.User.PiggyCurrentPriceLevel = Mathf.Max(3021, GameRecord.User.PiggyCurrentPriceLevel - 1);
                MainPanelControl.instance.ClosePiggyGift();
            }
        }
    }

    /// <summary>
    /// Counts down to MachineCoolingTime. An end time more than 48 hours away, or one already
    /// passed, closes the machine, and MachineCoolingTime is set to now.
    /// </summary>
    private void CheckMachineTime()
    {
        if (GameRecord.User.IsOpenMachine)
        {
            TimeSpan timeSpan = DateTime.Parse(GameRecord.User.MachineCoolingTime) - DateTime.Now;
            if (timeSpan.TotalHours > 48.0)
            {
                GameRecord.User.IsOpenMachine = false;
                this.openMachine.SetActive(false);
                GameRecord.User.MachineCoolingTime = DateTime.Now.ToString();
                GameRecord.Singleton.SaveUser(true);
            }
            if (timeSpan.TotalSeconds >= 0.0)
            {
                this.machineTime.text = ((int)timeSpan.TotalHours).ToString().PadLeft(2, '0') + ":" + timeSpan.Minutes.ToString().PadLeft(2, '0') + ":" + timeSpan.Seconds.ToString().PadLeft(2, '0');
            }
            else
            {
                GameRecord.User.IsOpenMachine = false;
                this.openMachine.SetActive(false);
                GameRecord.User.MachineCoolingTime = DateTime.Now.ToString();
                GameRecord.Singleton.SaveUser(true);
            }
        }
    }

    /// <summary>
    /// IsWatchVideo is false while WatchVideoTime is still ahead and true once it has been reached.
    /// </summary>
    private void WatchVideoTime()
    {
        if ((DateTime.Parse(PlayerData.instance.WatchVideoTime) - DateTime.Now).TotalSeconds >= 0.0)
        {
            PlayerData.instance.IsWatchVideo = false;
        }
        else
        {
            PlayerData.instance.IsWatchVideo = true;
        }
    }

    private void CheckSpecialTime()
    {
        if (GameRecord.User.IsOpenSpecialPack)
        {
            TimeSpan timeSpan = GetTimeSub(DateTime.Now, DateTime.Parse(GameRecord.User.SpecialParkTime));
            if (timeSpan.TotalSeconds >= 0.0)
            {
                // Only the Minutes and Seconds parts are shown, so any whole hours in the span do
                // not appear. The special pack itself lasts 30 minutes.
                this.specialTime.text = timeSpan.Minutes.ToString().PadLeft(2, '0') + " : " + timeSpan.Seconds.ToString().PadLeft(2, '0');
            }
            else
            {
                GameRecord.User.IsOpenSpecialPack = false;
                this.SpecialPackButton.SetActive(false);
                GameRecord.Singleton.SaveUser(true);
            }
        }
    }

    private void CheckGoldPackTime()
    {
        if (GameRecord.User.IsOpenGoldPack)
        {
            TimeSpan timeSpan = GetTimeSub(DateTime.Now, DateTime.Parse(GameRecord.User.GoldGiftTime));
            if (timeSpan.TotalSeconds >= 0.0)
            {
                this.GoldGiftTime.text = timeSpan.Minutes.ToString().PadLeft(2, '0') + " : " + timeSpan.Seconds.ToString().PadLeft(2, '0');
            }
            else
            {
                GameRecord.User.IsOpenGoldPack = false;
                this.GoldPackButton.SetActive(false);
                GameRecord.Singleton.SaveUser(true);
            }
        }
    }

    /// <summary>
    /// Splits ProfitManager.ProfitsTime seconds into hours, minutes and seconds, but shows only
    /// minutes and seconds: 3725 s gives 1 h, 2 min, 5 s and the text "02:05".
    /// </summary>
    private void ProfitsTimeSpeed()
    {
        if (GameRecord.User.IsProfitsTime)
        {
            this.hour = (int)ProfitManager.instance.ProfitsTime / 3600;
            this.minute = ((int)ProfitManager.instance.ProfitsTime - this.hour * 3600) / 60;
            this.second = (int)ProfitManager.instance.ProfitsTime - this.hour * 3600 - this.minute * 60;
            this.profitsTime.text = string.Format("{0:D2}:{1:D2}", this.minute, this.second);
        }
    }

    /// <summary>
    /// Pops one entry per call. Because AddShowQueue sorts, the lowest ACTIVITY_TYPE value comes
    /// first, not the oldest. The entry is removed and saved before its window decides whether to
    /// show.
    /// </summary>
    private void CheckShowQueue()
    {
        string showActivity = PlayerData.instance.ShowActivity;
        ShowQueue showQueue;
        if (showActivity.Equals(string.Empty))
        {
            showQueue = new ShowQueue();
        }
        else
        {
            showQueue = JsonUtility.FromJson<ShowQueue>(showActivity);
        }
        if (showQueue.showList.Count > 0)
        {
            this.ShowActivityWindow((ACTIVITY_TYPE)showQueue.showList[0]);
            showQueue.showList.RemoveAt(0);
            PlayerData.instance.ShowActivity = JsonUtility.ToJson(showQueue);
        }
    }

    public void ShowWindow()
    {
        // Queued popups are held back while a film plays, while the machine window is about to
        // open after a win, and on levels 10, 16 and 18 while their item guides are pending.
        if (!GoodsManager.Singleton.isPlayFilm && (!GameRecord.User.IsOpenMachine || !GoodsManager.Singleton.isVectory) && (GameRecord.User.level != 10 || !GameRecord.User.HasZDItemsGuide) && (GameRecord.User.level != 16 || !GameRecord.User.HasChItemsGuide) && (GameRecord.User.level != 18 || !GameRecord.User.HasZYItemsGuide))
        {
            if (isWindowGuide)
            {
                return;
            }
            base.StartCoroutine(waitShow());
        }
    }

    /// <summary>
    /// The half-second delay lets the panel's show happen before the first popup opens.
    /// </summary>
    private IEnumerator waitShow()
    {
        yield return new WaitForSeconds(0.5f);
        this.CheckShowQueue();
    }


    private void ShowActivityWindow(ACTIVITY_TYPE type)
    {
        switch (type)
        {
            case ACTIVITY_TYPE.GIFTBOX:
                UIManager.Singleton.ShowWindow("GiftBox", new object[0], UILayer.Popup, null, false);
                break;
            case ACTIVITY_TYPE.LUCKLY:
                UIManager.Singleton.ShowWindow("LuckyGuy", new object[0], UILayer.Popup, null, false);
                break;
            case ACTIVITY_TYPE.DAILY:
                UIManager.Singleton.ShowWindow("DailyLogin", new object[0], UILayer.Popup, null, false);
                break;
            // Timed activities are skipped once their end time has passed; CheckShowQueue has
            // already removed the entry, so the skipped popup is dropped.
            case ACTIVITY_TYPE.GOURMET:
                if (DateTime.Parse(GameRecord.User.foodTime) < DateTime.Now)
                {
                    return;
                }
                UIManager.Singleton.ShowWindow("ActiveHint", new object[]
                {
                    type
                }, UILayer.Popup, null, false);
                break;
            case ACTIVITY_TYPE.JUICE:
                if (DateTime.Parse(GameRecord.User.LastJuiceTime) < DateTime.Now)
                {
                    return;
                }
                UIManager.Singleton.ShowWindow("ActiveHint", new object[]
                {
                    type
                }, UILayer.Popup, null, false);
                break;
            case ACTIVITY_TYPE.GOURMETMACHINE:
                if (DateTime.Parse(GameRecord.User.MachineCoolingTime) < DateTime.Now)
                {
                    return;
                }
                UIManager.Singleton.ShowWindow("ActiveHint", new object[]
                {
                    type
                }, UILayer.Popup, null, false);
                break;
            case ACTIVITY_TYPE.DRAMA:
                this.HideAinmation();
                UIManager.Singleton.ShowWindow("Drama", new object[0], UILayer.Popup, null, false);
                break;
            // With rating turned off the entry is simply used up. uiType 1 shows the plain rate
            // window; any other value shows the rewarded one.
            case ACTIVITY_TYPE.RATEUS:
                if (RateManager.instance.enableRate)
                {
                    if (RateManager.instance.uiType == 1)
                    {
                        UIManager.Singleton.ShowWindow("RateUs", new object[0], UILayer.Popup, null, false);
                    }
                    else
                    {
                        UIManager.Singleton.ShowWindow("RatePrize", new object[]
                        {
                            true
                        }, UILayer.Popup, null, false);
                    }
                }
                break;
            case ACTIVITY_TYPE.PROFITS:
                UIManager.Singleton.ShowWindow("Profits", new object[]{true}, UILayer.Popup, null, false);
                break;
            case ACTIVITY_TYPE.SPECIAL:
                UIManager.Singleton.ShowWindow("SpecialOffer", new object[0], UILayer.Popup, null, false);
                break;
            case ACTIVITY_TYPE.GOLDPACK:
                UIManager.Singleton.ShowWindow("GoldPack", new object[0], UILayer.Popup, null, true);
                break;
            case ACTIVITY_TYPE.HOLIDAY:
                UIManager.Singleton.ShowWindow("HolidayGift", new object[0], UILayer.Popup, null, false);
                break;
            case ACTIVITY_TYPE.PIGGY:
                UIManager.Singleton.ShowWindow("PiggyGift", new object[0], UILayer.Popup, null, false);
                break;
            case ACTIVITY_TYPE.RANDOMGIFT:
                UIManager.Singleton.ShowWindow("RandomGift", new object[0], UILayer.Popup, null, false);
                break;
            case ACTIVITY_TYPE.BEGINNERGIFT:
                UIManager.Singleton.ShowWindow("BeginnerGift", new object[0], UILayer.Popup, null, false);
                break;
            case ACTIVITY_TYPE.REMOVEADS:
                UIManager.Singleton.ShowWindow("RemoveAdsGift", new object[] { true }, UILayer.Popup, null, false);
                break;
            case ACTIVITY_TYPE.PhysicsGiftBox:
                UIManager.Singleton.ShowWindow("PhysicsBox", new object[0], UILayer.Popup, null, false);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Adds a popup type once and keeps the list sorted. With [5], adding 2 gives [2, 5]; adding 5
    /// again leaves it unchanged. An empty stored string starts a new queue.
    /// </summary>
    public void AddShowQueue(ACTIVITY_TYPE type)
    {
        UnityEngine.Debug.Log(type);
        string showActivity = PlayerData.instance.ShowActivity;
        ShowQueue showQueue;
        if (showActivity.Equals(string.Empty))
        {
            showQueue = new ShowQueue();
        }
        else
        {
            showQueue = JsonUtility.FromJson<ShowQueue>(showActivity);
        }
        if (!showQueue.showList.Contains((int)type))
        {
            showQueue.showList.Add((int)type);
        }
        showQueue.showList.Sort();
        PlayerData.instance.ShowActivity = JsonUtility.ToJson(showQueue);
    }

    /// <summary>
    /// Returns the Monday-based week of the month. num2 is the number of days in the first, partial
    /// week. With the 1st on a Wednesday, num2 is 5: day 3 gives 1, day 12 gives 2, day 13 gives 3.
    /// </summary>
    private int getWeekNumInMonth(DateTime daytime)
    {
        int day = daytime.Day;
        DateTime dateTime = daytime.AddDays((double)(1 - daytime.Day));
        int num = (dateTime.DayOfWeek != DayOfWeek.Sunday) ? ((int)dateTime.DayOfWeek) : 7;
        int num2 = 7 - (num - 1);
        int num3 = day - num2;
        num3 = ((num3 > 0) ? num3 : 1);
        int result = ((num3 % 7 != 0) ? (num3 / 7) : (num3 / 7 - 1)) + 1 + ((day > num2) ? 1 : 0);
        return result;
    }

    private bool IsSameWeek(DateTime baseTime, DateTime targetTime)
    {
        // The two dates must also share year and month, so a week that spans two months counts as
        // two different weeks.
        return baseTime.Year == targetTime.Year && baseTime.Month == targetTime.Month && this.getWeekNumInMonth(baseTime) == this.getWeekNumInMonth(targetTime);
    }

    /// <summary>
    /// Returns Saturday 09:00 and Monday 09:00 of the current Monday-to-Sunday week, with Sunday
    /// counted as day 7.
    /// </summary>
    public DateTime[] GetSaturday()
    {
        DateTime[] array = new DateTime[2];
        int num = (DateTime.Now.DayOfWeek != DayOfWeek.Sunday) ? ((int)DateTime.Now.DayOfWeek) : 7;
        DateTime dateTime = DateTime.Now.AddDays((double)(6 - num));
        array[0] = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, 9, 0, 0);
        array[1] = array[0].AddDays(2.0);
        return array;
    }

    /// <summary>
    /// Type 0 is Monday up to 09:00. Type 1 is Wednesday from 09:00 through Friday 09:00. Type 2 is
    /// Saturday from 09:00 and all of Sunday. Any other type gives false.
    /// </summary>
    private bool WhetherInTheFestivalRange(DateTime dateTime, int judgeType)
    {
        switch (judgeType)
        {
            case 0:
                if (dateTime.DayOfWeek.ToString() == "Monday" && (dateTime.Hour <= 8 || (dateTime.Hour == 9 && dateTime.Minute == 0)))
                {
                    return true;
                }
                return false;
            case 1:
                if ((dateTime.DayOfWeek.ToString() == "Wednesday" && (dateTime.Hour >= 9)) || dateTime.DayOfWeek.ToString() == "Thursday" || (dateTime.DayOfWeek.ToString() == "Friday" && (dateTime.Hour <= 8 || (dateTime.Hour == 9 && dateTime.Minute == 0))))
                {
                    return true;
                }
                return false;
            case 2:
                if ((dateTime.DayOfWeek.ToString() == "Saturday" && (dateTime.Hour >= 9)) || (dateTime.DayOfWeek.ToString() == "Sunday" && ((dateTime.Hour <= 23) && (dateTime.Minute <= 59))))
                {
                    return true;
                }
                return false;
        }
        return false;
    }

    private void Awake()
    {
        instance = this;
        startbtn = StartGame.GetComponent<Animator>();
        Dramabtn = DramaShow.GetComponent<Animator>();
    }

    /// <summary>
    /// Runs once per day, when the SystemTime day differs from the stored one or on the first run.
    /// It arms the daily slots (lucky guy, gift boxes, video limit, profits, daily login) and
    /// resets the daily ad counters. OnInited calls it before OnShow's checks read these flags.
    /// </summary>
    private void NewDay()
    {
        if (SystemTime.instance.Day != PlayerData.instance.lastDay || PlayerData.instance.IsFirstTime)
        {
            PlayerData.instance.IsFirstTime = false;
            PlayerData.instance.lastDay = SystemTime.instance.Day;
            GameRecord.User.UserLoginCount++;
            GameRecord.User.IsDailyPopPhysicsGift = true;
            GameRecord.User.IsFirstDayLoginIn = true;
            GameRecord.User.hasShowBuyFiveStepOff = false;
            PlayerData.instance.IntFirstGiftBox = 1;
            PlayerData.instance.IntSecondGiftBox = 1;
            PlayerData.instance.IntThirdGiftBox = 1;
            GameRecord.User.IntFirstLuck = 1;
            GameRecord.User.IntSecondLuck = 1;
            GameRecord.User.IsOpenStartProp = false;
            PlayerData.instance.IntWatchVideo = 1;
            GameRecord.User.DailyUpdate = 1;
            GameRecord.User.IntUpdateProfits = 1;
            // Days with the shop open are counted only while IsOpenShop is set.
            if (GameRecord.User.IsOpenShop)
            {
                GameRecord.User.IntOpenShopTime++;
            }
            GameRecord.User.ShowlevelAdCount = 0;
            GameRecord.User.ShowRandomAdCount = 0;
            GameRecord.User.ShowAddStepAdCount = 0;
            GameRecord.User.ShowFreeStaminAdCount = 0;
            GameRecord.User.ShowDoubleBonousCount = 0;
            GameRecord.User.IsShowDoubleBonous = true;
            GameRecord.User.IsShowFreeStaminAd = true;
            PlayerData.instance.NewDailyLogin = 1;
            GameRecord.Singleton.SaveUser(true);
        }
    }

    /// <summary>
    /// OnCreated runs once per panel. It loads config row 1 (or logs an error and keeps an empty
    /// row), binds the timer and subscribes to the four counter events. It also decides the
    /// random-ad path for this panel's life.
    /// </summary>
    protected override void OnCreated()
    {
        base.OnCreated();
        this.gameConfigTable = new TableGameConfig();
        if (!TableDB.Singleton.GameCofnigTable.ContainsRow(1))
        {
            ToolsFunctions.LogError(StringUtils.LinkText(new object[]
            {
                "Init Scene Error! GameCofnigTable id error! GameCofnigTable id is[",
                1,
                "]"
            }));
        }
        else
        {
            this.gameConfigTable = TableDB.Singleton.GameCofnigTable[1];
        }
        _timer = TimerManagerEx.GetTimer(this.gameObject);
        this.storyPointManager = new StoryPointManager();
        this.isShowWindow = true;
        _goldChangeEvent = Messenger.Default.Subscribe<UserSetting>("ChangeGold", OnGoldChanged);
        _levelChangeEvent = Messenger.Default.Subscribe<UserSetting>("ChangeLevel", OnLevelChanged);
        _apChangeEvent = Messenger.Default.Subscribe<UserSetting>("ChangeAP", OnApChanged);
        _staminaChangeEvent = Messenger.Default.Subscribe<UserSetting>("ChangeStamina", OnStaminaChanged);
        this.lowPlayer = new int[]
        {
            6,
            1,
            1,
            1
        };
        this.middlePlayer = new int[]
        {
            6,
            5,
            4,
            3
        };
        this.highPlayer = new int[]
        {
            8,
            7,
            6,
            5
        };
        this._isShowRandomAd = false;
        // The random ad is considered only past ad row 10's level, below three random ads today,
        // with ad 10 still allowed and after a victory. A roll below 0.5 then chooses it and
        // preloads ad 10.
        if (GameRecord.User.level > TableDB.Singleton.AdTable[10].adLevel && GameRecord.User.ShowRandomAdCount < 3 && AdManager.instance.IsEnoughCount(10) && GoodsManager.Singleton._isVictoryShowRandomAd)
        {
            float num = UnityEngine.Random.value;
            if (num < 0.5f)
            {
                this._isShowRandomAd = true;
                AdManager.instance.LoadAd(10);
            }
        }
    }

    /// <summary>
    /// Gold strings of six or more characters, such as 123456, use font size 45 so they fit;
    /// shorter ones use 56.
    /// </summary>
    private void OnGoldChanged(UserSetting userSetting)
    {
        this.GoldCount.text = CurrencyManager.instance.Silver.ToString();
        if (CurrencyManager.instance.Silver.ToString().Length >= 6)
        {
            this.GoldCount.fontSize = 45;
        }
        else
        {
            this.GoldCount.fontSize = 56;
        }
    }

    private void OnLevelChanged(UserSetting userSetting)
    {
        this.CurrentLevelCout.text = GameRecord.User.level.ToString();
    }

    private void OnApChanged(UserSetting userSetting)
    {
        this.LinepowerCount.text = LinePower.instance.linePower.ToString();
    }

    /// <summary>
    /// Besides the count, the stamina status is refreshed so the countdown restarts after stamina
    /// changes.
    /// </summary>
    private void OnStaminaChanged(UserSetting userSetting)
    {
        this.PhysicaCount.text = Stamina.instance.stamina.ToString();
        this.CheckStamina();
    }

    /// <summary>
    /// Runs before OnShow; NewDay must come first so the daily flags are fresh when OnShow's checks
    /// read them.
    /// </summary>
    protected override void OnInited()
    {
        base.OnInited();
        this.NewDay();
        this.PhysicaCount.text = Stamina.instance.stamina.ToString();
        this.LinepowerCount.text = LinePower.instance.linePower.ToString();
        this.GoldCount.text = CurrencyManager.instance.Silver.ToString();
        if (CurrencyManager.instance.Silver.ToString().Length >= 6)
        {
            this.GoldCount.fontSize = 45;
        }
        else
        {
            this.GoldCount.fontSize = 56;
        }
        this.CurrentLevelCout.text = GameRecord.User.level.ToString();
        if (TableDB.Singleton.LevelGoldTable.ContainsRow(GameRecord.User.level))
        {
            var ta = TableDB.Singleton.LevelGoldTable[GameRecord.User.level];
            this.StartImage.sprite = this.startSpirte[ta.m_LevelHard];
        }
        this.CheckDramaRed();
    }

    protected override void ShowEffect()
    {
        if (whetherShowDramaRed)
        {
            DramaRed.SetActive(true);
        }
    }

    /// <summary>
    /// Runs every time the panel appears. The order matters: CheckAllGifts closes expired gifts
    /// first, because CheckHolidayGift skips while any other gift is still flagged open. The guide
    /// check also comes before the gift box and lucky guy checks.
    /// </summary>
    protected override void OnShow(params object[] param)
    {
        GSoundManager.instance.PlayMusic(SceneType.HALL, "bgm_main", true);
        if (whetherShowProfitsRed)
        {
            profitsRed.gameObject.SetActive(true);
        }
        this._chooseCount = 0;
        this.isWindowGuide = false;
        this.WuxianImage.gameObject.SetActive(false);
        this.PhysicaCount.gameObject.SetActive(true);
        PlayerWatcher.instance.UploadData(GameRecord.User);
        this.CheckWatchVideo();
        this.CheckStamina();
        MapCamera.current.operable = true;
        ItemManager.Singleton._itemId.Clear();
        // DailyUpdate is set to 1 by NewDay, so the friend request lists are cleared once per day.
        if (GameRecord.User.DailyUpdate == 1)
        {
            GameRecord.User.FBRequestId.Clear();
            GameRecord.User.FBSendId.Clear();
            GameRecord.User.FBGetId.Clear();
            GameRecord.User.DailyUpdate = 2;
            GameRecord.Singleton.SaveUser(true);
        }
        this.CheckAllGifts();
        // GiftType 0 runs all six gift checks. Values 1 to 5 run only the matching one; any other
        // value runs none.
        if (GameRecord.User.GiftType == 0)
        {
            this.CheckHolidayGift();
            this.CheckBeginnerGift();
            this.CheckSpecialPack();
            this.CheckGoldPack();
            this.CheckPiggyGift();
            this.CheckRemoveAdsGift();
        }
        else
        {
            switch (GameRecord.User.GiftType)
            {
                case 1:
                    CheckHolidayGift();
                    break;
                case 2:
                    this.CheckBeginnerGift();
                    break;
                case 3:
                    this.CheckSpecialPack();
                    break;
                case 4:
                    this.CheckGoldPack();
                    break;
                case 5:
                    this.CheckPiggyGift();
                    break;
            }

        }

        if (GameRecord.User.level > Constants.FoodOpenLevel || PlayerData.instance.ActivePlayerDay > 2)
        {
            this.OpenFoodFestival();
        }
        // Profits start after 11 finished story points. The first time, only the popup is queued;
        // later shows display the button, with the timer or the red dot depending on
        // IsProfitsTime.
        if (GameRecord.User.finishPoint.Count >= 11)
        {
            if (GameRecord.User.IntUpdateProfits == 1)
            {
                // IntUpdateProfits is armed by NewDay, so the profit amounts are rolled again once
                // per day.
                this.CheckPlot();
                GameRecord.User.IntUpdateProfits = 2;
                ProfitManager.instance.InitState();
            }
            if (GameRecord.User.IsFirstProfits)
            {
                GameRecord.User.IsFirstProfits = false;
                this.AddShowQueue(ACTIVITY_TYPE.PROFITS);
            }
            else
            {
                this.profitsButton.SetActive(true);
                if (GameRecord.User.IsProfitsTime)
                {
                    this.profitsRed.gameObject.SetActive(false);
                    this.whetherShowProfitsRed = false;
                    this.profitsTime.gameObject.SetActive(true);
                }
                else
                {
                    this.profitsRed.gameObject.SetActive(true);
                    this.whetherShowProfitsRed = true;
                    this.profitsTime.gameObject.SetActive(false);
                }
            }
            GameRecord.Singleton.SaveUser(true);
        }
        if (RateManager.instance.enableRate)
        {
            this.CheckRateUs();
        }
        this.CheckGuide();
        if (GameRecord.User.level > TableDB.Singleton.AdTable[5].adLevel)
        {
            this.CheckGiftBox();
        }
        if (GameRecord.User.level > TableDB.Singleton.AdTable[2].adLevel)
        {
            this.CheckLuckGuy();
        }
        this.CheckGourmetMachine();
        this.CheckJuiceActivity();
        this.CheckPhysicsBoxGift();
        this.DailyCheck();
        if (GameRecord.User.level > 15 && GameRecord.User.IsOpenFaceBook)
        {
            this.facebookButton.SetActive(true);
        }
        // The queue is popped here only on the first show without a random ad; on later shows
        // nothing in OnShow calls ShowWindow.
        if (this.isShowWindow && !this._isShowRandomAd)
        {
            this.ShowWindow();
            this.isShowWindow = false;
        }
    }

    /// <summary>
    /// Waits three seconds, then sets InsertAd when the next return to the main scene matches the
    /// interval from GetIntervalTimes. If the last interstitial was under two minutes ago, it stops
    /// without setting anything. With an interval of 3 and BackMainSceneCount 2, the flag is set.
    /// </summary>
    private IEnumerator CheckInterstitial()
    {
        yield return new WaitForSeconds(3f);
        float goldCount = GameRecord.User.GoldPayCount;
        DateTime nowTime = DateTime.Now;
        int intervalTimes = this.GetIntervalTimes();
        if (!string.IsNullOrEmpty(GameRecord.User.LastInsertTime))
        {
            double total = (nowTime - DateTime.Parse(GameRecord.User.LastInsertTime)).TotalMinutes;
            if (total < 2.0 && total > 0.0)
            {
                UnityEngine.Debug.Log("CD2min");
                yield break;
            }
        }
        if (GoodsManager.Singleton.BackMainSceneCount + 1 == intervalTimes)
        {
            GameRecord.User.InsertAd = true;
            GameRecord.Singleton.SaveUser(true);
        }
    }

    /// <summary>
    /// DiminiRank is clamped to 0..3 and used as the index. Paying 1.99 or less uses the low table,
    /// up to 9.99 the middle one, otherwise the high one; rank 5 with 4 paid gives middlePlayer[3]
    /// = 3.
    /// </summary>
    public int GetIntervalTimes()
    {
        int num = GameRecord.User.DiminiRank;
        num = Mathf.Clamp(num, 0, 3);
        float goldPayCount = GameRecord.User.GoldPayCount;
        if (goldPayCount <= 1.99f)
        {
            return this.lowPlayer[num];
        }
        if (goldPayCount < 9.99f && goldPayCount >= 1.99f)
        {
            return this.middlePlayer[num];
        }
        return this.highPlayer[num];
    }

    /// <summary>
    /// Groups the preloaded UI rows by scene type. Then, for scene 2, it closes every layer-4
    /// window whose first scene is 2. The loop stops completely at the first Profits or GetProfits
    /// row, so rows after it stay open.
    /// </summary>
    private void GuideCloseWindow()
    {
        Dictionary<int, List<TableRowUIConfig>> dictionary = new Dictionary<int, List<TableRowUIConfig>>();
        for (int i = 0; i < TableDB.Singleton.UIConfigTable.RowCount(); i++)
        {
            TableRowUIConfig rowByIndex = TableDB.Singleton.UIConfigTable.GetRowByIndex(i);
            if (rowByIndex.m_IsPreLoad == 1)
            {
                for (int j = 0; j < rowByIndex.m_SceneType.Length; j++)
                {
                    if (!dictionary.ContainsKey(rowByIndex.m_SceneType[j]))
                    {
                        dictionary[rowByIndex.m_SceneType[j]] = new List<TableRowUIConfig>();
                    }
                    dictionary[rowByIndex.m_SceneType[j]].Add(rowByIndex);
                }
            }
        }
        if (dictionary.ContainsKey(2))
        {
            List<TableRowUIConfig> list = dictionary[2];
            for (int k = 0; k < list.Count; k++)
            {
                TableRowUIConfig tableRowUIConfig = list[k];
                if (tableRowUIConfig.layer == 4 && tableRowUIConfig.m_SceneType[0] == 2 && tableRowUIConfig.m_IsPreLoad == 1)
                {
                    if (tableRowUIConfig.m_Name == "Profits" || tableRowUIConfig.m_Name == "GetProfits")
                    {
                        break;
                    }
                    BaseWindow window = UIManager.Singleton.GetWindow(tableRowUIConfig.m_Name);
                    window.Close();
                }
            }
        }
    }

    /// <summary>
    /// Completes a story point: it spends its line power, moves it from current to finished, and
    /// unlocks each follow-up point whose prerequisites are all finished. The story character
    /// loaded at the end always comes from row 1, whatever id was passed.
    /// </summary>
    private void PlayStoryOne(int id)
    {
        if (TableDB.Singleton.StoryPointTable.ContainsRow(id))
        {
            TableStoryPoint tableStoryPoint = TableDB.Singleton.StoryPointTable[id];
            LinePower.instance.UseLinePower(tableStoryPoint.m_UseLinePower);
            GameRecord.User.progressPlot = tableStoryPoint.m_ID;
            GameRecord.User.currentPoint.Remove(tableStoryPoint.m_ID);
            if (!GameRecord.User.finishPoint.Contains(tableStoryPoint.m_ID))
            {
                GameRecord.User.finishPoint.Add(tableStoryPoint.m_ID);
            }
            bool flag = true;
            int[] unlockId = tableStoryPoint.m_UnlockId;
            for (int i = 0; i < unlockId.Length; i++)
            {
                int[] premisId = TableDB.Singleton.StoryPointTable[unlockId[i]].m_PremisId;
                for (int j = 0; j < premisId.Length; j++)
                {
                    if (!GameRecord.User.finishPoint.Contains(premisId[j]))
                    {
                        flag = false;
                    }
                }
                if (flag && !GameRecord.User.currentPoint.Contains(unlockId[i]))
                {
                    GameRecord.User.currentPoint.Add(unlockId[i]);
                }
                // The flag is set back to true for each follow-up point, so one blocked point does
                // not block the next.
                flag = true;
            }
            MapObjectManager.instance.LoadStoryPersonWithStoryID(TableDB.Singleton.StoryPointTable[1].m_AniName, TableDB.Singleton.StoryPointTable[1].m_DialogId);
        }
    }

    /// <summary>
    /// Once the level is high enough and no juice event is open, a first-time player gets one at
    /// once. Otherwise, after at least two full days since the last one, a random roll decides, at
    /// most once per calendar day; if the roll already ran today, the event opens directly.
    /// </summary>
    private void CheckJuiceActivity()
    {
        if (GameRecord.User.level >= Constants.JuiceOpenLevel && !PlayerData.instance.IsJuiceActiveOpen)
        {
            if (PlayerData.instance.LastJuiceTime.Equals(string.Empty))
            {
                this.openJuiceActivity();
            }
            else
            {
                TimeSpan timeSpan = DateTime.Now - DateTime.Parse(PlayerData.instance.LastJuiceTime);
                if (timeSpan.Days > 1)
                {
                    if (DateTime.Parse(PlayerData.instance.JusicCheckTime).Day != DateTime.Now.Day)
                    {
                        PlayerData.instance.JusicCheckTime = DateTime.Now.ToString();
                        // The roll's index is capped at 3: five idle days use juice_open_rate[3],
                        // two days use [2].
                        if (timeSpan.Days >= 4)
                        {
                            this.randomOpenJuice(3);
                        }
                        else
                        {
                            this.randomOpenJuice(timeSpan.Days);
                        }
                    }
                    else
                    {
                        this.openJuiceActivity();
                    }
                }
            }
        }
    }

    /// <summary>
    /// A juice event lasts one hour; LastJuiceTime holds its end, and Update closes the event once
    /// that time has passed.
    /// </summary>
    private void openJuiceActivity()
    {
        string text = DateTime.Now.AddHours(1.0).ToString();
        PlayerData.instance.LastJuiceTime = text;
        PlayerData.instance.JusicCheckTime = text;
        PlayerData.instance.JuiceHasCollect = 0;
        PlayerData.instance.IsJuiceActiveOpen = true;
        PlayerData.instance.ActivityRed = true;
        this.AddShowQueue(ACTIVITY_TYPE.JUICE);
    }

    private void randomOpenJuice(int day)
    {
        float num = UnityEngine.Random.Range(0f, 1f);
        if (num < Constants.juice_open_rate[day])
        {
            this.openJuiceActivity();
        }
    }

    /// <summary>
    /// The drama dot lights when any current story point costs no more line power than the player
    /// has.
    /// </summary>
    private void CheckDramaRed()
    {
        if (PlayerData.instance.IsFinishDrama)
        {
            return;
        }
        for (int i = 0; i < GameRecord.User.currentPoint.Count; i++)
        {
            if (TableDB.Singleton.StoryPointTable[GameRecord.User.currentPoint[i]].m_UseLinePower <= LinePower.instance.linePower)
            {
                DramaRed.SetActive(true);
                whetherShowDramaRed = true;
            }
        }
    }

    /// <summary>
    /// Tracks the seven-day login run. Bad state resets it: OnDay above 7, or more days recorded
    /// than OnDay.
    /// </summary>
    private void DailyCheck()
    {
        if (GameRecord.User.OnDay > 7 || GameRecord.User.DailyLoginData.Count > GameRecord.User.OnDay)
        {
            GameRecord.User.DailyLoginData.Clear();
            GameRecord.User.OnDay = 1;
            GameRecord.Singleton.SaveUser(true);
        }
        // NewDay sets NewDailyLogin to 1. The first check of the day records today's day-of-month
        // and marks a reward as due.
        if (PlayerData.instance.NewDailyLogin == 1)
        {
            if (!GameRecord.User.DailyLoginData.Contains(DateTime.Now.Day))
            {
                GameRecord.User.DailyLoginData.Add(DateTime.Now.Day);
                GameRecord.Singleton.SaveUser(true);
                PlayerData.instance.NewDailyLogin = 2;
                PlayerData.instance.IsGetReward = true;
            }
        }
        if (PlayerData.instance.IsGetReward)
        {
            if (GameRecord.User.DailyLoginData.Count >= 2)
            {
                DateTime now = DateTime.Now;
                string str = string.Format("{0:D4}/{1:D2}/{2:D2}", now.Year, now.Month, now.Day);
                // The run continues only if today is the day after LastDayTime; if LastDayTime is
                // the 4th and today is the 6th, the run restarts with today as day 1.
                string b = string.Format("{0:D4}/{1:D2}/{2:D2}", DateTime.Parse(PlayerData.instance.LastDayTime).AddDays(1.0).Year, DateTime.Parse(PlayerData.instance.LastDayTime).AddDays(1.0).Month, DateTime.Parse(PlayerData.instance.LastDayTime).AddDays(1.0).Day);
                if (!str.Equals(b))
                {
                    GameRecord.User.DailyLoginData.Clear();
                    GameRecord.User.DailyLoginData.Add(DateTime.Now.Day);
                    GameRecord.User.OnDay = 1;
                    GameRecord.Singleton.SaveUser(true);
                }
            }
            // DAILY is queued when the recorded days equal OnDay. The loop repeats the same test,
            // but the queue keeps one copy.
            for (int i = 0; i < GameRecord.User.DailyLoginData.Count; i++)
            {
                if (GameRecord.User.DailyLoginData.Count == GameRecord.User.OnDay)
                {
                    AddShowQueue(ACTIVITY_TYPE.DAILY);
                }
            }
        }
    }

    /// <summary>
    /// Expires the five countdown gifts and refreshes their labels; OnShow calls it first and
    /// Update calls it every tenth frame.
    /// </summary>
    private void CheckAllGifts()
    {
        this.CheckSpecialTime();
        this.CheckGoldPackTime();
        this.CheckBeginnerGiftTime();
        this.CheckHolidayTime();
        this.CheckPiggyGiftTime();
    }

    /// <summary>
    /// While ad 10 is still allowed and the hold bar is not visible, the random gift is queued and
    /// the queue is popped.
    /// </summary>
    private void DelayCheckVideo()
    {
        if (AdManager.instance.IsEnoughCount(10))
        {
            UIHoldBar window = UIManager.instance.GetWindow<UIHoldBar>("HoldBar", true);
            if (window != null && window.visible)
            {
                return;
            }
            AddShowQueue(ACTIVITY_TYPE.RANDOMGIFT);
            this.ShowWindow();
        }
    }

    /// <summary>
    /// Every frame: close an expired juice event, poll the random ad once a second, refresh the
    /// timers every tenth frame, and track idle time for the button animations.
    /// </summary>
    private void Update()
    {
        if (PlayerData.instance.IsJuiceActiveOpen && DateTime.Compare(DateTime.Parse(PlayerData.instance.LastJuiceTime), DateTime.Now) < 0)
        {
            PlayerData.instance.IsJuiceActiveOpen = false;
        }
        if (_isShowRandomAd)
        {
            this._updateRandomAdTime += Time.deltaTime;
            if (_updateRandomAdTime >= 1f)
            {
                DelayCheckVideo();
                _updateRandomAdTime = 0f;
            }
        }
        if (Time.frameCount % 10 == 0)
        {
            if (Stamina.instance.staminaIsInfinite)
            {
                this.Timespeed();
            }
            this.CheckAllGifts();
            this.ProfitsTimeSpeed();
            this.CheckMachineTime();
        }
        if (Input.GetMouseButtonDown(0))
        {
            this.isOnTap = true;
            this.mainPanelCheckTime = 0f;
            this.Dramabtn.SetInteger("state", 0);
            this.Dramabtn.SetTrigger("Normal");
            this.startbtn.SetInteger("state", 0);
            this.startbtn.SetTrigger("Normal");
        }
        if (Input.GetMouseButtonUp(0))
        {
            this.isOnTap = false;
        }
        if (!this.isOnTap)
        {
            this.mainPanelCheckTime += Time.deltaTime;
            // After 60 seconds without a press, more than one line power animates the drama button
            // and zero line power animates the start button; exactly one does neither.
            if (this.mainPanelCheckTime > 60f)
            {
                this.mainPanelCheckTime = 0f;
                if (LinePower.instance.linePower > 1)
                {
                    this.Dramabtn.SetInteger("state", 1);
                }
                else if (LinePower.instance.linePower == 0)
                {
                    this.startbtn.SetInteger("state", 1);
                }
            }
        }
        this.ResetWatchAdTimes();
    }

    /// <summary>
    /// Resets the watch counters once in the noon hour and once in the midnight hour. IsJudgeTwelve
    /// and IsJudgeZero stop repeats within that hour.
    /// </summary>
    private void ResetWatchAdTimes()
    {
        DateTime now = DateTime.Now;
        if (now.Hour == 12)
        {
            if (GameRecord.User.IsJudgeTwelve)
            {
                return;
            }
            GameRecord.User.ShowTryDaoju = 0;
            GameRecord.User.ShowFreeStaminAdCount = 0;
            GameRecord.User.IsJudgeTwelve = true;
            GameRecord.Singleton.SaveUser(true);
        }
        if (now.Hour == 0)
        {
            if (GameRecord.User.IsJudgeZero)
            {
                return;
            }
            GameRecord.User.ShowTryDaoju = 0;
            GameRecord.User.IsJudgeZero = true;
            GameRecord.Singleton.SaveUser(true);
        }
    }

    /// <summary>
    /// The three spawners create a gold click prefab in animator state 1 at a fixed world position.
    /// SetParent keeps that world position under the named restaurant object.
    /// </summary>
    private void HotDogGoldBtn()
    {
        Transform parent = GameObject.Find("Enviorments/HotDogs_restautant/HotDogs_Cart").transform;
        GameObject gameObject = TSingleton<RPrefab>.Singleton.Instantiate("Prefabs/Models", "HotDogGoldClick", null);
        gameObject.transform.GetComponent<Animator>().SetInteger("state", 1);
        gameObject.GetComponent<Transform>().position = new Vector3(-38.91f, 5.59f, 1.39f);
        gameObject.transform.SetParent(parent);
        this.hasHotDogBtn = true;
    }

    private void SimpleKitchenGoldBtn()
    {
        Transform parent = GameObject.Find("Enviorments/2D/Simple restaurant OLD").transform;
        GameObject gameObject = TSingleton<RPrefab>.Singleton.Instantiate("Prefabs/Models", "SimpleGoldClick", null);
        gameObject.transform.GetComponent<Animator>().SetInteger("state", 1);
        gameObject.GetComponent<Transform>().position = new Vector3(-12.2f, 2.56f, 11.74f);
        gameObject.transform.SetParent(parent);
        this.hasSimpleBtn = true;
        UnityEngine.Debug.Log("something got here: " + this.hasSimpleBtn);
    }

    private void FrechKitchenGoldBtn()
    {
        Transform parent = GameObject.Find("Enviorments/2D/French restautant/French_Bar").transform;
        GameObject gameObject = TSingleton<RPrefab>.Singleton.Instantiate("Prefabs/Models", "FrechGoldClick", null);
        gameObject.transform.GetComponent<Animator>().SetInteger("state", 1);
        gameObject.GetComponent<Transform>().position = new Vector3(24.54f, 2.95f, 7.76f);
        gameObject.transform.SetParent(parent);
        this.hasFrenchBtn = true;
    }

    /// <summary>
    /// Runs after Close and opens the window chosen by _chooseCount. Code 5 first runs the
    /// interstitial rules, and marks the food gift while a festival is open.
    /// </summary>
    protected override void OnHide()
    {
        base.OnHide();
        if (this._chooseCount == 1)
        {
            UIManager.Singleton.ShowWindow("Shop", new object[]
            {
                1,
                false,
                0
            }, UILayer.Popup, null, true);
        }
        if (this._chooseCount == 2)
        {
            UIManager.Singleton.ShowWindow("GourmetMachine", new object[]
            {
                false
            }, UILayer.Popup, null, false);
        }
        if (this._chooseCount == 3)
        {
            UIManager.Singleton.ShowWindow("GourmetMachine", new object[]
            {
                true
            }, UILayer.Popup, null, false);
        }
        if (this._chooseCount == 4)
        {
            UIManager.Singleton.ShowWindow("GameSetting", new object[0], UILayer.Popup, null, false);
        }
        if (this._chooseCount == 5)
        {
            InsertAd();
            UIHelper.OpenStartGameWnd(ACTIVITY_TYPE.GOURMET);
            if (PlayerData.instance.IsFoodActiveOpen)
            {
                ItemManager.Singleton.isShowFoodGift = true;
            }
        }
        if (this._chooseCount == 6)
        {
            UIManager.Singleton.ShowWindow("Profits", new object[0], UILayer.Popup, null, false);
        }
    }

    /// <summary>
    /// Hides both red dots; ShowEffect and OnShow bring them back from their flags.
    /// </summary>
    protected override void OnBeforeHide()
    {
        DramaRed.SetActive(false);
        profitsRed.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the level-start interstitial. New players, players below level 6 and anyone who paid
    /// 9.99 or more get none, and none shows within two minutes of the last one. Players below 1.99
    /// see it once per Login flag; players from 1.99 to 9.99 see it once per day.
    /// </summary>
    private void InsertAd()
    {
        float goldCount = GameRecord.User.GoldPayCount;
        DateTime now = DateTime.Now;
        if (GameRecord.User.IsNewPlayer || goldCount >= 9.99f || GameRecord.User.level < 6)
        {
            UnityEngine.Debug.Log("不弹");
            return;
        }
        if (!string.IsNullOrEmpty(GameRecord.User.PlayGameAdLastOpenTime))
        {
            DateTime time = DateTime.Parse(GameRecord.User.PlayGameAdLastOpenTime);
            double num = (now - time).TotalMinutes;
            if (num < 2.0 && num > 0.0)
            {
                return;
            }
        }
        if (goldCount < 1.99f)
        {
            if (GameRecord.User.Login)
            {
                GameRecord.User.PlayGameAdLastOpenTime = now.ToString();
                AdManager.instance.ShowInterstitial(14, new AdShowCallback());
                UnityEngine.Debug.LogFormat("dorbezo{0}", new object[]
                {
                    "弹出"
                });
                GameRecord.User.Login = false;
                GameRecord.Singleton.SaveUser(true);
            }
        }
        else if (goldCount < 9.99f && goldCount >= 1.99f && GameRecord.User.IsFirstDayLoginIn)
        {
            AdManager.instance.ShowInterstitial(14, new AdShowCallback());
            UnityEngine.Debug.LogFormat("dorbezo{0}", new object[]
            {
                "每天首次登录弹出"
            });
            GameRecord.User.IsFirstDayLoginIn = false;
            GameRecord.Singleton.SaveUser(true);
        }
    }

    /// <summary>
    /// Counts down to myTime while stamina is infinite. With hours left, it shows h:m:s in a
    /// smaller font; otherwise m:s in a larger one. Only the Hours part is used, so whole days are
    /// not shown. Once time runs out, the normal counter returns and CheckStamina runs.
    /// </summary>
    private void Timespeed()
    {
        TimeSpan timeSpan = DateTime.Parse(GameRecord.User.myTime) - DateTime.Now;
        if (timeSpan.TotalSeconds >= 0.0)
        {
            if (timeSpan.Hours > 0)
            {
                this.textStaminaStatus.text = timeSpan.Hours.ToString().PadLeft(2, '0') + " : " + timeSpan.Minutes.ToString().PadLeft(2, '0') + " : " + timeSpan.Seconds.ToString().PadLeft(2, '0');
                this.textStaminaStatus.fontSize = 40;
            }
            else
            {
                this.textStaminaStatus.text = timeSpan.Minutes.ToString().PadLeft(2, '0') + " : " + timeSpan.Seconds.ToString().PadLeft(2, '0');
                this.textStaminaStatus.fontSize = 58;
            }
            this.WuxianImage.gameObject.SetActive(true);
            this.PhysicaCount.gameObject.SetActive(false);
        }
        else
        {
            this.WuxianImage.gameObject.SetActive(false);
            this.PhysicaCount.gameObject.SetActive(true);
            GameRecord.User.staminaIsInfinite = 0;
            this.CheckStamina();
            GameRecord.Singleton.SaveUser(true);
        }
    }

    /// <summary>
    /// Rolls daily restaurant profits. Rows 1–3 give the story thresholds and rows 4–6 the gold
    /// ranges. Each threshold reached adds its roll, and profitsId becomes the highest tier
    /// reached: passing only the first two gives hot dog plus simple and id 2.
    /// </summary>
    public void CheckPlot()
    {
        ProfitManager.instance.profitsCount = 0;
        ProfitManager.instance.profitsId = 0;
        if (GameRecord.User.progressPlot >= TableDB.Singleton.RestaurantProfitTable[1].m_PlotNode)
        {
            TableRestaurantProfit tableRestaurantProfit = TableDB.Singleton.RestaurantProfitTable[4];
            ProfitManager.instance.HotDogsProfitsCount = UnityEngine.Random.Range(tableRestaurantProfit.m_GoldAward[0], tableRestaurantProfit.m_GoldAward[tableRestaurantProfit.m_GoldAward.Length - 1]);
            ProfitManager.instance.profitsCount = ProfitManager.instance.HotDogsProfitsCount;
            ProfitManager.instance.profitsId = 1;
        }
        if (GameRecord.User.progressPlot >= TableDB.Singleton.RestaurantProfitTable[2].m_PlotNode)
        {
            TableRestaurantProfit tableRestaurantProfit2 = TableDB.Singleton.RestaurantProfitTable[5];
            ProfitManager.instance.SimpleRestuarantProfitsCount = UnityEngine.Random.Range(tableRestaurantProfit2.m_GoldAward[0], tableRestaurantProfit2.m_GoldAward[tableRestaurantProfit2.m_GoldAward.Length - 1]);
            ProfitManager.instance.profitsCount = ProfitManager.instance.HotDogsProfitsCount + ProfitManager.instance.SimpleRestuarantProfitsCount;
            ProfitManager.instance.profitsId = 2;
        }
        if (GameRecord.User.progressPlot >= TableDB.Singleton.RestaurantProfitTable[3].m_PlotNode)
        {
            TableRestaurantProfit tableRestaurantProfit3 = TableDB.Singleton.RestaurantProfitTable[6];
            ProfitManager.instance.FrenchProfitsCount = UnityEngine.Random.Range(tableRestaurantProfit3.m_GoldAward[0], tableRestaurantProfit3.m_GoldAward[tableRestaurantProfit3.m_GoldAward.Length - 1]);
            ProfitManager.instance.profitsCount = ProfitManager.instance.HotDogsProfitsCount + ProfitManager.instance.SimpleRestuarantProfitsCount + ProfitManager.instance.FrenchProfitsCount;
            ProfitManager.instance.profitsId = 3;
        }
    }

    /// <summary>
    /// Code 3 makes OnHide open the machine window with true, the automatic path after a win.
    /// </summary>
    private IEnumerator waitForMac()
    {
        yield return new WaitForSeconds(0.7f);
        this._chooseCount = 3;
        this.Close();
        yield break;
    }


    /// <summary>
    /// The panel animator uses state 3 to hide, 5 to hide all, 2 to show and 4 to show all.
    /// </summary>
    public void HideAinmation()
    {
        base.GetComponent<Animator>().SetInteger("state", 3);
    }

    public void HideAllAnimation()
    {
        base.GetComponent<Animator>().SetInteger("state", 5);
    }

    public void ShowAnimation()
    {
        base.GetComponent<Animator>().SetInteger("state", 2);
    }

    public void ShowAllAnimation()
    {
        base.GetComponent<Animator>().SetInteger("state", 4);
    }

    /// <summary>
    /// Disposes the four subscriptions so handlers stop writing to destroyed labels, and clears the
    /// static instance and the sprite references.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        _goldChangeEvent?.Dispose();
        _levelChangeEvent?.Dispose();
        _apChangeEvent?.Dispose();
        _staminaChangeEvent?.Dispose();
        instance = null;
        this.XinImage = null;
        for (int i = 0; i < this.startSpirte.Length; i++)
        {
            this.startSpirte[i] = null;
        }
        this.StartImage = null;
    }

    /// <summary>
    /// Stored as JSON in PlayerData.ShowActivity; the public list field lets JsonUtility round-trip
    /// it.
    /// </summary>
    private class ShowQueue
    {
        public List<int> showList = new List<int>();
    }
}
