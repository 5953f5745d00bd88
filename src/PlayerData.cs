/*
 * Provides one shared store of player progress and settings in which nearly every property reads
 * the device's PlayerPrefs first and falls back to the matching field on
 * ClientCore.GameRecord.User only when the key is absent, while setters write both places. As a
 * result, a value once written on this device wins over the game record, and a fresh install takes
 * its values from the record. Flags are stored as 1 or 0 integers, and a vector is stored as
 * pipe-joined text. A few properties break this pattern: some live only in PlayerPrefs, some only
 * in the record or its System settings, and one getter rewrites its own value from story progress.
 */
using UnityEngine;

/// <summary>
/// Not a MonoBehaviour and without instance fields; every access goes through instance, so all
/// state lives in PlayerPrefs and the game record.
/// </summary>
public class PlayerData
{
	/// <summary>
	/// PlayerPrefs key for lastDay; the other upper-case strings below are likewise keys, and
	/// changing a string's text leaves values already saved under the old text unread, so the
	/// getter falls back to the record.
	/// </summary>
	public static string LASTTIME = "LastTime";
	private static PlayerData _instance;

	/// <summary>
	/// Created lazily on first access; since the class keeps no instance state, every caller sees
	/// the same stores no matter when the instance was made.
	/// </summary>
	public static PlayerData instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new PlayerData();
			}
			return _instance;
		}
	}

	#region Common
	/// <summary>
	/// The device value wins: if LastTime exists it is returned even when the record holds a
	/// different day, so later edits made only to the record stay invisible here.
	/// </summary>
	public int lastDay
	{
		get { return PlayerPrefs.HasKey(LASTTIME)  ? PlayerPrefs.GetInt(LASTTIME) : ClientCore.GameRecord.User.lastDay; }
		set { PlayerPrefs.SetInt(LASTTIME, value); ClientCore.GameRecord.User.lastDay = value; }
	}
	public static string ISDAY = "IsDay";
	/// <summary>
	/// The nested conditional reads as HasKey ? (stored == 1) : record flag; any stored integer
	/// other than 1, such as 2, reads as false.
	/// </summary>
	public bool IsDay
	{
		get { return PlayerPrefs.HasKey(ISDAY)  ? PlayerPrefs.GetInt(ISDAY) == 1 ? true : false : ClientCore.GameRecord.User.IsDay; }
		set { PlayerPrefs.SetInt(ISDAY, value == true ? 1 : 0); ClientCore.GameRecord.User.IsDay = value; }
	}
	#endregion

	#region  Start
	public static string ISFIRSTTIME = "IsFirstTime";
	public bool IsFirstTime
	{
		get { return PlayerPrefs.HasKey(ISFIRSTTIME)  ? PlayerPrefs.GetInt(ISFIRSTTIME) == 1 ? true : false : ClientCore.GameRecord.User.IsFirstTime; }
		set { PlayerPrefs.SetInt(ISFIRSTTIME, value == true ? 1 : 0); ClientCore.GameRecord.User.IsFirstTime = value; }
	}
	public static string ISFIRSTTIMEOPEN = "IsFirstTimeOpen";
	/// <summary>
	/// Kept only in the game record: unlike its neighbours it never touches PlayerPrefs, so there
	/// is no device-side override.
	/// </summary>
	public bool IsFirstTimeOpen
	{
		get { return ClientCore.GameRecord.User.IsFirstTimeOpen; }
		set { ClientCore.GameRecord.User.IsFirstTimeOpen = value; }
	}

	#endregion

	#region FirstGift
	public static string NEWLUCKLY = "NewLuckly";
	public int NewLuckly
	{
		get { return PlayerPrefs.HasKey(NEWLUCKLY)  ? PlayerPrefs.GetInt(NEWLUCKLY) : ClientCore.GameRecord.User.NewLuckly; }
		// Integers are stored verbatim with no range check; e.g. setting -1 saves -1 to both
		// stores and reads back -1.
		set { PlayerPrefs.SetInt(NEWLUCKLY, value); ClientCore.GameRecord.User.NewLuckly = value; }
	}
	public static string NEWFIRSTLUCKLY = "NewFirstLuckly";
	public int NewFirstLuckly
	{
		get { return PlayerPrefs.HasKey(NEWFIRSTLUCKLY)  ? PlayerPrefs.GetInt(NEWFIRSTLUCKLY) : ClientCore.GameRecord.User.NewFirstLuckly; }
		set { PlayerPrefs.SetInt(NEWFIRSTLUCKLY, value); ClientCore.GameRecord.User.NewFirstLuckly = value; }
	}
	public static string NEWDAILYLOGIN = "NewDailyLogin";
	public int NewDailyLogin
	{
		get { return PlayerPrefs.HasKey(NEWDAILYLOGIN)  ? PlayerPrefs.GetInt(NEWDAILYLOGIN) : ClientCore.GameRecord.User.NewDailyLogin; }
		set { PlayerPrefs.SetInt(NEWDAILYLOGIN, value); ClientCore.GameRecord.User.NewDailyLogin = value; }
	}
	public static string LAST_DAY_TIME = "LastDayTime";
	/// <summary>
	/// Time is stored as a plain string in both stores; no format is enforced here, so readers must
	/// parse whatever text the setter was given.
	/// </summary>
	public string LastDayTime
	{
		get { return PlayerPrefs.HasKey(LAST_DAY_TIME)  ? PlayerPrefs.GetString(LAST_DAY_TIME) : ClientCore.GameRecord.User.LastDayTime; }
		set { PlayerPrefs.SetString(LAST_DAY_TIME, value); ClientCore.GameRecord.User.LastDayTime = value; }
	}
	public static string ISGETREWAED = "IsGetReward";
	public bool IsGetReward
	{
		get { return PlayerPrefs.HasKey(ISGETREWAED)  ? PlayerPrefs.GetInt(ISGETREWAED) == 1 ? true : false : ClientCore.GameRecord.User.IsGetReward; }
		set { PlayerPrefs.SetInt(ISGETREWAED, value == true ? 1 : 0); ClientCore.GameRecord.User.IsGetReward = value; }
	}
	#endregion

	#region HomeMadeFood

	public static string NEWFOODACTIVE = "NewFoodActive";
	public int NewFoodActive
	{
		get { return PlayerPrefs.HasKey(NEWFOODACTIVE) ? PlayerPrefs.GetInt(NEWFOODACTIVE) : ClientCore.GameRecord.User.NewFoodActive; }
		set { PlayerPrefs.SetInt(NEWFOODACTIVE, value); ClientCore.GameRecord.User.NewFoodActive = value; }
	}
	public static string ISFOODACTIVEOPEN = "IsFoodActiveOpen";
	public bool IsFoodActiveOpen
	{
		// IsFoodActiveOpen and IsFirstFood are separate flags; setting one leaves the other
		// untouched.
		get { return PlayerPrefs.HasKey(ISFOODACTIVEOPEN) ? PlayerPrefs.GetInt(ISFOODACTIVEOPEN) == 1 ? true : false : ClientCore.GameRecord.User.IsFoodActiveOpen; }
		set { PlayerPrefs.SetInt(ISFOODACTIVEOPEN, value == true ? 1 : 0); ClientCore.GameRecord.User.IsFoodActiveOpen = value; }
	}
	public static string ISFIRSTFOOD = "IsFirstFood";
    public bool IsFirstFood
    {
        get { return PlayerPrefs.HasKey(ISFIRSTFOOD) ? PlayerPrefs.GetInt(ISFIRSTFOOD) == 1 ? true : false : ClientCore.GameRecord.User.IsFirstFood; }
        set { PlayerPrefs.SetInt(ISFIRSTFOOD, value == true ? 1 : 0); ClientCore.GameRecord.User.IsFirstFood = value; }
    }
    public static string FOOD_ACTIVITY_TIME = "FoodActivityTime";
    public string FoodActivityTime
    {
        get { return PlayerPrefs.HasKey(FOOD_ACTIVITY_TIME) ? PlayerPrefs.GetString(FOOD_ACTIVITY_TIME) : ClientCore.GameRecord.User.FoodActivityTime; }
        set { PlayerPrefs.SetString(FOOD_ACTIVITY_TIME, value); ClientCore.GameRecord.User.FoodActivityTime = value; }
    }
    public static string FOODPROGRESS = "FoodProgress";
    /// <summary>
    /// FoodProgress and FoodLastProgress are separate keys; writing one never changes the other, so
    /// callers that compare them must update both themselves.
    /// </summary>
    public float FoodProgress
    {
        get { return PlayerPrefs.HasKey(FOODPROGRESS) ? PlayerPrefs.GetFloat(FOODPROGRESS) : ClientCore.GameRecord.User.FoodProgress; }
        set { PlayerPrefs.SetFloat(FOODPROGRESS, value); ClientCore.GameRecord.User.FoodProgress = value; }
    }
    public static string FOODLASTPROGRESS = "FoodLastProgress";
    public float FoodLastProgress
    {
        get { return PlayerPrefs.HasKey(FOODLASTPROGRESS) ? PlayerPrefs.GetFloat(FOODLASTPROGRESS) : ClientCore.GameRecord.User.FoodLastProgress; }
        set { PlayerPrefs.SetFloat(FOODLASTPROGRESS, value); ClientCore.GameRecord.User.FoodLastProgress = value; }
    }
    #endregion

    #region juice
    public static string ISJUICEACTIVEOPEN = "IsJuiceActiveOpen";
    public bool IsJuiceActiveOpen
    {
        get { return PlayerPrefs.HasKey(ISJUICEACTIVEOPEN) ? PlayerPrefs.GetInt(ISJUICEACTIVEOPEN) == 1 ? true : false : ClientCore.GameRecord.User.IsJuiceActiveOpen; }
        set { PlayerPrefs.SetInt(ISJUICEACTIVEOPEN, value == true ? 1 : 0); ClientCore.GameRecord.User.IsJuiceActiveOpen = value; }
    }
    public static string LASTJUICETIME = "LastJuiceTime";
    public string LastJuiceTime
    {
        get { return PlayerPrefs.HasKey(LASTJUICETIME) ? PlayerPrefs.GetString(LASTJUICETIME) : ClientCore.GameRecord.User.LastJuiceTime; }
        set { PlayerPrefs.SetString(LASTJUICETIME, value); ClientCore.GameRecord.User.LastJuiceTime = value; }
    }
    public static string JUICECHECKTIME = "JuiceCheckTime";
    /// <summary>
    /// Property JusicCheckTime is backed by key JuiceCheckTime and record field JusicCheckTime; the
    /// key's spelling differs from the property name.
    /// </summary>
    public string JusicCheckTime
    {
        get { return PlayerPrefs.HasKey(JUICECHECKTIME) ? PlayerPrefs.GetString(JUICECHECKTIME) : ClientCore.GameRecord.User.JusicCheckTime; }
        set { PlayerPrefs.SetString(JUICECHECKTIME, value); ClientCore.GameRecord.User.JusicCheckTime = value; }
    }
    public static string JUICEHASCOLLECT = "JuiceHasCollect";

    public int JuiceHasCollect
    {
        get { return PlayerPrefs.HasKey(JUICEHASCOLLECT) ? PlayerPrefs.GetInt(JUICEHASCOLLECT) : ClientCore.GameRecord.User.JuiceHasCollect; }
        set { PlayerPrefs.SetInt(JUICEHASCOLLECT, value); ClientCore.GameRecord.User.JuiceHasCollect = value; }
    }
	#endregion

	#region 活动
	public static string ACTIVITYRED = "ActivityRed";
	public bool ActivityRed
	{
		get { return PlayerPrefs.HasKey(ACTIVITYRED)  ? PlayerPrefs.GetInt(ACTIVITYRED) == 1 ? true : false : ClientCore.GameRecord.User.ActivityRed; }
		set { PlayerPrefs.SetInt(ACTIVITYRED, value == true ? 1 : 0); ClientCore.GameRecord.User.ActivityRed = value; }
	}

	public static string SHOWACTIVITY = "ShowActivity";

	/// <summary>
	/// Kept only on the device: with no key it returns string.Empty, and the record is never read
	/// or written.
	/// </summary>
	public string ShowActivity
	{
		get { return PlayerPrefs.HasKey(SHOWACTIVITY)  ? PlayerPrefs.GetString(SHOWACTIVITY) : string.Empty; }
		set { PlayerPrefs.SetString(SHOWACTIVITY, value); }
	}
	#endregion

	#region Player
	public static string LOADTEST = "LoadTest";
	public bool LoadTest
	{
		get { return PlayerPrefs.HasKey(LOADTEST)  ? PlayerPrefs.GetInt(LOADTEST) == 1 ? true : false : ClientCore.GameRecord.User.LoadTest; }
		set { PlayerPrefs.SetInt(LOADTEST, value == true ? 1 : 0); ClientCore.GameRecord.User.LoadTest = value; }
	}
	/// <summary>
	/// 当前测试关卡
	/// </summary>
	public static string LOADTESTLEVEL = "LoadTestLevel";
	/// <summary>
	/// Falls back to the record only when the device lacks LoadTestLevel; both stores get the same
	/// number on set.
	/// </summary>
	public int LoadTestLevel
	{
		get { return PlayerPrefs.HasKey(LOADTESTLEVEL)  ? PlayerPrefs.GetInt(LOADTESTLEVEL) : ClientCore.GameRecord.User.LoadTestLevel; }
		set { PlayerPrefs.SetInt(LOADTESTLEVEL, value); ClientCore.GameRecord.User.LoadTestLevel = value; }
	}
	public static string GUIDEID = "GuideId";
	/// <summary>
	/// Reads key GuideId but record field GuideID; the setter writes the same integer to both.
	/// </summary>
	public int GuideId
	{
		get
		{
			return PlayerPrefs.HasKey(GUIDEID)  ? PlayerPrefs.GetInt(GUIDEID) : ClientCore.GameRecord.User.GuideID;
		}
		set { PlayerPrefs.SetInt(GUIDEID, value); ClientCore.GameRecord.User.GuideID = value; }
	}
	public static string ISFINISHGUIDE = "IsFinishGuide";
	public bool IsFinishGuide
	{
		get
		{
			// The record stores this flag as an int, so both branches are first mapped to 1 or 0
			// and then compared with 0; e.g. a record value of 2 maps to 0 and reads false.
			return (PlayerPrefs.HasKey(ISFINISHGUIDE)  ? PlayerPrefs.GetInt(ISFINISHGUIDE) == 1 ? 1 : 0 : ClientCore.GameRecord.User.IsFinishGuide == 1 ? 1 : 0) != 0;
		}
		set
		{
			// Both stores get 1 or 0, so a value written here round-trips through the getter
			// unchanged.
			PlayerPrefs.SetInt(ISFINISHGUIDE, value == true ? 1 : 0);
			ClientCore.GameRecord.User.IsFinishGuide = value == true ? 1 : 0;
		}
	}
	public static string PLAYERABILITY = "PlayerAbility";
	public int PlayerAbility
	{
		get
		{
			// No clamping or range check: any integer, negative included, is stored and returned
			// unchanged.
			return PlayerPrefs.HasKey(PLAYERABILITY)  ? PlayerPrefs.GetInt(PLAYERABILITY) : ClientCore.GameRecord.User.PlayerAbility;
		}
		set
		{
			PlayerPrefs.SetInt(PLAYERABILITY, value);
			ClientCore.GameRecord.User.PlayerAbility = value;
		}
	}
	public static string CONTINUOUSPASSLEVELS = "ContinuousPassLevels";
	/// <summary>
	/// ContinuousPassLevels and ContinuousFailLevels are independent keys; nothing here resets one
	/// when the other is set.
	/// </summary>
	public int ContinuousPassLevels
	{
		get
		{
			return PlayerPrefs.HasKey(CONTINUOUSPASSLEVELS)  ? PlayerPrefs.GetInt(CONTINUOUSPASSLEVELS) : ClientCore.GameRecord.User.ContinuousPassLevels;
		}
		set
		{
			PlayerPrefs.SetInt(CONTINUOUSPASSLEVELS, value);
			ClientCore.GameRecord.User.ContinuousPassLevels = value;
		}
	}
	public static string CONTINUOUSFailLEVELS = "ContinuousFailLevels";
	public int ContinuousFailLevels
	{
		get
		{
			return PlayerPrefs.HasKey(CONTINUOUSFailLEVELS)  ? PlayerPrefs.GetInt(CONTINUOUSFailLEVELS) : ClientCore.GameRecord.User.ContinuousFailLevels;
		}
		set
		{
			PlayerPrefs.SetInt(CONTINUOUSFailLEVELS, value);
			ClientCore.GameRecord.User.ContinuousFailLevels = value;
		}
	}
	public int lastLeftTargetsPercent
	{
		// Device-only, with no fallback: PlayerPrefs.GetInt returns 0 when the key is missing, so
		// an unset value reads as 0.
		get { return PlayerPrefs.GetInt("lastLeftTargetsPercent"); }
		set { PlayerPrefs.SetInt("lastLeftTargetsPercent", value); }
	}
	public static string MARIAPOSITIOTEMP = "MariaPositionTemp";
	public Vector3 mariaPositiontemp
	{
		get
		{
			// The text must hold at least three '|'-separated numbers; fewer parts throw
			// IndexOutOfRangeException, and non-numeric text makes float.Parse throw.
			string temp = PlayerPrefs.HasKey(MARIAPOSITIOTEMP)  ? PlayerPrefs.GetString(MARIAPOSITIOTEMP) : ClientCore.GameRecord.User.mariaPositiontemp;
			string[] mPosStr = temp.Split('|');
			return new Vector3(float.Parse(mPosStr[0]), float.Parse(mPosStr[1]), float.Parse(mPosStr[2]));
		}
		set
		{
			// Serialised as x|y|z; e.g. (1.5, 0, -2) becomes "1.5|0|-2", which the getter splits
			// on '|' and parses back, and the same string goes to both stores.
			string forSave = value.x + "|" + value.y + "|" + value.z;
			PlayerPrefs.SetString(MARIAPOSITIOTEMP, forSave);
			ClientCore.GameRecord.User.mariaPositiontemp = forSave;
		}
	}
	public static string MARIAINRESTAURANTNOW = "MariaInRestaurantNow";
	public int MariaInRestaurantNow
	{
		get
		{
			// Before returning, the getter forces the value from story progress: progressPlot 15
			// through 72 stores 2 in both places, and above 72 but below 134 stores 3; e.g.
			// progressPlot 100 yields 3.
			if (ClientCore.GameRecord.User.progressPlot >= 15 && ClientCore.GameRecord.User.progressPlot <= 72)
			{
				PlayerPrefs.SetInt(MARIAINRESTAURANTNOW, 2);
				ClientCore.GameRecord.User.MariaInRestaurantNow = 2;
			}
			if (ClientCore.GameRecord.User.progressPlot > 72 &&
				ClientCore.GameRecord.User.progressPlot < 134)
			{
				PlayerPrefs.SetInt(MARIAINRESTAURANTNOW, 3);
				ClientCore.GameRecord.User.MariaInRestaurantNow = 3;
			}
			// Outside those ranges the last stored value is returned, so only there does a value
			// written by the setter survive the next read.
			return PlayerPrefs.HasKey(MARIAINRESTAURANTNOW)  ? PlayerPrefs.GetInt(MARIAINRESTAURANTNOW) : ClientCore.GameRecord.User.MariaInRestaurantNow;
		}
		set { PlayerPrefs.SetInt(MARIAINRESTAURANTNOW, value); ClientCore.GameRecord.User.MariaInRestaurantNow = value; }
	}
	public static string BRUNOINSTRUMENTTYPE = "BrunoInstrumentType";
	public int BrunoInstrumentType
	{
		get
		{
			// On first read the record's value is copied into PlayerPrefs; from then on only the
			// device key is consulted.
			if (PlayerPrefs.HasKey(BRUNOINSTRUMENTTYPE) == false)
			{
				PlayerPrefs.SetInt(BRUNOINSTRUMENTTYPE, ClientCore.GameRecord.User.BrunoInstrumentType);
			}
			return PlayerPrefs.GetInt(BRUNOINSTRUMENTTYPE);
		}
		set
		{
			// Writes the device key only; the record's BrunoInstrumentType keeps its old value.
			PlayerPrefs.SetInt(BRUNOINSTRUMENTTYPE, value);
		}
	}
	public static string ISMUSICOPEN = "IsMusicOpen";
	/// <summary>
	/// Music and sound flags go straight to GameRecord.System and involve no PlayerPrefs key.
	/// </summary>
	public bool IsMusicOpen
	{
		get { return ClientCore.GameRecord.System.IsMusicOn(); }
		set { ClientCore.GameRecord.System.SetMusicToggle(value); }
	}

	public static string ISSOUNDOPEN = "IsSoundOpen";
	public bool isSoundOpen
	{
		get { return ClientCore.GameRecord.System.IsEffectMusicOn(); }
		set { ClientCore.GameRecord.System.SetEffectMusicToggle(value); }
	}
	public static string PLAYERNAME = "PlayerName";
	/// <summary>
	/// Names are stored as given; an empty string is saved like any other value and then wins over
	/// the record's name.
	/// </summary>
	public string playerName
	{
		get { return PlayerPrefs.HasKey(PLAYERNAME)  ? PlayerPrefs.GetString(PLAYERNAME) : ClientCore.GameRecord.User.playerName; }
		set { PlayerPrefs.SetString(PLAYERNAME, value); ClientCore.GameRecord.User.playerName = value; }
	}

	public static string DOGNAME = "DogName";
	public string DogName
    {
        get { return PlayerPrefs.HasKey(DOGNAME) ? PlayerPrefs.GetString(DOGNAME) : ClientCore.GameRecord.User.DogName; }
        set { PlayerPrefs.SetString(DOGNAME, value); ClientCore.GameRecord.User.DogName = value; }
    }

    public static string ISFINISHDRAMA = "IsFinishDrama";
	public bool IsFinishDrama
	{
		// Same int-to-bool mapping as IsFinishGuide: only a stored 1 reads true.
		get { return (PlayerPrefs.HasKey(ISFINISHDRAMA)  ? PlayerPrefs.GetInt(ISFINISHDRAMA) == 1 ? 1 : 0 : ClientCore.GameRecord.User.IsFinishDrama == 1 ? 1 : 0) != 0; }
		set { PlayerPrefs.SetInt(ISFINISHDRAMA, value == true ? 1 : 0); ClientCore.GameRecord.User.IsFinishDrama = value == true ? 1 : 0; }
	}
	public static string INTFINISHDRAMA = "IntFinishDrama";
	/// <summary>
	/// IntFinishDrama is a separate integer key; setting IsFinishDrama does not change it, nor the
	/// reverse.
	/// </summary>
	public int IntFinishDrama
    {
        get { return PlayerPrefs.HasKey(INTFINISHDRAMA) ? PlayerPrefs.GetInt(INTFINISHDRAMA) : ClientCore.GameRecord.User.IntFinishDrama; }
        set { PlayerPrefs.SetInt(INTFINISHDRAMA, value); ClientCore.GameRecord.User.IntFinishDrama = value; }
    }
	
	public static string ISFIRSTGIFTBOX = "IsFirstGiftBox";
	/// <summary>
	/// Each gift box has its own bool flag here and its own integer below; the six keys are
	/// independent, so code advancing one box must set both its flag and its integer.
	/// </summary>
	public bool IsFirstGiftBox
    {
        get { return PlayerPrefs.HasKey(ISFIRSTGIFTBOX) ? PlayerPrefs.GetInt(ISFIRSTGIFTBOX) == 1 ? true : false : ClientCore.GameRecord.User.IsFirstGiftBox; }
        set { PlayerPrefs.SetInt(ISFIRSTGIFTBOX, value == true ? 1 : 0); ClientCore.GameRecord.User.IsFirstGiftBox = value; }
    }

	public static string ISSECONDGIFTBOX = "IsSecondGiftBox";
	public bool IsSecondGiftBox
    {
        get { return PlayerPrefs.HasKey(ISSECONDGIFTBOX) ? PlayerPrefs.GetInt(ISSECONDGIFTBOX) == 1 ? true : false : ClientCore.GameRecord.User.IsSecondGiftBox; }
        set { PlayerPrefs.SetInt(ISSECONDGIFTBOX, value == true ? 1 : 0); ClientCore.GameRecord.User.IsSecondGiftBox = value; }
    }

	public static string ISTHIRDGIFTBOX = "IsThirdGiftBox";
	public bool IsThirdGiftBox
    {
        get { return PlayerPrefs.HasKey(ISTHIRDGIFTBOX) ? PlayerPrefs.GetInt(ISTHIRDGIFTBOX) == 1 ? true : false : ClientCore.GameRecord.User.IsThirdGiftBox; }
        set { PlayerPrefs.SetInt(ISTHIRDGIFTBOX, value == true ? 1 : 0); ClientCore.GameRecord.User.IsThirdGiftBox = value; }
    }

	public static string ISSHOWGIFTBOX = "IsShowGiftBox";
	/// <summary>
	/// IsShowGiftBox is a separate flag and is not derived from the three per-box flags.
	/// </summary>
	public bool IsShowGiftBox
    {
        get { return PlayerPrefs.HasKey(ISSHOWGIFTBOX) ? PlayerPrefs.GetInt(ISSHOWGIFTBOX) == 1 ? true : false : ClientCore.GameRecord.User.IsShowGiftBox; }
        set { PlayerPrefs.SetInt(ISSHOWGIFTBOX, value == true ? 1 : 0); ClientCore.GameRecord.User.IsShowGiftBox = value; }
    }

	public static string INTFIRSTGIFTBOX = "IntFirstGiftBox";
	public int IntFirstGiftBox
    {
        get { return PlayerPrefs.HasKey(INTFIRSTGIFTBOX) ? PlayerPrefs.GetInt(INTFIRSTGIFTBOX) : ClientCore.GameRecord.User.IntFirstGiftBox; }
        set { PlayerPrefs.SetInt(INTFIRSTGIFTBOX, value); ClientCore.GameRecord.User.IntFirstGiftBox = value; }
    }

	public static string INTSECONDGIFTBOX = "IntSecondGiftBox";
	public int IntSecondGiftBox
    {
        get { return PlayerPrefs.HasKey(INTSECONDGIFTBOX) ? PlayerPrefs.GetInt(INTSECONDGIFTBOX) : ClientCore.GameRecord.User.IntSecondGiftBox; }
        set { PlayerPrefs.SetInt(INTSECONDGIFTBOX, value); ClientCore.GameRecord.User.IntSecondGiftBox = value; }
    }

	public static string INTTHIRDGIFTBOX = "IntThirdGiftBox";
	public int IntThirdGiftBox
    {
        get { return PlayerPrefs.HasKey(INTTHIRDGIFTBOX) ? PlayerPrefs.GetInt(INTTHIRDGIFTBOX) : ClientCore.GameRecord.User.IntThirdGiftBox; }
        set { PlayerPrefs.SetInt(INTTHIRDGIFTBOX, value); ClientCore.GameRecord.User.IntThirdGiftBox = value; }
    }

	public static string INTWATCHVIDEO = "IntWatchVideo";
	/// <summary>
	/// IntWatchVideo, WatchVideoCount and WatchVideoTime are stored independently; nothing here
	/// keeps the count and the time in step.
	/// </summary>
	public int IntWatchVideo
    {
        get { return PlayerPrefs.HasKey(INTWATCHVIDEO) ? PlayerPrefs.GetInt(INTWATCHVIDEO) : ClientCore.GameRecord.User.IntWatchVideo; }
        set { PlayerPrefs.SetInt(INTWATCHVIDEO, value); ClientCore.GameRecord.User.IntWatchVideo = value; }
    }

	public static string WATCHVIDEOCOUNT = "WatchVideoCount";
	public int WatchVideoCount
    {
        get { return PlayerPrefs.HasKey(WATCHVIDEOCOUNT) ? PlayerPrefs.GetInt(WATCHVIDEOCOUNT) : ClientCore.GameRecord.User.WatchVideoCount; }
        set { PlayerPrefs.SetInt(WATCHVIDEOCOUNT, value); ClientCore.GameRecord.User.WatchVideoCount = value; }
    }
	public static string WATCHVIDEOTIME = "WatchVideoTime";
	public string WatchVideoTime
    {
        get { return PlayerPrefs.HasKey(WATCHVIDEOTIME) ? PlayerPrefs.GetString(WATCHVIDEOTIME) : ClientCore.GameRecord.User.WatchVideoTime; }
        set { PlayerPrefs.SetString(WATCHVIDEOTIME, value); ClientCore.GameRecord.User.WatchVideoTime = value; }
    }
	private static string NEXT_WATCH_VIDEO_TIME = "NextWatchVideoTime";
	public long nextWatchVideoTime
	{
		// Device-only, stored as a float and truncated to long on read; with no key
		// PlayerPrefs.GetFloat returns 0, so the value reads 0.
		get { return (long)PlayerPrefs.GetFloat(NEXT_WATCH_VIDEO_TIME); }
		set { PlayerPrefs.SetFloat(NEXT_WATCH_VIDEO_TIME, value); }
	}
	public static string ISWATCHVIDEO = "IsWatchVideo";
	public bool IsWatchVideo
	{
		get { return PlayerPrefs.HasKey(ISWATCHVIDEO) ? PlayerPrefs.GetInt(ISWATCHVIDEO) == 1 ? true : false : ClientCore.GameRecord.User.IsWatchVideo; }
		set { PlayerPrefs.SetInt(ISWATCHVIDEO, value == true ? 1 : 0); ClientCore.GameRecord.User.IsWatchVideo = value; }
	}
	#endregion

	public static string ACTIVEPLYAERDAY = "ActivePlayerDay";
	/// <summary>
	/// The constant is spelled ACTIVEPLYAERDAY, but values are saved under its text,
	/// ActivePlayerDay.
	/// </summary>
	public int ActivePlayerDay
    {
        get { return PlayerPrefs.HasKey(ACTIVEPLYAERDAY) ? PlayerPrefs.GetInt(ACTIVEPLYAERDAY) : ClientCore.GameRecord.User.ActivePlayerDay; }
        set { PlayerPrefs.SetInt(ACTIVEPLYAERDAY, value); ClientCore.GameRecord.User.ActivePlayerDay = value; }
    }
    public static string ISUPDATEVERSION = "IsUpdateVersion";
    public bool IsUpdateVersion
	{
		// Device-only: with no key it reads false, and the record is never consulted or updated.
		get { return (PlayerPrefs.HasKey(ISUPDATEVERSION)  ? PlayerPrefs.GetInt(ISUPDATEVERSION) == 1 ? 1 : 0 : 0) != 0; }
		set { PlayerPrefs.SetInt(ISUPDATEVERSION, value == true ? 1 : 0); }
	}

}
