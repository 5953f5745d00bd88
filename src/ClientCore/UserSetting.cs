/*
 * Keeps a player's saved progress, currencies, item counts, feature flags and timestamps in one
 * serializable UserData object, and exposes each field through a UserSetting property. Saving goes
 * through Format, which turns the whole UserData into JSON with Unity's JsonUtility. Loading goes
 * through Parse, which either replaces userData with the decoded object or resets it with Clear
 * when the text is empty or does not decode. Clear takes the starting stamina from row 1 of the
 * game config table and hands it to UserData.Clear, which resets a fixed subset of fields in
 * place. Most properties read and write one field directly. The exceptions: silver, linePower,
 * stamina and unlimitedStamina are stored as strings built by StringUtils, the item counts are
 * held at zero or above, and level, silver, linePower and stamina publish a Messenger notification
 * when their value changes.
 */
using System.Collections.Generic;
using UnityEngine;
using SharpCore.Messaging;
using System;
namespace ClientCore
{
    /// <summary>
    /// All state lives in the userData field, so replacing that one object, as Parse does, swaps
    /// every value at once. Because userData is public, callers can also reach fields that have no
    /// property here, such as diamond, EndPoint and LastCancelRateDay, by going through userData
    /// directly.
    /// </summary>
    public class UserSetting : ISettingInterface
    {
        /// <summary>
        /// Marked Serializable so JsonUtility can write and read it. Each public field becomes a
        /// JSON key spelled exactly like the field, so renaming a field means saved text written
        /// under the old name no longer fills it on load.
        /// </summary>
        [System.Serializable]
        public class UserData
        {
            /// <summary>
            /// List fields start as empty lists rather than null, so a fresh object can be added to
            /// without a null check.
            /// </summary>
            public List<int> propsHaveBuy = new List<int>();
            /// <summary>
            /// Written by Clear from SystemTime's ServerTime as a long. It is not tied to
            /// DateTime.Now like the string time fields further down.
            /// </summary>
            public long staminaLastTime;

            /// <summary>
            /// Kept as an int rather than a bool; Clear sets it back to 0.
            /// </summary>
            public int staminaIsInfinite = 0;
            /// <summary>
            /// The six item counts are plain ints here, and the matching UserSetting properties
            /// clamp them at zero. Clear resets only itemZhaDanCount, itemZhaYaoCount,
            /// itemCaihongCount and itemChuiziCount, so itemSwitchCount and itemBigHammerCount keep
            /// their values through a reset.
            /// </summary>
            public int itemZhaDanCount = 0;
            public int itemZhaYaoCount = 0;
            public int itemCaihongCount = 0;
            public int itemChuiziCount = 0;
            public int itemSwitchCount = 0;
            public int itemBigHammerCount = 0;

            /// <summary>
            /// These currency-like values are kept as strings. The constructor's Clear call
            /// overwrites diamond, silver, stamina, linePower and unlimitedStamina with
            /// StringUtils.IntToBase64String output, so the "0" literals here are replaced before
            /// the object is used. The UserSetting properties turn the strings back into ints with
            /// StringUtils.Base64StringToInt.
            /// </summary>
            public string diamond = "0";
            /// <summary>
            /// Clear also sets this back to 1. Writes made here or through Clear skip the stats
            /// call and ChangeLevel message that the UserSetting.level setter sends.
            /// </summary>
            public int level = 1;
            public string silver = "0";
            public string stamina = "0";
            public string linePower = "0";
            public string unlimitedStamina = "0";

            /// <summary>
            /// Clear resets progressPlot, currentPoint, finishPoint and currentProgress. It leaves
            /// ExtraprogressPlot, currentPointextra and finishextraPoint as they are, so the extra
            /// track survives a reset.
            /// </summary>
            public int progressPlot = 0;
            public int ExtraprogressPlot = 0;
            public List<int> currentPoint = new List<int>();
            public List<int> currentPointextra = new List<int>();
            public List<int> finishPoint = new List<int>();
            public List<int> finishextraPoint = new List<int>();
            public int currentProgress = 0;
            /// <summary>
            /// Starts at 1, and Clear puts it back to 1 rather than 0.
            /// </summary>
            public int OnDay = 1;
            public List<int> DailyLoginData = new List<int>();
            public int stuckCount = 0;
            public int purchaseCount = 0;
            public int buyHeartCount = 0;
            /// <summary>
            /// The initializer stores the local time as text from DateTime.Now.ToString(), whose
            /// format follows the current culture. Clear then sets it to string.Empty, so a freshly
            /// constructed UserData holds an empty myTime rather than a time.
            /// </summary>
            public string myTime = System.DateTime.Now.ToString();
            public int ThroughCount = 0;
            public int FoodOverLevel = 0;

            public int lastDay = 0;
            public int DailyUpdate = 0;
            public int IsFinishGuide = 0;
            public int PlayerAbility = 0;
            public int ContinuousPassLevels = 0;
            public int ContinuousFailLevels = 0;
            /// <summary>
            /// Starts at -2 and is not touched by Clear, so a reset keeps whatever guide value is
            /// already stored.
            /// </summary>
            public int GuideID = -2;

            /// <summary>
            /// Clear empties LargeMapData but leaves NormalLargeMapData unchanged.
            /// </summary>
            public List<int> LargeMapData = new List<int>();
            public List<int> NormalLargeMapData = new List<int>();

            /// <summary>
            /// Clear replaces HaveBuyID, fBRequestId and fBSendId with new empty lists; fbGetId is
            /// not reset.
            /// </summary>
            public List<int> HaveBuyID = new List<int>();
            public List<string> fBRequestId = new List<string>();
            public List<string> fBSendId = new List<string>();
            public List<string> fbGetId = new List<string>();

            /// <summary>
            /// The UserSetting property for this field is CloudOfLargeMapData, but the field
            /// spelling ending in Date is what appears as the JSON key.
            /// </summary>
            public List<int> CloudOfLargeMapDate = new List<int>();
            public List<int> UnlockFoods = new List<int>();

            /// <summary>
            /// JsonUtility writes a Vector3 as its x, y and z values. This starting position is not
            /// reset by Clear.
            /// </summary>
            public Vector3 mariaposition = new Vector3(-14.39f, 0, 9.65f);
            /// <summary>
            /// Has no initializer, so it is null on a new object until something assigns it.
            /// </summary>
            public string mariaPositiontemp;
            /// <summary>
            /// Rotation is held as text, defaulting to three numbers separated by '|'. The property
            /// hands back this raw string, so any reader has to split it itself.
            /// </summary>
            public string mariaRotation = "0|225|0";
            public int mariaState;
            public string playerName = string.Empty;
            public string DogName = "Malamute";
            /// <summary>
            /// Exposed as MariaInRestaurantNow; starts at 1 and is not reset by Clear.
            /// </summary>
            public int mariaInResNow = 1;

            /// <summary>
            /// Starts at 169 and keeps its value through Clear.
            /// </summary>
            public int BrunoInstrumentType = 169;
            public int IsFinishDrama = 0;
            public int IntFinishDrama;

            /// <summary>
            /// From here down, Clear touches nothing except foodTime. A reset therefore keeps every
            /// flag, counter, list and time string below at its current value.
            /// </summary>
            public bool IsDay = false;
            public bool IsFirstTime = true;
            public int NewLuckly = 0;
            public int NewFirstLuckly = 0;
            /// <summary>
            /// Each time field initialized from DateTime.Now.ToString() takes the local time at the
            /// moment the object is constructed, in the current culture's format. Parsing it back
            /// into a DateTime needs culture settings that read that same format.
            /// </summary>
            public string LastDayTime = System.DateTime.Now.ToString();
            public int NewDailyLogin = 0;
            public bool IsGetReward = false;
            public int NewFoodActive = 0;


            /// <summary>
            /// A bool, unlike the int-valued IsFinishGuide and IsFinishDrama flags above, so the
            /// JSON holds true or false here.
            /// </summary>
            public bool IsFoodActiveOpen = false;
            public bool IsFirstFood = true;
            public string FoodActivityTime = System.DateTime.Now.ToString();
            /// <summary>
            /// Floats, so the stored progress can hold fractions, unlike the int counters nearby.
            /// </summary>
            public float FoodProgress = 0.0f;
            public float FoodLastProgress = 0.0f;

            public bool IsJuiceActiveOpen = false;
            public string LastJuiceTime = System.DateTime.Now.ToString();
            /// <summary>
            /// The field keeps the spelling JusicCheckTime; the property uses the same name, and so
            /// does the JSON key.
            /// </summary>
            public string JusicCheckTime = System.DateTime.Now.ToString();
            public int JuiceHasCollect = 0;


            public bool ActivityRed = false;
            public string ShowActivity = string.Empty;


            /// <summary>
            /// Plain flag and level number with defaults false and 0; nothing in this class reads
            /// them.
            /// </summary>
            public bool LoadTest = false;
            public int LoadTestLevel = 0;


            /// <summary>
            /// Both default to true, so a new player starts with music and sound on until a setter
            /// changes them.
            /// </summary>
            public bool IsMusicOpen = true;
            public bool isSoundOpen = true;

            public bool IsFirstGiftBox = false;
            public bool IsSecondGiftBox = false;
            public bool IsThirdGiftBox = false;
            public bool IsShowGiftBox = false;
            /// <summary>
            /// Int companions to the three gift box bools above; each starts at 0.
            /// </summary>
            public int IntFirstGiftBox = 0;
            public int IntSecondGiftBox = 0;
            public int IntThirdGiftBox = 0;

            public bool IsRateUs = false;
            public bool IsHaveRate = false;
            public int IntRateUs = 0;
            /// <summary>
            /// Has no UserSetting property, so it is reachable only through userData.
            /// </summary>
            public int LastCancelRateDay = 0;

            public int IntWatchVideo = 0;
            public int WatchVideoCount = 0;
            public string WatchVideoTime = System.DateTime.Now.ToString();
            public bool IsWatchVideo = false;
            /// <summary>
            /// A float, so fractional amounts are kept exactly as assigned.
            /// </summary>
            public float GoldPayCount = 0.0f;


            public int ActivePlayerDay = 0;

            /// <summary>
            /// These two have no initializer, so each is null on a fresh object.
            /// playGameAdLastOpenTime is exposed as PlayGameAdLastOpenTime.
            /// </summary>
            public string LastInsertTime;
            public string playGameAdLastOpenTime;
            public int giftType = 0;
            public bool IsNewPlayer = false;


            public int IntUpdateProfits = 0;
            public bool IsFirstProfits = true;
            public int IntProfitsCount = 0;
            public bool IsProfitsTime = false;


            /// <summary>
            /// Ad counters all start at 0, and none is reset by Clear.
            /// </summary>
            public int IntDoubleCount = 0;
            public int ShowlevelAdCount = 0;
            public bool InsertAd = false;
            public int ShowRandomAdCount = 0;
            public int ShowAddStepAdCount = 0;
            public int ShowTryDaoju = 0;
            public int ShowFreeStaminAdCount = 0;
            public bool IsJudgeTwelve = false;
            public bool IsJudgeZero = false;
            public int ShowDoubleBonousCount = 0;
            /// <summary>
            /// Has no initializer, so it starts at 0. It is exposed as PreviousLevel and is not
            /// updated by the level setter.
            /// </summary>
            public int previousLevel;
            public bool IsVictory = false;

            public bool IsFirstTimeOpen = true;
            public bool IsFirstLoginFB = true;

            public bool IsFollowToFb = false;

            /// <summary>
            /// Starts at 0 and is changed only through its property; Clear leaves it as it is.
            /// </summary>
            public int versionCode = 0;
            public int IntFirstLuck = 0;
            public int IntSecondLuck = 0;
            public bool IsFirstLuck = false;
            public bool IsSecndLuck = false;
            public bool IsShowLuck = false;

            /// <summary>
            /// The guide flags pair an Is and a Has flag for each of three item kinds, and all six
            /// default to true.
            /// </summary>
            public bool IsZDItmesGuide = true;
            public bool HasZDItemsGuide = true;
            public bool IsChItmesGuide = true;
            public bool HasChItemsGuide = true;
            public bool IsZYItmesGuide = true;
            public bool HasZYItemsGuide = true;

            /// <summary>
            /// Shop purchase lists start empty and keep their contents through Clear.
            /// </summary>
            public List<int> BuyGiftInShop = new List<int>();
            public List<int> BuyGoldInShop = new List<int>();

            public bool IsShowFreeStaminAd = true;
            public bool IsShowDoubleBonous = true;

            public bool IsOpenFaceBook = true;

            public bool IsOpenRemoveAdsGift = true;
            public bool IsGetStartProp = false;
            public bool IsOpenStartProp = false;


            /// <summary>
            /// Guide completion flags for individual levels; all start false.
            /// </summary>
            public bool IsFinishLevelTwoGuide = false;
            public bool IsFinishLevelThreeGuide = false;
            public bool IsFinishLevelFourGuide = false;
            public bool IsFinishLevelFiveGuide = false;

            public bool IsDailyPopPhysicsGift = true;
            public bool IsBuyRemoveAdsGift = false;
            public int RemoveAdsGiftClickCount = 0;
            public int ShowRemoveAdsGiftCount = 0;
            public int ShowBuyRemoveAdsCount = 0;
            public int ClickBuyRemoveAdsCount = 0;

            public bool Login = false;
            public bool BuyFiveSteps = false;
            public int RetryCount = 0;
            public bool LoadAd = false;
            /// <summary>
            /// No initializer, so LastAdTime starts null, unlike the time strings that take
            /// DateTime.Now.
            /// </summary>
            public string LastAdTime;
            /// <summary>
            /// Starts at 5 and is not reset by Clear.
            /// </summary>
            public int leftAllTargetNum = 5;

            public bool WhetherInShopBuy = false;
            public int DiminiRank = 0;
            public bool IsFirstDayLoginIn = false;
            public int PlayInsertAdsCount = 0;

            /// <summary>
            /// Starts null; the login counter beside it starts at 0.
            /// </summary>
            public string LastLoginTime;
            public int UserLoginCount = 0;
            public int totalFailedCount = 0;

            /// <summary>
            /// Exposed under the different name hasShowBuyFiveStepOff, while the JSON key keeps
            /// this field's name.
            /// </summary>
            public bool hasShowBuyStepsOff = false;

            public bool LaunchGoldTestMode = false;

            public bool LaunchGetDirTest = false;

            public int lastFestivalOpenWeek = 0;

            public bool isFoodOpen = false;

            /// <summary>
            /// Three points start at the origin, and EndPoint starts at a fixed vector. EndPoint
            /// has no UserSetting property.
            /// </summary>
            public Vector3 MiddlePoint = Vector3.zero;
            public Vector3 StartPoint = Vector3.zero;
            public Vector3 EndPoint = new Vector3(-8.7f, 1.2f, 0f);
            public Vector3 TargetPoint = Vector3.zero;

            /// <summary>
            /// Starts at 3 and has a matching SeekRange property.
            /// </summary>
            public int SeekRange = 3;
            /// <summary>
            /// The only time field below the flags section that Clear rewrites, setting it again to
            /// DateTime.Now as text.
            /// </summary>
            public string foodTime = System.DateTime.Now.ToString();
            public string MachineCoolingTime = System.DateTime.Now.ToString();
            public bool IsFirstOpenMachine = true;
            public string MachineOpenTime = System.DateTime.Now.ToString();
            public int OpenMachineTimeType = 0;
            public bool IsOpenMachine = false;
            public bool IsOpenShop = false;
            public int IntOpenShopTime = 0;
            /// <summary>
            /// Exposed as IsOpenGoldPack, though the JSON key stays IsOpenGoldGift.
            /// </summary>
            public bool IsOpenGoldGift = false;
            public bool selfShowGoldPack = false;
            public string GoldGiftTime = System.DateTime.Now.ToString();

            public bool selfShowSpecialPack = false;
            public bool IsHolidayGiftOpen = false;
            public int IntHolidayGiftCount = 0;
            /// <summary>
            /// HolidayOpenTime, HolidayGiftEndTime, BeginnerGiftOpenTime and BeginnerGiftEndTime
            /// have no initializer, so each starts null.
            /// </summary>
            public string HolidayOpenTime;

            public bool IsInitShowHoliday = false;
            public string HolidayGiftEndTime;
            public bool IsFirstOpenBeginnerGift = true;
            public bool IsOpenBeginnerGift = false;
            public string BeginnerGiftOpenTime;
            public string BeginnerGiftEndTime;

            /// <summary>
            /// Starts empty and is exposed as HolidayGift; the setter replaces the whole list.
            /// </summary>
            public List<int> HolidayGift = new List<int>();
            public string GiftIsOpenTime;
            public int HolidayPriceCount = 0;
            public bool IsShowSecondHoliday = false;
            public string HolidayGiftTime = System.DateTime.Now.ToString();

            /// <summary>
            /// Exposed as PiggyOpenTime and PiggyEndTime; the field spelled PiggtGiftEndTime is
            /// what the JSON uses.
            /// </summary>
            public string PiggyGiftOpenTime;
            public string PiggtGiftEndTime;
            public bool IsDemoMode = false;

            public bool IsOpenPiggyGiftSecond = false;
            public string BeginnerGiftCountDownTime = System.DateTime.Now.ToString();
            public bool OpenPiggyGift = false;
            public string LastPiggyGiftOpenTime;
            /// <summary>
            /// Starts at 3021 and changes only when a setter assigns it.
            /// </summary>
            public int PiggyCurrentPriceLevel = 3021;
            public int PiggyGoldNum = 0;

            public bool IsTriggerThree = false;
            public bool IsTriggerSix = false;
            public bool IsFirstProfitsGuide = true;
            public bool OpenModifyRatio = false;
            public int PreviousMoney = 0;
            public bool IsFirstOpenPiggy = false;

            /// <summary>
            /// Exposed as IsOpenSpecialPack and SpecialPackUpdateTime. The field names keep the
            /// Park spelling, which is also the JSON key, and SpecialParkUpdatetime starts null.
            /// </summary>
            public bool IsOpenSpecialPark = false;
            public string SpecialParkTime = System.DateTime.Now.ToString();
            public string SpecialParkUpdatetime;

            /// <summary>
            /// Runs after every field initializer, so Clear(5) overrides the initial values of the
            /// fields it touches. It uses a fixed 5, not the config value that UserSetting.Clear
            /// looks up. It also reads TSingleton&lt;SystemTime&gt;.Singleton, so building a
            /// UserData, including the one created for UserSetting.userData, depends on that
            /// singleton being usable.
            /// </summary>
            public UserData()
            {
                Clear(5);
            }

            /// <summary>
            /// Resets the record in place. Each list it touches is replaced with a new empty list
            /// rather than cleared, so a list reference taken earlier keeps its old contents and is
            /// no longer the stored one. Fields not named here keep whatever value they had.
            /// Example: Clear(5) leaves level at 1, the four reset item counts at 0, and stamina
            /// holding the IntToBase64String form of 5.
            /// </summary>
            public void Clear(int stamina)
            {
                // The this. prefix is required because the parameter named stamina hides the field
                // of the same name.
                this.stamina = StringUtils.IntToBase64String(stamina);
                unlimitedStamina = StringUtils.IntToBase64String(0);
                // Restarts the stamina clock from the server time, not the local clock used by the
                // string time fields.
                staminaLastTime = TSingleton<SystemTime>.Singleton.ServerTime;
                level = 1;
                diamond = StringUtils.IntToBase64String(0);
                silver = StringUtils.IntToBase64String(0);
                linePower = StringUtils.IntToBase64String(0);
                propsHaveBuy = new List<int>();

                staminaIsInfinite = 0;
                itemZhaDanCount = 0;
                itemZhaYaoCount = 0;
                itemCaihongCount = 0;
                itemChuiziCount = 0;

                progressPlot = 0;
                currentPoint = new List<int>();
                finishPoint = new List<int>();
                currentProgress = 0;
                OnDay = 1;
                DailyLoginData = new List<int>();
                stuckCount = 0;
                // Unlike foodTime a few lines down, myTime is emptied rather than set to the
                // current time.
                myTime = string.Empty;
                ThroughCount = 0;
                FoodOverLevel = 0;
                foodTime = System.DateTime.Now.ToString();

                LargeMapData = new List<int>();
                HaveBuyID = new List<int>();
                fBRequestId = new List<string>();
                fBSendId = new List<string>();

                // The last reset; none of the fields after DailyUpdate in the declaration order
                // are touched here except foodTime.
                DailyUpdate = 0;
            }
        }


        /// <summary>
        /// Created when UserSetting is constructed, which already runs UserData's Clear(5). A
        /// successful Parse replaces this object as a whole, so callers should read through this
        /// field each time rather than keep the old object.
        /// </summary>
        public UserData userData = new UserData();
        public UserSetting()
        {
        }

        /// <summary>
        /// Checks ContainsRow before indexing, so a config without row 1 still produces a starting
        /// stamina of 5. The existing userData is then reset in place. Example: with m_InitStamina
        /// of 10 in row 1, stamina is stored as the encoded 10 and level returns to 1. Because
        /// UserData.Clear writes fields directly, no ChangeLevel, ChangeStamina or ChangeGold
        /// message and no SetUserLevel call follow a reset.
        /// </summary>
        public void Clear()
        {
            if (TSingleton<TableDB>.Singleton.GameCofnigTable.ContainsRow(1))
            {
                userData.Clear(TSingleton<TableDB>.Singleton.GameCofnigTable[1].m_InitStamina);
            }
            else
            {
                userData.Clear(5);
            }
        }

        /// <summary>
        /// Serializes the current userData with JsonUtility.ToJson. Keys are field names, not
        /// property names, so the output contains names like CloudOfLargeMapDate and
        /// hasShowBuyStepsOff. Parse reads the same shape back.
        /// </summary>
        public string Format()
        {
            return JsonUtility.ToJson(userData);
        }

        /// <summary>
        /// Null or empty input resets the present object in place. A null result from FromJson logs
        /// an error and starts over from a new object. Any other result replaces userData with the
        /// decoded object.
        /// </summary>
        public void Parse(string s)
        {
            // With no saved text, the existing object is reset rather than replaced, so fields
            // Clear does not touch keep their current values.
            if (string.IsNullOrEmpty(s))
            {
                Clear();
            }
            else
            {
                var info = JsonUtility.FromJson<UserData>(s);
                if (info == null)
                {
                    ToolsFunctions.LogError("load user data error!");
                    // A new object is built before Clear so that fields Clear skips also return to
                    // their defaults instead of carrying values from the old object. Clear then
                    // swaps the constructor's stamina of 5 for the config table value.
                    userData = new UserData();
                    Clear();
                }
                else
                {
                    // The previous object, and any list obtained from it, is dropped here; later
                    // reads through the properties see the decoded values.
                    userData = info;
                }
            }
        }

        /// <summary>
        /// List properties return the stored list itself, so Add or Remove on the result changes
        /// the saved data directly, while the setter swaps in the list object it is given. A list
        /// held from before Parse or Clear is no longer the one stored.
        /// </summary>
        public List<int> propsHaveBuy
        {
            get
            {
                return userData.propsHaveBuy;
            }
            set
            {
                userData.propsHaveBuy = value;
            }
        }

        public int versionCode
        {
            get
            {
                return userData.versionCode;
            }
            set
            {
                userData.versionCode = value;
            }
        }

        /// <summary>
        /// Same live-list behaviour as propsHaveBuy; Clear replaces this list with a new empty one.
        /// </summary>
        public List<int> currentPoint
        {
            get
            {
                return userData.currentPoint;
            }
            set
            {
                userData.currentPoint = value;
            }
        }

        /// <summary>
        /// Backed by the field currentPointextra, and that spelling, not this property name, is the
        /// JSON key. Clear does not reset it.
        /// </summary>
        public List<int> currentPointExtra
        {
            get
            {
                return userData.currentPointextra;
            }
            set
            {
                userData.currentPointextra = value;
            }
        }

        public List<int> finishPoint
        {
            get
            {
                return userData.finishPoint;
            }
            set
            {
                userData.finishPoint = value;
            }
        }

        /// <summary>
        /// Backed by finishextraPoint, which Clear leaves untouched.
        /// </summary>
        public List<int> finishExtraPoint
        {
            get
            {
                return userData.finishextraPoint;
            }
            set
            {
                userData.finishextraPoint = value;
            }
        }

        public int stuckCount
        {
            get
            {
                return userData.stuckCount;
            }
            set
            {
                userData.stuckCount = value;
            }
        }

        public int purchaseCount
        {
            get
            {
                return userData.purchaseCount;
            }
            set
            {
                userData.purchaseCount = value;
            }
        }

        /// <summary>
        /// Stores the new value and, only when it differs from the old one, reports it to
        /// StatManager and then publishes ChangeLevel with this UserSetting as the payload.
        /// Example: with level at 4, setting 4 does nothing further; setting 5 runs SetUserLevel(5)
        /// before subscribers get the message.
        /// </summary>
        public int level
        {
            get
            {
                return userData.level;
            }
            set
            {
                // The old value is captured through the getter before the write so the comparison
                // below can see both the old and new values.
                int levelTemp = level;
                userData.level = value;
                if (levelTemp != level)
                {
                    StatManager.instance.SetUserLevel(level);
                    Messenger.Default.Publish("ChangeLevel", this);
                }
            }
        }

        /// <summary>
        /// Property name GiftType maps to the field giftType.
        /// </summary>
        public int GiftType
        {
            get
            {
                return userData.giftType;
            }
            set
            {
                userData.giftType = value;
            }
        }

        public int SeekRange
        {
            get
            {
                return userData.SeekRange;
            }
            set
            {
                userData.SeekRange = value;
            }
        }

        public int progressPlot
        {
            get
            {
                return userData.progressPlot;
            }
            set
            {
                userData.progressPlot = value;
            }
        }

        public int currentProgress
        {
            get
            {
                return userData.currentProgress;
            }
            set
            {
                userData.currentProgress = value;
            }
        }

        public int ExtraprogressPlot
        {
            get
            {
                return userData.ExtraprogressPlot;
            }
            set
            {
                userData.ExtraprogressPlot = value;
            }
        }
        /// <summary>
        /// Each read decodes the stored string with Base64StringToInt. The setter compares against
        /// the decoded current value and only on a difference re-encodes and publishes ChangeGold;
        /// an equal write leaves the string untouched and sends nothing. Example: with silver at
        /// 100, setting 100 sends nothing, while setting 150 stores the encoded 150 and sends one
        /// ChangeGold.
        /// </summary>
        public int silver
        {
            get
            {
                return StringUtils.Base64StringToInt(userData.silver);
            }
            set
            {
                if (value != silver)
                {
                    userData.silver = StringUtils.IntToBase64String(value);
                    Messenger.Default.Publish("ChangeGold", this);
                }
            }
        }

        /// <summary>
        /// Same compare-then-write pattern as silver, publishing ChangeAP instead of ChangeGold.
        /// </summary>
        public int linePower
        {
            get
            {
                return StringUtils.Base64StringToInt(userData.linePower);
            }
            set
            {
                if (value != linePower)
                {
                    userData.linePower = StringUtils.IntToBase64String(value);
                    Messenger.Default.Publish("ChangeAP", this);
                }
            }
        }

        /// <summary>
        /// Unlike silver, this setter always re-encodes and stores the value, and only the message
        /// depends on a change.
        /// </summary>
        public int stamina
        {
            get
            {
                return StringUtils.Base64StringToInt(userData.stamina);
            }
            set
            {
                // The comparison is taken before the write because afterwards the getter would
                // already return the new value and changed would always be false.
                bool changed = value != stamina;
                userData.stamina = StringUtils.IntToBase64String(value);
                if (changed)
                {
                    Messenger.Default.Publish("ChangeStamina", this);
                }
            }
        }

        /// <summary>
        /// A raw long with no encoding and no message; Clear sets it from the server time.
        /// </summary>
        public long staminaLastTime
        {
            get
            {
                return userData.staminaLastTime;
            }
            set
            {
                userData.staminaLastTime = value;
            }
        }

        /// <summary>
        /// Encoded the same way as stamina, but with no change check and no Messenger message.
        /// </summary>
        public int unlimitedStamina
        {
            get
            {
                return StringUtils.Base64StringToInt(userData.unlimitedStamina);
            }
            set
            {
                userData.unlimitedStamina = StringUtils.IntToBase64String(value);
            }
        }

        public int staminaIsInfinite
        {
            get
            {
                return userData.staminaIsInfinite;
            }
            set
            {
                userData.staminaIsInfinite = value;
            }
        }

        /// <summary>
        /// The getter repairs a negative stored count to 0 in userData before returning it, so just
        /// reading can change what Format writes next. The setter clamps negatives to 0. Example:
        /// with 3 items, assigning 3 - 5 passes -2 and stores 0. Count changes publish no message.
        /// </summary>
        public int itemZhaDanCount
        {
            get
            {
                if (userData.itemZhaDanCount < 0) userData.itemZhaDanCount = 0;
                return userData.itemZhaDanCount;
            }
            set
            {
                if (value < 0)
                    userData.itemZhaDanCount = 0;
                else
                    userData.itemZhaDanCount = value;
            }
        }

        /// <summary>
        /// Same zero clamp on read and write as itemZhaDanCount.
        /// </summary>
        public int itemZhaYaoCount
        {
            get
            {
                if (userData.itemZhaYaoCount < 0) userData.itemZhaYaoCount = 0;
                return userData.itemZhaYaoCount;
            }
            set
            {
                if (value < 0)
                    userData.itemZhaYaoCount = 0;
                else
                    userData.itemZhaYaoCount = value;
            }
        }

        /// <summary>
        /// Same zero clamp as the other item counts; Clear sets this one back to 0.
        /// </summary>
        public int itemCaihongCount
        {
            get
            {
                if (userData.itemCaihongCount < 0) userData.itemCaihongCount = 0;
                return userData.itemCaihongCount;
            }
            set
            {
                if (value < 0)
                    userData.itemCaihongCount = 0;
                else
                    userData.itemCaihongCount = value;
            }
        }
        /// <summary>
        /// Same zero clamp; this is the last of the four counts that Clear resets.
        /// </summary>
        public int itemChuiziCount
        {
            get
            {
                if (userData.itemChuiziCount < 0) userData.itemChuiziCount = 0;
                return userData.itemChuiziCount;
            }
            set
            {
                if (value < 0)
                    userData.itemChuiziCount = 0;
                else
                    userData.itemChuiziCount = value;
            }
        }

        /// <summary>
        /// Zero clamp as above; Clear does not reset this count.
        /// </summary>
        public int itemSwitchCount
        {
            get
            {
                if (userData.itemSwitchCount < 0) userData.itemSwitchCount = 0;
                return userData.itemSwitchCount;
            }
            set
            {
                if (value < 0)
                    userData.itemSwitchCount = 0;
                else
                    userData.itemSwitchCount = value;
            }
        }

        /// <summary>
        /// Zero clamp as above; like itemSwitchCount, it keeps its value through Clear.
        /// </summary>
        public int itemBigHammerCount
        {
            get
            {
                if (userData.itemBigHammerCount < 0) userData.itemBigHammerCount = 0;
                return userData.itemBigHammerCount;
            }
            set
            {
                if (value < 0)
                    userData.itemBigHammerCount = 0;
                else
                    userData.itemBigHammerCount = value;
            }
        }

        public int OnDay
        {
            get
            {
                return userData.OnDay;
            }
            set
            {
                userData.OnDay = value;
            }
        }
        /// <summary>
        /// Live list; Clear replaces it with a new empty list.
        /// </summary>
        public List<int> DailyLoginData
        {
            get
            {
                return userData.DailyLoginData;
            }
            set
            {
                userData.DailyLoginData = value;
            }
        }

        /// <summary>
        /// Holds culture-formatted time text or, right after Clear, an empty string.
        /// </summary>
        public string myTime
        {
            get
            {
                return userData.myTime;
            }
            set
            {
                userData.myTime = value;
            }
        }

        public int ThroughCount
        {
            get
            {
                return userData.ThroughCount;
            }
            set
            {
                userData.ThroughCount = value;
            }
        }

        public int FoodOverLevel
        {
            get
            {
                return userData.FoodOverLevel;
            }
            set
            {
                userData.FoodOverLevel = value;
            }
        }

        /// <summary>
        /// Holds DateTime.Now text in the current culture's format, refreshed by Clear.
        /// </summary>
        public string foodTime
        {
            get
            {
                return userData.foodTime;
            }
            set
            {
                userData.foodTime = value;
            }
        }

        /// <summary>
        /// Maps to the lower-case field lastFestivalOpenWeek.
        /// </summary>
        public int LastFestivalOpenWeek
        {
            get
            {
                return userData.lastFestivalOpenWeek;
            }
            set
            {
                userData.lastFestivalOpenWeek = value;
            }
        }
        public List<int> LargeMapData
        {
            get { return userData.LargeMapData; }
            set { userData.LargeMapData = value; }
        }

        /// <summary>
        /// Unlike LargeMapData just above, this list survives Clear.
        /// </summary>
        public List<int> NormalLargeMapData
        {
            get { return userData.NormalLargeMapData; }
            set { userData.NormalLargeMapData = value; }
        }

        public List<int> UnlockFoods
        {
            get { return userData.UnlockFoods; }
            set { userData.UnlockFoods = value; }
        }

        /// <summary>
        /// Backed by the field CloudOfLargeMapDate, so the saved key differs from this property
        /// name.
        /// </summary>
        public List<int> CloudOfLargeMapData
        {
            get { return userData.CloudOfLargeMapDate; }
            set { userData.CloudOfLargeMapDate = value; }
        }

        public List<int> HaveBuyID
        {
            get { return userData.HaveBuyID; }
            set { userData.HaveBuyID = value; }
        }

        public int buyHeartCount
        {
            get { return userData.buyHeartCount; }
            set { userData.buyHeartCount = value; }
        }

        public int lastDay
        {
            get { return userData.lastDay; }
            set { userData.lastDay = value; }
        }
        /// <summary>
        /// Live list of strings; Clear replaces it with a new empty list.
        /// </summary>
        public List<string> FBRequestId
        {
            get
            {
                return userData.fBRequestId;
            }

            set
            {
                userData.fBRequestId = value;
            }
        }
        public List<string> FBSendId
        {
            get
            {
                return userData.fBSendId;
            }

            set
            {
                userData.fBSendId = value;
            }
        }

        /// <summary>
        /// Backed by fbGetId, which Clear does not reset, unlike FBRequestId and FBSendId.
        /// </summary>
        public List<string> FBGetId
        {
            get
            {
                return userData.fbGetId;
            }

            set
            {
                userData.fbGetId = value;
            }
        }

        public int DailyUpdate
        {
            get
            {
                return userData.DailyUpdate;
            }
            set
            {
                userData.DailyUpdate = value;
            }
        }

        /// <summary>
        /// Defaults to -2 and keeps its value through Clear.
        /// </summary>
        public int GuideID
        {
            get
            {
                return userData.GuideID;
            }
            set
            {
                userData.GuideID = value;
            }
        }

        /// <summary>
        /// An int, not a bool, so callers compare numbers here.
        /// </summary>
        public int IsFinishGuide
        {
            get
            {
                return userData.IsFinishGuide;
            }
            set
            {
                userData.IsFinishGuide = value;
            }
        }

        public int PlayerAbility
        {
            get { return userData.PlayerAbility; }
            set { userData.PlayerAbility = value; }
        }

        public int ContinuousPassLevels
        {
            get
            {
                return userData.ContinuousPassLevels;
            }
            set
            {
                userData.ContinuousPassLevels = value;
            }
        }

        public int ContinuousFailLevels
        {
            get { return userData.ContinuousFailLevels; }
            set { userData.ContinuousFailLevels = value; }
        }

        /// <summary>
        /// Vector3 is a struct, so the getter returns a copy. Changing x on the result does not
        /// touch userData; the whole vector has to be assigned back through the setter.
        /// </summary>
        public Vector3 mariaposition
        {
            get { return userData.mariaposition; }
            set { userData.mariaposition = value; }
        }

        /// <summary>
        /// Returns null until something stores a value, because the field has no initializer.
        /// </summary>
        public string mariaPositiontemp
        {
            get { return userData.mariaPositiontemp; }
            set { userData.mariaPositiontemp = value; }
        }

        /// <summary>
        /// Returns the raw '|'-separated text; no parsing happens here.
        /// </summary>
        public string mariaRotation
        {
            get { return userData.mariaRotation; }
            set { userData.mariaRotation = value; }
        }

        public int mariaState
        {
            get { return userData.mariaState; }
            set { userData.mariaState = value; }
        }

        public string playerName
        {
            get { return userData.playerName; }
            set { userData.playerName = value; }
        }

        public string DogName
        {
            get { return userData.DogName; }
            set { userData.DogName = value; }
        }

        /// <summary>
        /// Maps to the field mariaInResNow.
        /// </summary>
        public int MariaInRestaurantNow
        {
            get { return userData.mariaInResNow; }
            set { userData.mariaInResNow = value; }
        }

        public int BrunoInstrumentType
        {
            get
            {
                return userData.BrunoInstrumentType;
            }
            set
            {
                userData.BrunoInstrumentType = value;
            }
        }

        /// <summary>
        /// IsFinishDrama and IntFinishDrama are both ints; the latter has no initializer and starts
        /// at 0.
        /// </summary>
        public int IsFinishDrama
        {
            get { return userData.IsFinishDrama; }
            set { userData.IsFinishDrama = value; }
        }

        public int IntFinishDrama
        {
            get { return userData.IntFinishDrama; }
            set { userData.IntFinishDrama = value; }
        }

        public bool IsDay
        {
            get { return userData.IsDay; }
            set { userData.IsDay = value; }
        }

        public bool IsFirstTime
        {
            get { return userData.IsFirstTime; }
            set { userData.IsFirstTime = value; }
        }

        public int NewLuckly
        {
            get { return userData.NewLuckly; }
            set { userData.NewLuckly = value; }
        }

        public int NewFirstLuckly
        {
            get
            {
                return userData.NewFirstLuckly;
            }
            set
            {
                userData.NewFirstLuckly = value;
            }
        }

        public int NewDailyLogin
        {
            get { return userData.NewDailyLogin; }
            set { userData.NewDailyLogin = value; }
        }

        /// <summary>
        /// The default is the construction-time local clock in the current culture's format.
        /// </summary>
        public string LastDayTime
        {
            get { return userData.LastDayTime; }
            set { userData.LastDayTime = value; }
        }

        public bool IsGetReward
        {
            get { return userData.IsGetReward; }
            set { userData.IsGetReward = value; }
        }

        public int NewFoodActive
        {
            get { return userData.NewFoodActive; }
            set { userData.NewFoodActive = value; }
        }

        public bool IsFoodActiveOpen
        {
            get
            {
                return userData.IsFoodActiveOpen;
            }
            set
            {
                userData.IsFoodActiveOpen = value;
            }
        }

        public bool IsFirstFood
        {
            get { return userData.IsFirstFood; }
            set { userData.IsFirstFood = value; }
        }

        public string FoodActivityTime
        {
            get { return userData.FoodActivityTime; }
            set { userData.FoodActivityTime = value; }
        }

        /// <summary>
        /// Float progress value, stored and returned without rounding.
        /// </summary>
        public float FoodProgress
        {
            get { return userData.FoodProgress; }
            set { userData.FoodProgress = value; }
        }

        public float FoodLastProgress
        {
            get { return userData.FoodLastProgress; }
            set { userData.FoodLastProgress = value; }
        }

        public bool IsJuiceActiveOpen
        {
            get { return userData.IsJuiceActiveOpen; }
            set { userData.IsJuiceActiveOpen = value; }
        }

        public string LastJuiceTime
        {
            get { return userData.LastJuiceTime; }
            set { userData.LastJuiceTime = value; }
        }

        /// <summary>
        /// Name spelled JusicCheckTime in both the property and the field.
        /// </summary>
        public string JusicCheckTime
        {
            get { return userData.JusicCheckTime; }
            set { userData.JusicCheckTime = value; }
        }

        public int JuiceHasCollect
        {
            get { return userData.JuiceHasCollect; }
            set { userData.JuiceHasCollect = value; }
        }

        public bool ActivityRed
        {
            get { return userData.ActivityRed; }
            set { userData.ActivityRed = value; }
        }

        public string ShowActivity
        {
            get { return userData.ShowActivity; }
            set { userData.ShowActivity = value; }
        }

        public bool LoadTest
        {
            get { return userData.LoadTest; }
            set { userData.LoadTest = value; }
        }

        public int LoadTestLevel
        {
            get { return userData.LoadTestLevel; }
            set { userData.LoadTestLevel = value; }
        }

        /// <summary>
        /// Defaults to true on a new object.
        /// </summary>
        public bool IsMusicOpen
        {
            get { return userData.IsMusicOpen; }
            set { userData.IsMusicOpen = value; }
        }

        public bool isSoundOpen
        {
            get { return userData.isSoundOpen; }
            set { userData.isSoundOpen = value; }
        }

        /// <summary>
        /// The three gift box flags and their int counterparts are independent fields; setting one
        /// does not change another.
        /// </summary>
        public bool IsFirstGiftBox
        {
            get { return userData.IsFirstGiftBox; }
            set { userData.IsFirstGiftBox = value; }
        }

        public bool IsSecondGiftBox
        {
            get { return userData.IsSecondGiftBox; }
            set { userData.IsSecondGiftBox = value; }
        }

        public bool IsThirdGiftBox
        {
            get { return userData.IsThirdGiftBox; }
            set { userData.IsThirdGiftBox = value; }
        }

        public bool IsShowGiftBox
        {
            get { return userData.IsShowGiftBox; }
            set { userData.IsShowGiftBox = value; }
        }

        public int IntFirstGiftBox
        {
            get { return userData.IntFirstGiftBox; }
            set { userData.IntFirstGiftBox = value; }
        }

        public int IntSecondGiftBox
        {
            get { return userData.IntSecondGiftBox; }
            set { userData.IntSecondGiftBox = value; }
        }

        public int IntThirdGiftBox
        {
            get { return userData.IntThirdGiftBox; }
            set { userData.IntThirdGiftBox = value; }
        }

        public bool IsRateUs
        {
            get { return userData.IsRateUs; }
            set { userData.IsRateUs = value; }
        }

        public bool IsHaveRate
        {
            get { return userData.IsHaveRate; }
            set { userData.IsHaveRate = value; }
        }

        public int IntRateUs
        {
            get { return userData.IntRateUs; }
            set { userData.IntRateUs = value; }
        }

        public int IntWatchVideo
        {
            get { return userData.IntWatchVideo; }
            set { userData.IntWatchVideo = value; }
        }

        public int WatchVideoCount
        {
            get { return userData.WatchVideoCount; }
            set { userData.WatchVideoCount = value; }
        }

        public string WatchVideoTime
        {
            get { return userData.WatchVideoTime; }
            set { userData.WatchVideoTime = value; }
        }

        public bool IsWatchVideo
        {
            get { return userData.IsWatchVideo; }
            set { userData.IsWatchVideo = value; }
        }

        /// <summary>
        /// Float stored as assigned, with no clamp or event.
        /// </summary>
        public float GoldPayCount
        {
            get { return userData.GoldPayCount; }
            set { userData.GoldPayCount = value; }
        }

        /// <summary>
        /// Maps to playGameAdLastOpenTime, which starts null.
        /// </summary>
        public string PlayGameAdLastOpenTime
        {
            get { return userData.playGameAdLastOpenTime; }
            set { userData.playGameAdLastOpenTime = value; }
        }

        public bool IsNewPlayer
        {
            get { return userData.IsNewPlayer; }
            set { userData.IsNewPlayer = value; }
        }

        /// <summary>
        /// Starts null, since the field has no initializer.
        /// </summary>
        public string LastInsertTime
        {
            get { return userData.LastInsertTime; }
            set { userData.LastInsertTime = value; }
        }

        public int ActivePlayerDay
        {
            get { return userData.ActivePlayerDay; }
            set { userData.ActivePlayerDay = value; }
        }

        public int IntDoubleCount
        {
            get { return userData.IntDoubleCount; }
            set { userData.IntDoubleCount = value; }
        }

        public bool IsFirstTimeOpen
        {
            get { return userData.IsFirstTimeOpen; }
            set { userData.IsFirstTimeOpen = value; }
        }

        public bool IsFirstLoginFB
        {
            get { return userData.IsFirstLoginFB; }
            set { userData.IsFirstLoginFB = value; }
        }

        /// <summary>
        /// The Is and Has guide flags for each item kind are separate fields; setting one does not
        /// change its partner.
        /// </summary>
        public bool IsZDItmesGuide
        {
            get { return userData.IsZDItmesGuide; }
            set { userData.IsZDItmesGuide = value; }
        }

        public bool IsChItmesGuide
        {
            get { return userData.IsChItmesGuide; }
            set { userData.IsChItmesGuide = value; }
        }

        public bool IsZYItmesGuide
        {
            get { return userData.IsZYItmesGuide; }
            set { userData.IsZYItmesGuide = value; }
        }

        public bool HasZDItemsGuide
        {
            get { return userData.HasZDItemsGuide; }
            set { userData.HasZDItemsGuide = value; }
        }

        public bool HasChItemsGuide
        {
            get { return userData.HasChItemsGuide; }
            set { userData.HasChItemsGuide = value; }
        }

        public bool HasZYItemsGuide
        {
            get { return userData.HasZYItemsGuide; }
            set { userData.HasZYItemsGuide = value; }
        }
        /// <summary>
        /// Live list; changes through the returned list are saved without calling the setter.
        /// </summary>
        public List<int> BuyGiftInShop
        {
            get
            {
                return userData.BuyGiftInShop;
            }

            set
            {
                userData.BuyGiftInShop = value;
            }
        }
        public List<int> BuyGoldInShop
        {
            get
            {
                return userData.BuyGoldInShop;
            }

            set
            {
                userData.BuyGoldInShop = value;
            }
        }
        public bool IsOpenShop
        {
            get
            {
                return userData.IsOpenShop;
            }

            set
            {
                userData.IsOpenShop = value;
            }
        }

        public int IntOpenShopTime
        {
            get { return userData.IntOpenShopTime; }
            set { userData.IntOpenShopTime = value; }
        }
        public bool IsFirstProfitsGuide
        {
            get
            {
                return userData.IsFirstProfitsGuide;
            }

            set
            {
                userData.IsFirstProfitsGuide = value;
            }
        }
        /// <summary>
        /// Returns a Vector3 copy, so assign the whole vector to store a change. EndPoint has no
        /// matching property.
        /// </summary>
        public Vector3 MiddlePoint
        {
            get
            {
                return userData.MiddlePoint;
            }
            set
            {
                userData.MiddlePoint = value;
            }
        }
        /// <summary>
        /// Starts at Vector3.zero; copy semantics as with MiddlePoint.
        /// </summary>
        public Vector3 StartPoint
        {
            get
            {
                return userData.StartPoint;
            }
            set
            {
                userData.StartPoint = value;
            }
        }
        /// <summary>
        /// Same copy semantics as the other Vector3 properties.
        /// </summary>
        public Vector3 TargetPoint
        {
            get
            {
                return userData.TargetPoint;
            }
            set
            {
                userData.TargetPoint = value;
            }
        }

        public bool LaunchGetDirTest
        {
            get
            {
                return userData.LaunchGetDirTest;
            }
            set
            {
                userData.LaunchGetDirTest = value;
            }
        }

        public bool WhetherInShopBuy
        {
            get
            {
                return userData.WhetherInShopBuy;
            }
            set
            {
                userData.WhetherInShopBuy = value;
            }
        }
        public bool LaunchGoldTestMode
        {
            get
            {
                return userData.LaunchGoldTestMode;
            }
            set
            {
                userData.LaunchGoldTestMode = value;
            }
        }

        /// <summary>
        /// Plain flag with no side effects.
        /// </summary>
        public bool IsDemoMode
        {
            get { return userData.IsDemoMode; }
            set { userData.IsDemoMode = value; }
        }

        public bool IsFirstDayLoginIn
        {
            get { return userData.IsFirstDayLoginIn; }
            set { userData.IsFirstDayLoginIn = value; }
        }

        public bool IsOpenRemoveAdsGift
        {
            get { return userData.IsOpenRemoveAdsGift; }
            set { userData.IsOpenRemoveAdsGift = value; }
        }

        public int PlayInsertAdsCount
        {
            get { return userData.PlayInsertAdsCount; }
            set { userData.PlayInsertAdsCount = value; }
        }

        /// <summary>
        /// Starts null on a fresh object.
        /// </summary>
        public string LastLoginTime
        {
            get { return userData.LastLoginTime; }
            set { userData.LastLoginTime = value; }
        }

        public int UserLoginCount
        {
            get { return userData.UserLoginCount; }
            set { userData.UserLoginCount = value; }
        }

        public bool IsDailyPopPhysicsGift
        {
            get
            {
                return userData.IsDailyPopPhysicsGift;
            }

            set
            {
                userData.IsDailyPopPhysicsGift = value;
            }
        }

        public bool IsBuyRemoveAdsGift
        {
            get { return userData.IsBuyRemoveAdsGift; }
            set { userData.IsBuyRemoveAdsGift = value; }
        }

        public int RemoveAdsGiftClickCount
        {
            get { return userData.RemoveAdsGiftClickCount; }
            set { userData.RemoveAdsGiftClickCount = value; }
        }

        public int ShowRemoveAdsGiftCount
        {
            get { return userData.ShowRemoveAdsGiftCount; }
            set { userData.ShowRemoveAdsGiftCount = value; }
        }

        public int ShowBuyRemoveAdsCount
        {
            get { return userData.ShowBuyRemoveAdsCount; }
            set { userData.ShowBuyRemoveAdsCount = value; }
        }

        public int ClickBuyRemoveAdsCount
        {
            get { return userData.ClickBuyRemoveAdsCount; }
            set { userData.ClickBuyRemoveAdsCount = value; }
        }

        public bool Login
        {
            get { return userData.Login; }
            set { userData.Login = value; }
        }

        public bool BuyFiveSteps
        {
            get { return userData.BuyFiveSteps; }
            set { userData.BuyFiveSteps = value; }
        }

        public int RetryCount
        {
            get { return userData.RetryCount; }
            set { userData.RetryCount = value; }
        }

        /// <summary>
        /// Null until first assigned.
        /// </summary>
        public string LastAdTime
        {
            get { return userData.LastAdTime; }
            set { userData.LastAdTime = value; }
        }

        public bool LoadAd
        {
            get { return userData.LoadAd; }
            set { userData.LoadAd = value; }
        }

        public int PreviousMoney
        {
            get { return userData.PreviousMoney; }
            set { userData.PreviousMoney = value; }
        }

        public bool IsTriggerThree
        {
            get
            {
                return userData.IsTriggerThree;
            }

            set
            {
                userData.IsTriggerThree = value;
            }
        }
        public bool IsTriggerSix
        {
            get { return userData.IsTriggerSix; }
            set { userData.IsTriggerSix = value; }
        }

        public int DiminiRank
        {
            get
            {
                return userData.DiminiRank;
            }

            set
            {
                userData.DiminiRank = value;
            }
        }
        public int ShowlevelAdCount
        {
            get
            {
                return userData.ShowlevelAdCount;
            }

            set
            {
                userData.ShowlevelAdCount = value;
            }
        }

        public bool InsertAd
        {
            get
            {
                return userData.InsertAd;
            }

            set
            {
                userData.InsertAd = value;
            }
        }

        public int ShowRandomAdCount
        {
            get { return userData.ShowRandomAdCount; }
            set { userData.ShowRandomAdCount = value; }
        }

        public int ShowAddStepAdCount
        {
            get { return userData.ShowAddStepAdCount; }
            set { userData.ShowAddStepAdCount = value; }
        }

        public int ShowTryDaoju
        {
            get { return userData.ShowTryDaoju; }
            set { userData.ShowTryDaoju = value; }
        }

        public int ShowFreeStaminAdCount
        {
            get { return userData.ShowFreeStaminAdCount; }
            set { userData.ShowFreeStaminAdCount = value; }
        }

        public int ShowDoubleBonousCount
        {
            get { return userData.ShowDoubleBonousCount; }
            set { userData.ShowDoubleBonousCount = value; }
        }

        public bool IsShowFreeStaminAd
        {
            get { return userData.IsShowFreeStaminAd; }
            set { userData.IsShowFreeStaminAd = value; }
        }

        public bool IsShowDoubleBonous
        {
            get { return userData.IsShowDoubleBonous; }
            set { userData.IsShowDoubleBonous = value; }
        }

        /// <summary>
        /// Backed by previousLevel and independent of the level property; setting level does not
        /// update it.
        /// </summary>
        public int PreviousLevel
        {
            get
            {
                return userData.previousLevel;
            }

            set
            {
                userData.previousLevel = value;
            }
        }

        public bool IsJudgeTwelve
        {
            get
            {
                return userData.IsJudgeTwelve;
            }

            set
            {
                userData.IsJudgeTwelve = value;
            }
        }

        public bool IsJudgeZero
        {
            get
            {
                return userData.IsJudgeZero;
            }

            set
            {
                userData.IsJudgeZero = value;
            }
        }

        public bool IsOpenFaceBook
        {
            get { return userData.IsOpenFaceBook; }
            set { userData.IsOpenFaceBook = value; }
        }
        public bool IsFollowToFb
        {
            get { return userData.IsFollowToFb; }
            set { userData.IsFollowToFb = value; }
        }
        public int IntFirstLuck
        {
            get { return userData.IntFirstLuck; }
            set { userData.IntFirstLuck = value; }
        }

        public int IntSecondLuck
        {
            get { return userData.IntSecondLuck; }
            set { userData.IntSecondLuck = value; }
        }

        public bool IsFirstLuck
        {
            get { return userData.IsFirstLuck; }
            set { userData.IsFirstLuck = value; }
        }

        public bool IsSecndLuck
        {
            get { return userData.IsSecndLuck; }
            set { userData.IsSecndLuck = value; }
        }

        public bool IsShowLuck
        {
            get { return userData.IsShowLuck; }
            set { userData.IsShowLuck = value; }
        }

        public bool IsGetStartProp
        {
            get
            {
                return userData.IsGetStartProp;
            }

            set
            {
                userData.IsGetStartProp = value;
            }
        }

        public bool IsOpenStartProp
        {
            get
            {
                return userData.IsOpenStartProp;
            }

            set
            {
                userData.IsOpenStartProp = value;
            }
        }

        public bool IsFinishLevelTwoGuide
        {
            get
            {
                return userData.IsFinishLevelTwoGuide;
            }
            set
            {
                userData.IsFinishLevelTwoGuide = value;
            }
        }

        public bool IsFinishLevelThreeGuide
        {
            get
            {
                return userData.IsFinishLevelThreeGuide;
            }
            set
            {
                userData.IsFinishLevelThreeGuide = value;
            }
        }

        public bool IsFinishLevelFourGuide
        {
            get
            {
                return userData.IsFinishLevelFourGuide;
            }
            set
            {
                userData.IsFinishLevelFourGuide = value;
            }
        }

        public bool IsFinishLevelFiveGuide
        {
            get
            {
                return userData.IsFinishLevelFiveGuide;
            }
            set
            {
                userData.IsFinishLevelFiveGuide = value;
            }
        }



        /// <summary>
        /// Not reset by Clear, so the count carries across resets.
        /// </summary>
        public int totalFailedCount
        {
            get
            {
                return userData.totalFailedCount;
            }
            set
            {
                userData.totalFailedCount = value;
            }
        }

        /// <summary>
        /// Defaults to 5 through the field initializer.
        /// </summary>
        public int leftAllTargetNum
        {
            get
            {
                return userData.leftAllTargetNum;
            }
            set
            {
                userData.leftAllTargetNum = value;
            }
        }

        /// <summary>
        /// Backed by hasShowBuyStepsOff; the JSON key uses that field name.
        /// </summary>
        public bool hasShowBuyFiveStepOff
        {
            get
            {
                return userData.hasShowBuyStepsOff;
            }
            set
            {
                userData.hasShowBuyStepsOff = value;
            }
        }

        public bool isFoodOpen
        {
            get
            {
                return userData.isFoodOpen;
            }

            set
            {
                userData.isFoodOpen = value;
            }
        }

        public int IntUpdateProfits
        {
            get { return userData.IntUpdateProfits; }
            set { userData.IntUpdateProfits = value; }
        }

        public bool IsFirstProfits
        {
            get { return userData.IsFirstProfits; }
            set { userData.IsFirstProfits = value; }
        }

        public int IntProfitsCount
        {
            get { return userData.IntProfitsCount; }
            set { userData.IntProfitsCount = value; }
        }

        public bool IsProfitsTime
        {
            get { return userData.IsProfitsTime; }
            set { userData.IsProfitsTime = value; }
        }

        /// <summary>
        /// Backed by IsOpenSpecialPark, so the saved key keeps the Park spelling.
        /// </summary>
        public bool IsOpenSpecialPack
        {
            get { return userData.IsOpenSpecialPark; }
            set { userData.IsOpenSpecialPark = value; }
        }

        public bool IsVictory
        {
            get
            {
                return userData.IsVictory;
            }

            set
            {
                userData.IsVictory = value;
            }
        }

        /// <summary>
        /// Defaults to the construction-time local time text.
        /// </summary>
        public string SpecialParkTime
        {
            get
            {
                return userData.SpecialParkTime;
            }

            set
            {
                userData.SpecialParkTime = value;
            }
        }

        /// <summary>
        /// Backed by SpecialParkUpdatetime, which starts null.
        /// </summary>
        public string SpecialPackUpdateTime
        {
            get
            {
                return userData.SpecialParkUpdatetime;
            }

            set
            {
                userData.SpecialParkUpdatetime = value;
            }
        }

        /// <summary>
        /// Defaults to DateTime.Now text taken when the object is constructed.
        /// </summary>
        public string MachineCoolingTime
        {
            get
            {
                return userData.MachineCoolingTime;
            }

            set
            {
                userData.MachineCoolingTime = value;
            }
        }

        public bool IsOpenMachine
        {
            get
            {
                return userData.IsOpenMachine;
            }

            set
            {
                userData.IsOpenMachine = value;
            }
        }

        public bool IsFirstOpenMachine
        {
            get
            {
                return userData.IsFirstOpenMachine;
            }

            set
            {
                userData.IsFirstOpenMachine = value;
            }
        }

        public int OpenMachineTimeType
        {
            get
            {
                return userData.OpenMachineTimeType;
            }

            set
            {
                userData.OpenMachineTimeType = value;
            }
        }

        public string MachineOpenTime
        {
            get
            {
                return userData.MachineOpenTime;
            }

            set
            {
                userData.MachineOpenTime = value;
            }
        }

        /// <summary>
        /// Backed by IsOpenGoldGift.
        /// </summary>
        public bool IsOpenGoldPack
        {
            get { return userData.IsOpenGoldGift; }
            set { userData.IsOpenGoldGift = value; }
        }

        public bool SelfShowGoldPack
        {
            get { return userData.selfShowGoldPack; }
            set { userData.selfShowGoldPack = value; }
        }

        public string GoldGiftTime
        {
            get { return userData.GoldGiftTime; }
            set { userData.GoldGiftTime = value; }
        }

        public bool SelfShowSpecialPack
        {
            get { return userData.selfShowSpecialPack; }
            set { userData.selfShowSpecialPack = value; }
        }

        /// <summary>
        /// Live list; the setter replaces the whole list object.
        /// </summary>
        public List<int> HolidayGift
        {
            get
            {
                return userData.HolidayGift;
            }

            set
            {
                userData.HolidayGift = value;
            }
        }

        public bool IsHolidayGiftOpen
        {
            get { return userData.IsHolidayGiftOpen; }
            set { userData.IsHolidayGiftOpen = value; }
        }

        public string HolidayGiftTime
        {
            get { return userData.HolidayGiftTime; }
            set { userData.HolidayGiftTime = value; }
        }

        public int IntHolidayGiftCount
        {
            get { return userData.IntHolidayGiftCount; }
            set { userData.IntHolidayGiftCount = value; }
        }

        /// <summary>
        /// Starts at 3021 from the field initializer.
        /// </summary>
        public int PiggyCurrentPriceLevel
        {
            get { return userData.PiggyCurrentPriceLevel; }
            set { userData.PiggyCurrentPriceLevel = value; }
        }

        public string HolidayOpenTime
        {
            get { return userData.HolidayOpenTime; }
            set { userData.HolidayOpenTime = value; }
        }

        public bool IsInitShowHoliday
        {
            get { return userData.IsInitShowHoliday; }
            set { userData.IsInitShowHoliday = value; }
        }

        /// <summary>
        /// Backed by HolidayGiftEndTime, which starts null.
        /// </summary>
        public string HolidayEndTime
        {
            get { return userData.HolidayGiftEndTime; }
            set { userData.HolidayGiftEndTime = value; }
        }

        /// <summary>
        /// Backed by IsOpenPiggyGiftSecond.
        /// </summary>
        public bool IsPiggyGiftOpenSecond
        {
            get { return userData.IsOpenPiggyGiftSecond; }
            set { userData.IsOpenPiggyGiftSecond = value; }
        }

        /// <summary>
        /// Backed by PiggyGiftOpenTime, which starts null.
        /// </summary>
        public string PiggyOpenTime
        {
            get { return userData.PiggyGiftOpenTime; }
            set { userData.PiggyGiftOpenTime = value; }
        }

        public bool IsFirstOpenBeginnerGift
        {
            get
            {
                return userData.IsFirstOpenBeginnerGift;
            }
            set
            {
                userData.IsFirstOpenBeginnerGift = value;
            }
        }

        public bool IsOpenBeginnerGift
        {
            get { return userData.IsOpenBeginnerGift; }
            set { userData.IsOpenBeginnerGift = value; }
        }

        public string BeginnerGiftCountDownTime
        {
            get { return userData.BeginnerGiftCountDownTime; }
            set { userData.BeginnerGiftCountDownTime = value; }
        }

        public string BeginnerGiftOpenTime
        {
            get { return userData.BeginnerGiftOpenTime; }
            set { userData.BeginnerGiftOpenTime = value; }
        }

        public string BeginnerGiftEndTime
        {
            get { return userData.BeginnerGiftEndTime; }
            set { userData.BeginnerGiftEndTime = value; }
        }

        public bool OpenPiggyGift
        {
            get { return userData.OpenPiggyGift; }
            set { userData.OpenPiggyGift = value; }
        }

        public string LastPiggyGiftOpenTime
        {
            get { return userData.LastPiggyGiftOpenTime; }
            set { userData.LastPiggyGiftOpenTime = value; }
        }

        public bool IsFirstOpenPiggy
        {
            get { return userData.IsFirstOpenPiggy; }
            set { userData.IsFirstOpenPiggy = value; }
        }

        public int PiggyGoldNum
        {
            get { return userData.PiggyGoldNum; }
            set { userData.PiggyGoldNum = value; }
        }

        /// <summary>
        /// Backed by the field PiggtGiftEndTime, whose spelling is the JSON key.
        /// </summary>
        public string PiggyEndTime
        {
            get { return userData.PiggtGiftEndTime; }
            set { userData.PiggtGiftEndTime = value; }
        }

        public bool IsShowSecondHoliday
        {
            get { return userData.IsShowSecondHoliday; }
            set { userData.IsShowSecondHoliday = value; }
        }

        public string GiftIsOpenTime
        {
            get { return userData.GiftIsOpenTime; }
            set { userData.GiftIsOpenTime = value; }
        }

        /// <summary>
        /// Plain int counter starting at 0, with no clamp.
        /// </summary>
        public int HolidayPriceCount
        {
            get { return userData.HolidayPriceCount; }
            set { userData.HolidayPriceCount = value; }
        }
    }
}
