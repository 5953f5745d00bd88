/*
 * Shared entry flow for every login type, plus login-day bookkeeping kept in PlayerPrefs. Enter
 * marks the player logged in, requests game options, updates and saves the user record, and
 * switches the app state. It also compares the stored last-login day with today to keep a
 * consecutive-day count. It then fades the screen and calls OnEnterGame, which subclasses override
 * to put windows in front of the base flow. The static properties read and write PlayerPrefs
 * directly, so their values persist across sessions and are shared by all subclasses.
 */
using ClientCore;
using Loxodon.Framework.Binding;
using Loxodon.Framework.Binding.Contexts;
using Loxodon.Framework.Contexts;
using Loxodon.Framework.Services;
using Org.BouncyCastle.Utilities.Date;
using System;
using UnityEngine;

public abstract class LoginBase {

    
    /// <summary>
    /// Set by Enter, and by FacebookLogin for in-game logins; subclasses expose it as isLoggedIn.
    /// </summary>
    protected bool _isLoggedIn;

    const string LASTLOGIN_DAY_TIMESTAMP = "LastLoginDayTimeStamp";
    public static bool IsFromLoginPanel = false;

    /// <summary>
    /// Unix milliseconds of the last entry, stored as a string. It reads 0 when unset, which Enter
    /// treats as a first-ever login.
    /// </summary>
    public static long lastLoginDayTimeStamp {
        get {
            if (PlayerPrefs.HasKey(LASTLOGIN_DAY_TIMESTAMP))
                return long.Parse(PlayerPrefs.GetString(LASTLOGIN_DAY_TIMESTAMP));
            return 0;
        } 
        set {
            PlayerPrefs.SetString(LASTLOGIN_DAY_TIMESTAMP, value.ToString());
        }
        
    }

    /// <summary>
    /// Write-once: once the key exists, later writes are ignored, so it keeps the version of the
    /// very first login. It reads 0 before that.
    /// </summary>
    public static int firstLoginVersion {
        get {
            return PlayerPrefs.GetInt("FirstLoginVersion");
        }
        set {
            if (PlayerPrefs.HasKey("FirstLoginVersion"))
                return;
            PlayerPrefs.SetInt("FirstLoginVersion", value);
        }
    }

    const string FIRSTLOGIN_TIMESTAMP = "FirstLoginTimeStamp";
    /// <summary>
    /// Also write-once, holding the first login time in Unix milliseconds.
    /// </summary>
    public static long firstLoginTimeStamp {
        get {
            if (PlayerPrefs.HasKey(FIRSTLOGIN_TIMESTAMP))
                return long.Parse(PlayerPrefs.GetString(FIRSTLOGIN_TIMESTAMP));
            return 0;
        }
        set {
            if (PlayerPrefs.HasKey(FIRSTLOGIN_TIMESTAMP))
                return;
            PlayerPrefs.SetString(FIRSTLOGIN_TIMESTAMP, value.ToString());
        }
    }

    /// <summary>
    /// Setting a value above the stored maximum also raises maxContinueLoginDay. Going from 4 to 5
    /// with a maximum of 4 stores 5, and lowering the count never lowers the maximum.
    /// </summary>
    public static int continueLoginDay {
        get {
            return PlayerPrefs.GetInt("ContinueLoginDay");
        }
        set {
            PlayerPrefs.SetInt("ContinueLoginDay", value);
            if (value > maxContinueLoginDay)
                maxContinueLoginDay = value;
        }
    }

    public static int maxContinueLoginDay {
        get {
            return PlayerPrefs.GetInt("MaxContinueLoginDay");
        }
        set {
            PlayerPrefs.SetInt("MaxContinueLoginDay", value);
        }
    }

    public virtual void Enter()
    {
        StatManager.instance.FirstEvent(StatEvent.Register);
        StatManager.instance.Event(StatEvent.Register_All);

        _isLoggedIn = true;
        GameOptionRequest gameOptionRequest = new GameOptionRequest();
        gameOptionRequest.Send();

        GameRecord.User.Login = true;
        GameRecord.User.IsOpenRemoveAdsGift = true;
        GameRecord.User.PlayInsertAdsCount = 0;

        GameRecord.Singleton.SaveUser(true);
        IsFromLoginPanel = true;
        ApplicationContext context = Context.GetApplicationContext();
        IStateService state = context.GetService<IStateService>();
        state.ChangeState(StateType.In);
        TSingleton<Scene>.Singleton.Init(2);
        TSingleton<UIManager>.Singleton.DestroyWindow("BeginGame", true);

        // Both setters are write-once, so these lines only take effect on the first Enter ever.
        firstLoginVersion = VersionManager.instance.localVersionCode;
        firstLoginTimeStamp = DateTimeUtilities.CurrentUnixMs();
        // ResetVideoTimes reads lastLoginDayTimeStamp, so it must run before the stamp is updated
        // below.
        ResetVideoTimes();
        // A zero stamp means there was no earlier login. The player is marked new, given the first
        // login version, and today becomes the last login day.
        if (lastLoginDayTimeStamp == 0) {
            //如果之前没有登陆，则设置登陆日期为今天
            lastLoginDayTimeStamp = DateTimeUtilities.CurrentUnixMs();
            GameRecord.User.IsNewPlayer = true;
            GameRecord.User.versionCode = firstLoginVersion;
            GameRecord.Singleton.SaveUser(true);
        }
        else {
            GameRecord.User.IsNewPlayer = false;
            if (GameRecord.User.versionCode < 50) {
                GameRecord.User.totalFailedCount = 2;
            }

            GameRecord.Singleton.SaveUser(true);

            DateTime lastLoginDay = DateTimeUtilities.UnixMsToDateTime(lastLoginDayTimeStamp).ToLocalTime();
            GameRecord.User.LastLoginTime = lastLoginDay.ToString();
            GameRecord.Singleton.SaveUser(true);
            // Only dates are compared. A last login yesterday at 23:00 and now 01:00 gives 1 day,
            // so the streak rises. A gap of 2 or more days resets it to 0, and a second login on
            // the same day changes nothing.
            TimeSpan delta = DateTime.Now.Date - lastLoginDay.Date;
            if (DateTime.Now.Date != lastLoginDay.Date)
            {
                CheckRateUs();
                if (delta.TotalDays <= 1)
                {
                    //最近登录的日期不是今日0点以后，计算连续登陆时间
                    continueLoginDay++;
                }
                else {

                    continueLoginDay = 0;
                }
            }
            // The stamp is refreshed on every later login, so the next comparison uses this
            // session.
            lastLoginDayTimeStamp = DateTimeUtilities.CurrentUnixMs();
        }

        if (string.IsNullOrEmpty(GameRecord.User.foodTime)) {
            GameRecord.User.foodTime = DateTime.Now.ToString();
        }
       
        // Preloading and OnEnterGame wait until the black screen has faded out.
        UIBlackScreen.FadeIn(() => {
            MapObjectManager.instance.PreLoad();
            UIManager.instance.PreLoadWindows((int)SceneType.HALL);
            OnEnterGame();
        });
    }

    /// <summary>
    /// Applies only to players who have not rated and did not cancel on the current UTC day of the
    /// year. When level has grown by more than RATE_LEVEL_DURATION since IntRateUs, IntRateUs moves
    /// up to the current level.
    /// </summary>
    private void CheckRateUs() {
        if (!GameRecord.User.IsHaveRate) {
            if (DateTime.UtcNow.DayOfYear != GameRecord.User.userData.LastCancelRateDay)
            {
                //上次存储的level
                if (GameRecord.User.level - GameRecord.User.IntRateUs > Constants.RATE_LEVEL_DURATION)
                {
                    GameRecord.User.IntRateUs = GameRecord.User.level;
                }
            }
        }
    }

    /// <summary>
    /// Clears ShowTryDaoju and ShowFreeStaminAdCount in two cases: the last login was in hours 1 to
    /// 11 and now is hour 13 or later, or the last login was in hours 13 to 23 and now is hour 1 or
    /// later. The IsJudgeTwelve and IsJudgeZero flags block repeats, and both are cleared once
    /// SystemTime's day differs from PlayerData.lastDay.
    /// </summary>
    private void ResetVideoTimes() {
        DateTime TimeNowDate = DateTime.Now;
        DateTime lastLoginDay = DateTimeUtilities.UnixMsToDateTime(lastLoginDayTimeStamp).ToLocalTime();
        if (lastLoginDay.Hour<12 && lastLoginDay.Hour>0 && TimeNowDate.Hour>12 && GameRecord.User.IsJudgeTwelve == false) {
            GameRecord.User.ShowTryDaoju = 0;
            GameRecord.User.ShowFreeStaminAdCount = 0;
            GameRecord.User.IsJudgeTwelve = true;
            GameRecord.Singleton.SaveUser(true);
        }
        if (lastLoginDay.Hour > 12 && lastLoginDay.Hour <= 23 && TimeNowDate.Hour > 0 && GameRecord.User.IsJudgeZero == false) {
            GameRecord.User.ShowTryDaoju = 0;
            GameRecord.User.ShowFreeStaminAdCount = 0;
            GameRecord.User.IsJudgeZero = true;
            GameRecord.Singleton.SaveUser(true);
        }

        if (SystemTime.instance.Day != PlayerData.instance.lastDay) {
            GameRecord.User.IsJudgeZero = false;
            GameRecord.User.IsJudgeTwelve = false;
            GameRecord.Singleton.SaveUser(true);
        }
    }

    /// <summary>
    /// Starts the rating check, then shows MainPanel either directly or after a window closes. The
    /// new-version tip takes priority over the update reward window.
    /// </summary>
    protected virtual void OnEnterGame()
    {
        //检查更新评分弹窗
        RateManager.instance.CheckRate();
        bool isNewVersion = VersionManager.instance.hasNewVersion;
        if (isNewVersion)
        {
            UIVersionTip wnd = UIManager.instance.ShowWindow("VersionTip", new object[] { "New Version", "New activity rewards detected, please update and receive it!" }, UILayer.Notice, null, true) as UIVersionTip;
            wnd.onClose = () =>
            {
                UIManager.instance.ShowWindow("MainPanel", null, UILayer.HUD, null, false);
            };
        }
        else if (PlayerData.instance.IsUpdateVersion)
        {
            UIManager.instance.LoadWindow("UpdateGame", UILayer.Popup, (wnd) =>
            {
                UIUpdateGame btw = wnd as UIUpdateGame;
                wnd.Show(new object[] { 1 });
                btw.onClose = () =>
                {
                    UIManager.instance.ShowWindow("MainPanel", null, UILayer.HUD, null, false);
                };
            });
        }
        else
        {
            UIManager.instance.ShowWindow("MainPanel", null, UILayer.HUD, null, false);
        }
    }

    /// <summary>
    /// True only when CanPlayCG is 1 and no login day has been stored, meaning Enter has never
    /// completed.
    /// </summary>
    protected bool canPlayCG { get { return PlayerPrefs.GetInt("CanPlayCG") == 1 && lastLoginDayTimeStamp == 0; } }
    /// <summary>
    /// Swaps the loading window for the FirstStart cutscene and records LoadedCg. It does not call
    /// Enter itself.
    /// </summary>
    protected void PlayCG()
    {
        //destroy loading panel
        UIManager.instance.DestroyWindow("BeginGame", true);
        PlayerPrefs.SetInt("LoadedCg", 1);
        TSingleton<Scene>.Singleton.Init(2);
        CutsceneManager.instance.Play("FirstStart");
    }
}
