/*
 * Drives a progress window for a staged activity. On show, ShowProgress turns the user's
 * ThroughCount (clamped to 12) into a target fill from progressValue, turns on cake layers and
 * gift icons at counts 2, 6 and 12, and sets rewardId when the count lands exactly on one of
 * those. Update slowly raises the bar from the last saved fill to that target and refreshes the
 * countdown each second through FoodTimespeed, which also ends the activity when time runs out.
 * ShowReward, called from outside once rewardId is 0–2, plays a chain of tweens and then
 * initReward, which opens the GetReward popup. That popup's close callback sets _chooseId to 2 and
 * closes, so OnHide enters the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using ClientCore;
using ProtoMessage;
using System;
using System.Collections.Generic;
using System.Collections;
using Anima2D;

public class UIGourmetfestival : BaseWindow
{
    /// <summary>
    /// Panels indexed 0–2; ShowContent shows each one for one second.
    /// </summary>
    public Image[] ContentImage;
    /// <summary>
    /// Layers 0, 1 and 2 are enabled at counts 2, 6 and 12. Nothing here turns them off again.
    /// </summary>
    public GameObject[] CakeLayer;
    public Image JinduImage;
    public Text TimeText;
    public Image[] GiftImage;
    public Sprite[] GiftSprite;
    /// <summary>
    /// rewardSprite, _diSprite and _gaiSprite are indexed by rewardId, so each needs at least three
    /// entries.
    /// </summary>
    public Sprite[] rewardSprite;
    public Image GiftFlyImage;
    public GameObject GiftGroup;
    public Image giftDi;
    public Image giftgai;
    public Sprite[] _diSprite;
    public Sprite[] _gaiSprite;

    public GameObject GiftEffect;

    [HideInInspector]
    public int rewardId =-1;

    /// <summary>
    /// True while the bar still has to catch up to FoodProgress. Update clears it once the target
    /// is reached.
    /// </summary>
    bool isStopUpdate = false;
    /// <summary>
    /// Set to 2 only by the reward popup's close callback; OnHide passes it to EnterScene as the
    /// scene id.
    /// </summary>
    int _chooseId;

    /// <summary>
    /// Thirteen fill levels indexed by ThroughCount 0–12. The clamp in ShowProgress keeps the index
    /// in range; for example, a count of 6 gives a fill of 0.483.
    /// </summary>
    float[] progressValue = new float[] {0, 0.127f, 0.195f, 0.269f, 0.337f, 0.41f, 0.483f, 0.554f, 0.625f, 0.698f, 0.766f, 0.841f, 1f };

    public static UIGourmetfestival instance;
    void Awake()
    {
        instance = this;
    }

    protected override void OnShow(params object[] param)
    {
        rewardId = -1;
        _chooseId = 0;
        _addTime = 0f;
        // Starting from the last saved fill means only the newly gained progress is animated.
        JinduImage.fillAmount = PlayerData.instance.FoodLastProgress; 
        ShowProgress();
        isStopUpdate = true;
        GiftGroup.SetActive(false);
        GiftEffect.SetActive(false);
        GiftFlyImage.gameObject.SetActive(false);
        Dictionary<StatEventParam, string> dict1 = new Dictionary<StatEventParam, string>();
        dict1.Add(StatEventParam.Operate_Type, "1");
        StatManager.instance.Event(StatEvent.OpenActivity, dict1);

        // Resets the window Animator to state 0 on every open.
        transform.GetComponent<Animator>().SetInteger("state", 0);
    }

    public void DesFoodActive()
    {
        Close();
    }

    /// <summary>
    /// _updeteTime drives the once-per-second countdown refresh. _addTime delays the bar animation
    /// by OpenTime seconds after each show.
    /// </summary>
    float _updeteTime;
    const float checekTime = 1;
    const float OpenTime = 1.5f;
    float _addTime;
    void Update()
    {
        if (!visible)
        {
            return;
        }
        _updeteTime += Time.deltaTime;
        // The timer resets to zero rather than subtracting, so any leftover fraction of a second
        // is dropped.
        if (_updeteTime >= checekTime)
        {
            FoodTimespeed();
            _updeteTime = 0f;
        }

        _addTime += Time.deltaTime;
        // After the 1.5 s delay the fill grows 0.003 per frame, not per second. Going from 0.195
        // to 0.269 takes about 25 frames.
        if (_addTime >= OpenTime && isStopUpdate)
        {
            if (JinduImage.fillAmount < PlayerData.instance.FoodProgress)
            {
                JinduImage.fillAmount += 0.003f;
            }
            else
            {
                // Saving the reached value as the last progress makes the next open start here
                // without replaying the gain.
                isStopUpdate = false;
                PlayerData.instance.FoodLastProgress = PlayerData.instance.FoodProgress;
            }
        }
    }

    protected override void OnHide()
    {
        base.OnHide();
        // Only the reward popup's close path sets _chooseId to 2, so a plain close does not change
        // scene.
        if (_chooseId == 2)
        {
            TSingleton<Scene>.Singleton.EnterScene((int)_chooseId, GameRecord.User.level);
        }
    }

    void ShowProgress()
    {
        // A negative count skips this block, leaving FoodProgress and rewardId unchanged.
        if (GameRecord.User.ThroughCount >= 0)
        {
            if (GameRecord.User.ThroughCount >12)
            {
                // The clamp is written back into the user record, not just used locally.
                GameRecord.User.ThroughCount = 12;
            }
            PlayerData.instance.FoodProgress = progressValue[GameRecord.User.ThroughCount];
            JinduImage.fillAmount = PlayerData.instance.FoodLastProgress;

            if (GameRecord.User.ThroughCount >= 2)
            {
                CakeLayer[0].SetActive(true);
            }
            if (GameRecord.User.ThroughCount >= 6)
            {
                CakeLayer[1].SetActive(true);
            }
            if (GameRecord.User.ThroughCount >= 12)
            {
                CakeLayer[2].SetActive(true);
            }

            // Only exact counts choose a reward; a count of 7 leaves rewardId at -1.
            switch (GameRecord.User.ThroughCount)
            {
                case 2:
                    rewardId = 0;
                    break;
                case 6:
                    rewardId = 1;
                    break;
                case 12:
                    rewardId = 2;
                    break;
            }
        }

        // With no pending reward, or when isShowFoodGift is set, reached icons switch at once.
        // Otherwise the switch waits until ShowReward's bounce finishes, so the new gift visibly
        // changes.
        if (rewardId < 0 || TSingleton<ItemManager>.Singleton.isShowFoodGift)
        {
            if (GameRecord.User.ThroughCount >= 2)
            {
                GiftImage[0].sprite = GiftSprite[0];
            }
            if (GameRecord.User.ThroughCount >= 6)
            {
                GiftImage[1].sprite = GiftSprite[1];
            }
            if (GameRecord.User.ThroughCount >= 12)
            {
                GiftImage[2].sprite = GiftSprite[2];
            }
        }
       
    }

    //新增奖励动画

    public void ShowReward()
    {
        // Needs rewardId 0–2. The gift icon scales to 1.3, then 0.7, then 1, each step taking 0.5
        // s, before the icons switch and the fly sequence starts.
        LeanTween.scale(GiftImage[rewardId].gameObject, new Vector3(1.3f,1.3f,1), 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(()=>{
            LeanTween.scale(GiftImage[rewardId].gameObject, new Vector3(0.7f, 0.7f, 1), 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() => {
                LeanTween.scale(GiftImage[rewardId].gameObject, new Vector3(1, 1, 1), 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() => {
                    if (GameRecord.User.ThroughCount >= 2)
                    {
                        GiftImage[0].sprite = GiftSprite[0];
                    }
                    if (GameRecord.User.ThroughCount >= 6)
                    {
                        GiftImage[1].sprite = GiftSprite[1];
                    }
                    if (GameRecord.User.ThroughCount >= 12)
                    {
                        GiftImage[2].sprite = GiftSprite[2];
                    }

                    GiftFlyImage.sprite = rewardSprite[rewardId] ;

                    // The flying image starts on top of the earned icon and takes that reward's
                    // sprites.
                    GiftFlyImage.transform.position = GiftImage[rewardId].transform.position;
                    giftDi.sprite = _diSprite[rewardId];
                    giftgai.sprite = _gaiSprite[rewardId];
                    GiftFlyImage.gameObject.SetActive(true);
                    Fly(GiftFlyImage.gameObject, GiftImage[rewardId].transform.position, GiftGroup.transform.position);

                    // This scale runs alongside Fly's 0.8 s move, so it ends about 0.2 s after the
                    // flight lands.
                    LeanTween.scale(GiftFlyImage.gameObject, new Vector3(3, 3, 3), 1).setOnComplete(()=> {
                        GiftFlyImage.gameObject.SetActive(false);
                        GiftGroup.gameObject.SetActive(true);
                        GiftGroup.GetComponent<Animator>().SetInteger("state", 1);
                        // The two moveZ tweens to z 0 time the steps: the effect turns on after
                        // 0.9 s and off 0.6 s later, followed by initReward.
                        LeanTween.moveZ(GiftGroup, 0, 0.9f).setOnComplete(()=> {
                            GiftEffect.gameObject.SetActive(true);
                            LeanTween.moveZ(GiftGroup, 0, 0.6f).setOnComplete(()=> {
                                GiftEffect.gameObject.SetActive(false);
                                GiftGroup.gameObject.SetActive(false);
                                initReward();
                            });


                        });

                    });
                });
            });
        });
        
    }

    void initReward()
    {

        // Reward 2 is the final stage. It closes the activity, resets the count to 0, stores level
        // minus one as FoodOverLevel and saves.
        if (rewardId == 2)
        {
            PlayerData.instance.FoodActivityTime = DateTime.Now.ToString();
            PlayerData.instance.IsFoodActiveOpen = false;
            GameRecord.User.ThroughCount = 0;
            GameRecord.User.FoodOverLevel = GameRecord.User.level - 1;
            TSingleton<GameRecord>.Singleton.SaveUser(true);
        }
        Dictionary<StatEventParam, string> dict = new Dictionary<StatEventParam, string>();
        dict.Add(StatEventParam.Operate_Type, rewardId.ToString());
        StatManager.instance.Event(StatEvent.GetActivityReward, dict);
        // _chooseId must be set before Close so that OnHide sees 2 and enters scene 2 at the
        // current level.
        Action onClose = () =>
        {
            _chooseId = 2;
            Close();
        };
        var window = (UIGetReward)TSingleton<UIManager>.Singleton.ShowWindow("GetReward", new object[] { CurrencyType.GOURMETFESTIVAL, onClose }, UILayer.Popup, null, true);
        if (window != null)
        {
            // Activity rows are keyed by rewardId + 10; for example, reward 1 reads row 11.
            var activeReward = TSingleton<TableDB>.Singleton.ActivityTable[rewardId + 10];
            // Each award field above zero is copied into the popup and logged as an analytics
            // bonus under that goods row's statistics id. Fields at zero are skipped.
            if (activeReward.m_GoldAward > 0)
            {
                window.goldCount = activeReward.m_GoldAward;
                StatManager.instance.Bonus(activeReward.m_GoldAward, StatBonusSource.Activity);
            }
            if (activeReward.m_ChuiZiAward > 0)
            {
                window.hammerCount = activeReward.m_ChuiZiAward;
                StatManager.instance.Bonus(TSingleton<TableDB>.Singleton.GoodsTable[1004].m_StatisticsId.ToString(), activeReward.m_ChuiZiAward, 0, StatBonusSource.Activity);
            }
            if (activeReward.m_ZhaDanAward > 0)
            {
                window.zhadanCount = activeReward.m_ZhaDanAward;
                StatManager.instance.Bonus(TSingleton<TableDB>.Singleton.GoodsTable[1003].m_StatisticsId.ToString(), activeReward.m_ZhaDanAward, 0, StatBonusSource.Activity);
            }
            if (activeReward.m_CaiHongAward > 0)
            {
                window.rainbowCount = activeReward.m_CaiHongAward;
                StatManager.instance.Bonus(TSingleton<TableDB>.Singleton.GoodsTable[1001].m_StatisticsId.ToString(), activeReward.m_CaiHongAward, 0, StatBonusSource.Activity);
            }
            if (activeReward.m_ZhaYaoAward > 0)
            {
                window.zhayaoCount = activeReward.m_ZhaYaoAward;
                StatManager.instance.Bonus(TSingleton<TableDB>.Singleton.GoodsTable[1002].m_StatisticsId.ToString(), activeReward.m_ZhaYaoAward, 0, StatBonusSource.Activity);
            }
            if (activeReward.m_InfiniteStrength > 0)
            {
                window.strengthTime = activeReward.m_InfiniteStrength;
                StatManager.instance.Bonus(TSingleton<TableDB>.Singleton.GoodsTable[1007].m_StatisticsId.ToString(), activeReward.m_InfiniteStrength, 0, StatBonusSource.Activity);
            }
            if (activeReward.m_BigHammerAward >0)
            {
                window.bighammerCount = activeReward.m_BigHammerAward;
                StatManager.instance.Bonus(TSingleton<TableDB>.Singleton.GoodsTable[1010].m_StatisticsId.ToString(), activeReward.m_BigHammerAward, 0, StatBonusSource.Activity);
            }
            // Called after every count is set, so the popup builds from the final values.
            window.InitReward();
        }

    }

    void FoodTimespeed()
    {
        // Time remaining is foodTime minus now. DateTime.Parse throws if the stored string cannot
        // be parsed.
        TimeSpan span = DateTime.Parse(GameRecord.User.foodTime) - DateTime.Now;

        // More than 48 hours left also ends the activity. There is no return, so the text below
        // still updates.
        if (span.TotalHours > 48)
        {
            PlayerData.instance.FoodActivityTime = DateTime.Now.ToString();
            PlayerData.instance.IsFoodActiveOpen = false;
            GameRecord.User.ThroughCount = 0;
            GameRecord.User.FoodOverLevel = GameRecord.User.level - 1;
            TSingleton<GameRecord>.Singleton.SaveUser(true);
        }

        if (span.TotalSeconds > 0)
        {
            // Hours come from TotalHours, while minutes and seconds are components; 1 day 2 h 5 m
            // 9 s shows as "26:05:09".
            TimeText.text = ((int)span.TotalHours).ToString().PadLeft(2, '0') + ":" + ((int)span.Minutes).ToString().PadLeft(2, '0') + ":" + ((int)span.Seconds).ToString().PadLeft(2, '0');
        }
        else
        {
            // Once expired, this reset and save repeat on every one-second tick while the window
            // stays open.
            PlayerData.instance.FoodActivityTime = DateTime.Now.ToString();
            PlayerData.instance.IsFoodActiveOpen = false;
            GameRecord.User.ThroughCount = 0;
            GameRecord.User.FoodOverLevel = GameRecord.User.level - 1;
            TSingleton<GameRecord>.Singleton.SaveUser(true);
        }
    }

    void Fly(GameObject obj, Vector3 from, Vector3 to)
    {
        // Both middle control points sit Constants.gapoffest below the start, under the target's x
        // and the start's x, so the path dips before rising to the target.
        var pos_2 = new Vector3(to.x, from.y - Constants.gapoffest, 0);
        var pos_3 = new Vector3(from.x, from.y - Constants.gapoffest, 0);

        var arr = new Vector3[] { from, pos_2, pos_3, to };
        var bezier = new LTBezierPath(arr);

        float flyTime = 0.8f;

        // The object moves along the four-point path in 0.8 s.
        LeanTween.move(obj, bezier.pts, flyTime);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        giftDi = null;
        giftgai = null;
        for (int i = 0; i < GiftImage.Length;i ++)
        {
            GiftImage[i] = null;
        }
        GiftFlyImage = null;
        JinduImage = null;
        for (int i = 0; i < ContentImage.Length;i ++)
        {
            ContentImage[i] = null;
        }

        Array.Clear(_diSprite, 0, _diSprite.Length);
        Array.Clear(_gaiSprite, 0, _gaiSprite.Length);
        Array.Clear(GiftSprite, 0, GiftSprite.Length);
        Array.Clear(rewardSprite, 0, rewardSprite.Length);
    }

    public void OpenFirstContent()
    {
        StartCoroutine(ShowContent(0));
    }

    public void OpenSecondContent()
    {
        StartCoroutine(ShowContent(1));
    }

    public void OpenThirdContent()
    {
        StartCoroutine(ShowContent(2));
    }

    /// <summary>
    /// Each tap starts its own coroutine, so overlapping taps on one panel let the first coroutine
    /// to finish hide it early.
    /// </summary>
    IEnumerator ShowContent(int imageId)
    {
        ContentImage[imageId].gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        ContentImage[imageId].gameObject.SetActive(false);
    }
}
