/*
 * Supplies the options of the SRDebugger panel: public methods are actions and public properties
 * are editable values, grouped by Category. Most entries reach directly into shared game state
 * through static instances and ClientCore.GameRecord.User, changing progress, currencies, stamina,
 * ads, sound or test flags. A single shared instance is exposed through Current. OnPropertyChanged
 * raises PropertyChanged so a listener can refresh a value changed from code. Several test tools,
 * such as grid labels, the gold flight path and marker cleanup, build or remove scene objects
 * found by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using Category = System.ComponentModel.CategoryAttribute;

#pragma warning disable 0414

public class SROptions
{
    /// <summary>
    /// Root of the grid coordinate overlay; null until ShowGridCoordinate first builds it, then
    /// kept so later calls only toggle it.
    /// </summary>
    private GameObject go;

    /// <summary>
    /// Resets the saved user to level 1 and plot 1, empties the point lists, map data and bought
    /// ids, and refills stamina by the MaxStamina of config row 1. It then saves and deletes every
    /// PlayerPrefs key, which also drops the DisableLog setting.
    /// </summary>
    public void Clear()
    {
        var userSetting = ClientCore.GameRecord.User;
        userSetting.level = 1;
        userSetting.progressPlot = 1;
        //清除当前关卡任务
        userSetting.currentPoint.Clear();
        //清除完成关卡任务
        userSetting.finishPoint.Clear();
        //恢复体力
        Stamina.instance.IncreaseStamina(ClientCore.TSingleton<ClientCore.TableDB>.Singleton.GameCofnigTable[1].m_MaxStamina
            , IncreaseStaminaSource.Buy);

        ClientCore.GameRecord.User.ThroughCount = 0;

        ClientCore.GameRecord.User.LargeMapData.Clear();
        ClientCore.GameRecord.User.HaveBuyID.Clear();
        ClientCore.TSingleton<ClientCore.GameRecord>.Singleton.SaveUser(true);
        PlayerData.instance.FoodProgress = 0;
        PlayerPrefs.DeleteAll();
    }

    public void CompleteTarget()
    {
        var targetsDic = ClientCore.GridManager.instance.targetManager.targetsDic;
        foreach (var t in targetsDic)
        {
            // Marks every target as met by raising its current value to its required value.
            t.Value.curVal = t.Value.targetVal;
        }
    }

    public void ShowTestAd()
    {
        AdManager.instance.ShowAd(0, new AdShowCallback());
    }

    public void UseStamina()
    {
        Stamina.instance.DecreaseStamina();
        
    }
    public void AddStamina()
    {
        Stamina.instance.IncreaseStamina();
    }

    /// <summary>
    /// 关闭日志输出
    /// </summary>
    public bool disableLog
    {
        get { return !Debug.logger.logEnabled; }
        set
        {
            // The setting is saved as 1 or 0 under DisableLog, while the getter reads the live
            // logger rather than the saved key.
            PlayerPrefs.SetInt("DisableLog", value ? 1 : 0);
            Debug.logger.logEnabled = !value;
        }
    }

    /// <summary>
    /// 炸弹特效
    /// </summary>
    public static bool ENABLE_BOMB_EFFECT = true;
    /// <summary>
    /// Wraps the static flag so the panel can edit it; the value is shared by every SROptions
    /// instance and by any code reading ENABLE_BOMB_EFFECT.
    /// </summary>
    public bool enableBombEffect
    {
        get { return ENABLE_BOMB_EFFECT; }
        set { ENABLE_BOMB_EFFECT = value; }
    }


    public void TestBuy()
    {
        IAPManager.instance.BuyProductID("1", (iap) =>
        {
            Debug.Log("购买成功");
        }, () => { Debug.Log("购买失败"); });
    }

    public void AddEngrey()
    {
        // Each call adds 0.2 to the rainbow count, so five calls add 1.
        ClientCore.TSingleton<ClientCore.ItemManager>.Singleton.rainbowCount += 0.2f;
    }
    
    public void AddAP()
    {
        LinePower.instance.AddLinePower(100);
    }

    public int level
    {
        get { return ClientCore.GameRecord.User.level; }
        set { ClientCore.GameRecord.User.level = value; }
    }

    public void CloseGuide()
    {
        PlayerData.instance.IsFinishGuide = true;
        PlayerData.instance.GuideId = 0;
    }

    public void RequestVedeo1()
    {
        AdManager.instance.LoadAd(1);
    }

    public void TestVideo1()
    {
        // Plays ad 1 only when HasVideo reports a video for "1"; otherwise it only logs.
        if (AdManager.instance.HasVideo("1"))
        {
            Debug.Log("has video and start play");
            AdManager.instance.ShowAd(1, new AdShowCallback());
        }
        else
        {
            Debug.Log("has not video");
        }
    }

    public void LoadVideo()
    {
        AdManager.instance.LoadAd(1);
    }

    public void TestVideo2()
    {
        AdManager.instance.ShowAd(2, new AdShowCallback());
    }

    public void TestVideo3()
    {
        AdManager.instance.ShowAd(3, new AdShowCallback());
    }

    public void TestVideo5()
    {
        AdManager.instance.ShowAd(5, new AdShowCallback());
    }

    public void TestBuyEevent()
    {
        var paramDic = new System.Collections.Generic.Dictionary<StatEventParam, string>();
        // Sends a BuyGift_Test event that carries only a fixed item id.
        paramDic.Add(StatEventParam.Item_Id, "3001");
        StatManager.instance.Event(StatEvent.BuyGift_Test,paramDic);
    }

    public void TestSetVolumeCtr()
    {
        GSoundManager.instance.VolumeCtrl(false);
    }

    public void TestSetMaxVolumeCtr()
    {
        GSoundManager.instance.VolumeCtrl(true);
    }

    public void ShowDeviceID()
    {
        Debug.Log("UUID:"+NativeTools.instance.GetUniquePsuedoID());
    }

    public void ShowMediationTestSuite()
    {
        var appid = "YOUR_ADMOB_APP_ID";
        GoogleMobileAdsMediationTestSuite.Api.MediationTestSuite.Show(appid);
    }


    #region DevOne

    [Category("DevOne")]
    public void LaunchGridDemoMode()
    {
        // Each call flips demo mode on or off.
        ClientCore.GameRecord.User.IsDemoMode = !ClientCore.GameRecord.User.IsDemoMode;
    }

    [Category("DevOne")]
    public void Fail()
    {
        ClientCore.GridManager.instance.targetManager.useStep(ClientCore.GridManager.instance.targetManager.getStep() - 1);
    }

    [Category("DevOne")]
    public void ShowGridCoordinate()
    {
        // After the first build, a call only flips the overlay's visibility.
        if(go!=null)
        {
            go.SetActive(!go.activeSelf);
            return;
        }

        var canvasTransform = GameObject.Find("GlobalCanavs").transform;
        go = new GameObject();
        go.transform.SetParent(canvasTransform);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = new Vector3(-925, -533, 0);

        // Labels a 12 by 9 grid, naming each cell "i__j" and placing it at that piece's world
        // position mapped into canvas units.
        for(var i=0;i<12;i++)
        {
            for(var j=0;j<9;j++)
            {
                var point = WordToScenePoint(ClientCore.Common.getPiecePosition(i, j));

                var text = new MatchGame.MapEditor.UIText(i+"__"+j, 24,new Vector2(120f,30f),point,
                    new Vector2(0f, 0.9416f), new Vector2(0f, 0.9416f), go.transform);
            }
        }
        // A CanvasGroup with blocksRaycasts off keeps the labels from catching touches meant for
        // the board.
        go.AddComponent<CanvasGroup>().blocksRaycasts = false;
    }

    public void ShowGoldFly()
    {
    }

    /// <summary>
    /// Turns a world position into canvas reference units: the main camera gives a screen pixel
    /// point, which is divided by the scale the CanvasScaler applies.
    /// </summary>
    private static Vector2 WordToScenePoint(Vector3 wordPosition)
    {
        var canvasScaler = GameObject.Find("GlobalCanavs").gameObject.GetComponent<CanvasScaler>();

        var cnavasSize = new Vector2(canvasScaler.referenceResolution.x, canvasScaler.referenceResolution.y);
        // Blends the width and height ratios linearly by matchWidthOrHeight. With a 1920x1080
        // reference, a 960x540 screen and match 0.5, the scale is 0.5, so screen point (480, 270)
        // maps to (960, 540).
        var cavasScale = Screen.width / canvasScaler.referenceResolution.x * (1 - canvasScaler.matchWidthOrHeight)+
                         Screen.height / canvasScaler.referenceResolution.y * (canvasScaler.matchWidthOrHeight);
        var screenPoint = RectTransformUtility.WorldToScreenPoint(Camera.main, wordPosition);
        return new Vector2(screenPoint.x / cavasScale, screenPoint.y / cavasScale);
    }
    [Category("DevOne")]
    public void SetFloat()
    {
        ClientCore.GameRecord.User.FoodProgress = 0.8f;
    }

    [Category("DevOne")]
    public void AddFloat()
    {
        ClientCore.GameRecord.User.FoodProgress += 0.01f;
    }

    #endregion

    #region STEPOFF

    [Category("DevOne/Steps")]
    public void ShowStepsOff()
    {
        ClientCore.GameRecord.User.hasShowBuyFiveStepOff = false;
    }

    [Category("DevOne/Steps")]
    public void AddSliver()
    {
        CurrencyManager.instance.AddSilver(100, CurrencyType.Debug);
    }
    [Category("DevOne/Steps")]
    public void ReSetSliverNum()
    {
        ClientCore.GameRecord.User.silver = 0;
        CurrencyManager.instance.Init();
    }

    #endregion
    #region Test


    public void LeanTweenSpline()
    {
    }

    [Category("DevOne")]
    public void CompleteFestival()
    {
        ClientCore.GameRecord.User.ThroughCount = 12;
    }

    

    public void ShowBugReport()
    {
        SRDebug.Instance.ShowBugReportSheet(null, true);
    }

    public void FirstPurchaseStat()
    {
        Dictionary<StatEventParam, string> aParams = new Dictionary<StatEventParam, string>();
        aParams.Add(StatEventParam.Level, "1");
        aParams.Add(StatEventParam.Purchase_Money, "1");
        aParams.Add(StatEventParam.TransactionId, "test");
        StatManager.instance.Event(StatEvent.FirstPurchase_Completed, aParams);
    }
    //通关获得系统获得金币的动画
    [Category("DevOne")]
    public void LaunchGoldTestMode()
    {
        // Zeroing both points starts the gold path test from empty positions, which
        // PlayGoldFlyEffect then reads.
        ClientCore.GameRecord.User.LaunchGoldTestMode = true;
        ClientCore.GameRecord.User.MiddlePoint = Vector3.zero;
        ClientCore.GameRecord.User.StartPoint = Vector3.zero;
    }

    /// <summary>
    /// 设置礼包消息类型  0或者不设置，弹出获取后的 3,4,5,6,7:可以点击购买的AB礼包,其余为普通向计费点进行购买
    /// </summary>
    [Category("DevOne/Gift")]
    public int GiftType
    {
        get { return ClientCore.GameRecord.User.GiftType; }
        set { ClientCore.GameRecord.User.GiftType = value; }
    }

    [Category("DevOne")]
    public void PlayGoldFlyEffect()
    {
        // Runs only once LaunchGoldTestMode is on. The start and middle points come from the user
        // record, and the end point is the gold icon.
        if(!ClientCore.GameRecord.User.LaunchGoldTestMode)
        {
            return;
        }
        var middlePoint = ClientCore.GameRecord.User.MiddlePoint;
        var startPoint = ClientCore.GameRecord.User.StartPoint;
        var endPoint = GamePanelControl.instance.GoldImage.transform.position;

        var effect = ClientCore.EffectManager.playEffectByName("E_gold_fly_out", startPoint, Vector3.zero, "board");
        // Trails are cleared so the spawned effect does not draw a streak from wherever its trail
        // last was.
        foreach (var t in effect.GetComponentsInChildren<TrailRenderer>())
        {
            t.Clear();
        }

        // Both Bezier control points sit at gapPoint, straight above the start and gapoffest above
        // the middle point's height, so the first leg rises before it curves into the middle
        // point.
        var gapPoint = new Vector3(startPoint.x, middlePoint.y + ClientCore.Constants.gapoffest, 0);
        var path1 = new LTBezierPath(new[] { startPoint, gapPoint, gapPoint, middlePoint });


        // LTSpline treats its first and last points as control points, which is why the end points
        // are repeated.
        var path2 = new LTSpline(new[] { middlePoint, middlePoint, endPoint, endPoint,endPoint });

        // systems[1] needs at least two particle systems in the effect; it is scaled up during the
        // flight and back down on the return.
        ParticleSystem[] systems = effect.GetComponentsInChildren<ParticleSystem>();
        const float flyTime = 0.4f;
        const float backTime = 0.5f;
        
        LeanTween.scale(systems[1].gameObject, new Vector3(0.96f, 1.2f, 1.2f), flyTime).setEaseOutQuint();
        
        LeanTween.move(effect, path1, flyTime)
            .setEaseOutQuint()
            .setOnComplete(() =>
        {
            // One random delay of 0.1 to 0.2 seconds is shared by the scale-down and the return
            // move, so both start together.
            var time = Random.Range(0.1f, 0.2f);
            LeanTween.scale(systems[1].gameObject, new Vector3(0.36f, 0.45f, 0.45f), backTime).setEaseInSine().delay =
                time;

            LeanTween.move(effect, path2, backTime)
                .setEaseInSine().setOnComplete(() =>
            {
                // On arrival the effect is hidden and handed back to the prefab pool, then sound 4
                // and the end effect play at the gold icon.
                effect.SetActive(false);
                ClientCore.TSingleton<ClientCore.PrefabPoolManager>.Singleton.DespawnObject(
                    effect, ClientCore.PREFAB_TYPE.EFFECT);
                GSoundManager.instance.PlayAudio(4, 0, false);

                ClientCore.EffectManager.playGoldEdnEffect(endPoint, () => { });

            }).delay = time;
        });
    }

    /// <summary>
    /// 测试时间
    /// </summary>
    [Category("DevOne")]
    public void TestTime()
    {
    }

    [Category("DevOne")]
    public void TestDir()
    {
    }

    [Category("DevOne")]
    public void GetBomb()
    {
    }

    //DirectionArrow的搜索距离
    [Category("DevOne")]
    public void LaunchGetDirTest()
    {
        // Turns on the direction search test with a seek range of 3, which can be changed
        // afterwards through SeekRange.
        ClientCore.GameRecord.User.LaunchGetDirTest = true;
        ClientCore.GameRecord.User.SeekRange = 3;
    }

    [Category("DevOne")]
    public void ResetTargetPoint()
    {
        // Removes the target marker and every object tagged test, which holds the drawn trail, and
        // resets the stored point to zero.
        Object.DestroyImmediate(GameObject.Find("target"));
        ClientCore.GameRecord.User.TargetPoint = Vector3.zero;
        //清除轨迹
        var go = GameObject.FindGameObjectsWithTag("test");
        for(var i=0;i< go.Length;i++)
        {
            Object.DestroyImmediate(go[i]);
        }
    }

    [Category("DevOne")]
    public int SeekRange
    {
        get {
            return ClientCore.GameRecord.User.SeekRange;
        }
        set {
            ClientCore.GameRecord.User.SeekRange = value;
        }
    }

    [Category("DevOne")]
    public void AddConstantsGap()
    {
        // Spawns a green piece at cell (1, 1) and lifts it by half of Constants.gap.
        var piece=new ClientCore.NormalPiece(1,1, "green");
        piece.m_piece.transform.position += new Vector3(0, ClientCore.Constants.gap / 2);
    }

    public void AddConstantsGapOffset()
    {
        var piece=new ClientCore.NormalPiece(4,4, "green");
        piece.m_piece.transform.position += new Vector3(0, ClientCore.Constants.gapoffest/2);
    }

    [Category("DevOne")]
    public void ResetMiddlePoint()
    {
        ClientCore.GameRecord.User.MiddlePoint = Vector3.zero;
        Object.DestroyImmediate(GameObject.Find("middle").gameObject);
    }

    [Category("DevOne")]
    public void ResetStartPoint()
    {
        ClientCore.GameRecord.User.StartPoint = Vector3.zero;
        Object.DestroyImmediate(GameObject.Find("start").gameObject);
    }

    #endregion

    public void LoadInterstitial()
    {
        AdManager.instance.LoadInterstitial(0);
    }
    public void ShowInterstitial()
    {
        AdManager.instance.ShowInterstitial(14,new AdShowCallback());
    }

    public void TestLogin()
    {
        // The login object is registered as ILoginService in the application context before the
        // test login runs, so code resolving that service from the container gets this instance.
        FacebookLogin login = new FacebookLogin();
        var context = Loxodon.Framework.Contexts.Context.GetApplicationContext();
        context.GetContainer().Register<ILoginService>(login);
        login.TestLogin("TEST1");
    }

    [Category("DevOne")]
    public void Add1000PiggyGold()
    {
        ClientCore.GameRecord.User.PiggyGoldNum += 1000;
    }

    public void ClearStamin()
    {
        // Decreasing by the current stamina brings it to zero.
        Stamina.instance.DecreaseStamina(Stamina.instance.stamina);
    }

    public void Add10000Gold()
    {
        CurrencyManager.instance.AddSilver(10000, CurrencyType.Debug);
    }

    public float TimeScale
    {
        // A value of 0 pauses time-scaled updates, and 2 runs them twice as fast.
        get { return Time.timeScale; }
        set { Time.timeScale = value; }
    }

    /// <summary>
    /// Raised by OnPropertyChanged with the name of the changed property.
    /// </summary>
    public event SROptionsPropertyChanged PropertyChanged;

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NumberRangeAttribute : Attribute
    {
        /// <summary>
        /// Allowed numeric range for a property, stored as given.
        /// </summary>
        public readonly double Max;
        public readonly double Min;

        public NumberRangeAttribute(double min, double max)
        {
            Min = min;
            Max = max;
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IncrementAttribute : Attribute
    {
        /// <summary>
        /// Step between successive values of a property.
        /// </summary>
        public readonly double Increment;

        public IncrementAttribute(double increment)
        {
            Increment = increment;
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class SortAttribute : Attribute
    {
        /// <summary>
        /// Ordering priority for a property or method.
        /// </summary>
        public readonly int SortPriority;

        public SortAttribute(int priority)
        {
            SortPriority = priority;
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class DisplayNameAttribute : Attribute
    {
        /// <summary>
        /// Name shown in place of the member name.
        /// </summary>
        public readonly string Name;

        public DisplayNameAttribute(string name)
        {
            Name = name;
        }
    }

    /// <summary>
    /// Created once when the type initializes; Current returns this same instance on every call.
    /// </summary>
    private static readonly SROptions _current = new SROptions();

    public static SROptions Current
    {
        get { return _current; }
    }

    /// <summary>
    /// 打开自动剧情模式
    /// </summary>
    public bool AutoStoryMode
    {
        set
        {
            autostory = value;
            // True adds a TestAutoStory component to the CameraTransform object, and false
            // destroys that object's TestAutoStory component at once.
            if(autostory)
            {
                GameObject.Find("CameraTransform").AddComponent<TestAutoStory>();
            }else
            {
                Object.DestroyImmediate(GameObject.Find("CameraTransform").GetComponent<TestAutoStory>());
            }
        }
        get
        {
            return autostory;
        }
    }
    private bool autostory = false;

    public void TestPull()
    {
        // Posts without a body; the reply is handled in OnPostResp.
        var req=new BestHTTP.HTTPRequest(new System.Uri("https://pubsub.googleapis.com/v1/projects/example-project/subscriptions/iapnotify:pull"),BestHTTP.HTTPMethods.Post,OnPostResp);
        req.Send();
    }

    void OnPostResp(BestHTTP.HTTPRequest originalRequest, BestHTTP.HTTPResponse response)
    {
        // A null response means no reply arrived, so the request State is logged instead.
        if (response == null)
        {
            Debug.Log("OnPostResp failed:" + originalRequest.State);
            return;
        }
        Debug.Log("OnPostResp:"+response.DataAsText);
    }

    [Category("DevTwo")]
    public void TestJson()
    {
        // Decodes a one-key object and logs its Payload value, 222.
        var jsonStr = "{\"Payload\":\"222\"}";

        var dic = UnityEngine.Purchasing.MiniJson.JsonDecode(jsonStr) as Dictionary<string, object>;

        Debug.Log(dic["Payload"]);
    }

    public void TestTicks()
    {
        // Logs tick counts, where one tick is 100 nanoseconds; in a UTC+8 zone the UTC-minus-local
        // difference is -288000000000 ticks, which is eight hours.
        DateTime epoch = new DateTime(1970, 1, 1);
        Debug.Log("Unix Epoch:" + epoch.Ticks);

        DateTime localEpoch = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        Debug.Log("Local Unix Epoch:" + localEpoch.Ticks);

        var dtNow = DateTime.Now;
        var utcNow = DateTime.UtcNow;

        Debug.Log("Now Ticks:" + dtNow.Ticks);
        Debug.Log("UTC Now Ticks:" + utcNow.Ticks);
        Debug.Log("Tick equal:" + (utcNow.Ticks-dtNow.Ticks));
        Debug.Log("Local Time Stamp:" + (dtNow.Ticks-localEpoch.Ticks));

        Debug.Log("UTC Time Stamp:" + (utcNow.Ticks - epoch.Ticks));
    }

    public void OnPropertyChanged(string propertyName)
    {
        // The event is null when it has no subscribers, so it is checked before being raised.
        if (PropertyChanged != null)
        {
            PropertyChanged(this, propertyName);
        }
    }
}
