/*
 * Lucky wheel window. On creation it loads the config and fills each child slot with a count and
 * sprite. While shown, the wheel spins idly. StartTurn plays a reward ad, whose success callback
 * sets _watched. The next Update draws a weighted entry and tweens the wheel to that entry's
 * sector over 6 s. OnTweenEnd closes the window, opens the reward window with the entry's count
 * for its item id, reports a bonus and saves.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using ClientCore;

public class UILuckGuy : BaseWindow
{
    /// <summary>
    /// Each sector spans 45 degrees. The 22-degree offset puts the stop near the middle of a
    /// sector.
    /// </summary>
    private const int ANGLE_PER_BLOCK = 45;
    private const int ANGLE_PER_BLOCK_2 = 22;

    public Button closeButton;
    public GameObject turnPanel;
    public Sprite[] mySprite;

    bool isStart;
    public Button statrButton;
    private int _chooseCount = 0;

    private bool _watched = false;

    protected override void OnCreated()
    {
        base.OnCreated();

        LuckyConfig.Load();

        // Child slot i is paired with config entry i, so the config needs at least as many entries
        // as there are slots. The entry's itemId indexes mySprite.
        var items = gameObject.GetComponentsInChildren<UILuckItem>();
        for (int i = 0; i < items.Length; i++)
        {
            var item = items[i];
            var info = LuckyConfig.config.probInfos[i];  // 这里刷新数量和图片
            item.NumText.text = info.count.ToString();
            item.rewardImage.sprite = mySprite[info.itemId];
        }
    }

    protected override void OnShow(params object[] param)
    {
        isStart = true;
        _chooseCount = 0;
        closeButton.enabled = true;
        statrButton.enabled = true;
        ClientCore.GameRecord.User.IsShowLuck = false;
        ClientCore.TSingleton<ClientCore.GameRecord>.Singleton.SaveUser(true);
    }

    void Update()
    {
        if (!visible)
            return;

        if (isStart)
            turnPanel.transform.Rotate(Vector3.back * 1.5f);

        // The ad callback only sets this flag, and the spin is started here on the next Update.
        if (_watched)
        {
            _watched = false;
            isStart = false;
            closeButton.enabled = false;
            ProbInfo pinfo = LuckyConfig.RandomLuckyInfo();

            // Null when the config is not loaded, the list is empty or the weights total zero; the
            // wheel then stays stopped.
            if (pinfo == null) return;
            int r = pinfo.id;
            int rot_num = UnityEngine.Random.Range(6, 9);
            // The id picks the sector and rot_num adds 6–8 full backward turns. For id 3 with 7
            // turns, the angle is 2*45 - 7*360 + 22 = -2408 degrees.
            int angle = (r - 1) * ANGLE_PER_BLOCK + rot_num * (-360) + ANGLE_PER_BLOCK_2;
            // pinfo goes to OnTweenEnd through setOnCompleteParam.
            LeanTween.rotate(turnPanel, new Vector3(0, 0, angle), 6).setEase(LeanTweenType.easeOutQuad).setOnCompleteParam(pinfo).setOnComplete(OnTweenEnd);
            // Both buttons stay disabled until the next OnShow re-enables them.
            statrButton.enabled = false;
        }

    }

    public void CloseWindow()
    {
        // Setting 1 makes OnHide return to the main panel. A deferred interstitial is shown after
        // closing and its flag is cleared.
        _chooseCount = 1;
        Close();

        if (AdManager.instance.delayShowInterstitial)
        {
            AdManager.instance.ShowInterstitial((int)AD_TYPE.LUCKYGUY, new AdShowCallback());
            AdManager.instance.delayShowInterstitial = false;
        }

    }

    protected override void OnHide()
    {
        base.OnHide();

        if (_chooseCount == 1 && MainPanelControl.instance != null)
            MainPanelControl.instance.ShowWindow();
    }

    /// <summary>
    /// Nothing happens when no video is available. The spin starts only after the ad reports a
    /// reward.
    /// </summary>
    public void StartTurn()
    {
        AdShowCallback adCallBack = new AdShowCallback();
        adCallBack.onRewardSuccess = (int str) =>
        {
            _watched = true;
        };

        if (AdManager.instance.HasVideo(RewardVideoSource.LuckyGuy.ToString()))
        {
            AdManager.instance.ShowAd((int)AD_TYPE.REWARD, adCallBack);
        }
    }

    private void OnTweenEnd(object arg)
    {
        var select = arg as ProbInfo;

        MainPanelControl.instance.openLuckButton.SetActive(false);
        ClientCore.GameRecord.User.IsFirstLuck = false;
        ClientCore.GameRecord.User.IsSecndLuck = false;
        Close();

        // Item id 1 sets the gold count. Ids 2–6 set an item count and read the statistics id from
        // a goods row. Any other id sets no count. If the returned window is not a UIGetReward,
        // nothing is granted or saved.
        var window = TSingleton<ClientCore.UIManager>.Singleton.ShowWindow("GetReward", new object[] { CurrencyType.LUCKGUY }, UILayer.Popup, null, true) as UIGetReward;
        if (window != null)
        {
            if (select.itemId == 1)
            {
                window.goldCount = select.count;
                StatManager.instance.Bonus(select.count, StatBonusSource.RotaryReward);
            }

            if (select.itemId == 2)
            {
                window.zhadanCount = select.count;
                StatManager.instance.Bonus(TSingleton<ClientCore.TableDB>.Singleton.GoodsTable[1003].m_StatisticsId.ToString(), select.count, 0, StatBonusSource.RotaryReward);
            }

            if (select.itemId == 3)
            {
                window.rainbowCount = select.count;
                StatManager.instance.Bonus(TSingleton<ClientCore.TableDB>.Singleton.GoodsTable[1001].m_StatisticsId.ToString(), select.count, 0, StatBonusSource.RotaryReward);
            }

            if (select.itemId == 4)
            {
                window.hammerCount = select.count;
                StatManager.instance.Bonus(TSingleton<ClientCore.TableDB>.Singleton.GoodsTable[1004].m_StatisticsId.ToString(), select.count, 0, StatBonusSource.RotaryReward);
            }

            if (select.itemId == 5)
            {
                window.zhayaoCount = select.count;
                StatManager.instance.Bonus(TSingleton<ClientCore.TableDB>.Singleton.GoodsTable[1002].m_StatisticsId.ToString(), select.count, 0, StatBonusSource.RotaryReward);
            }

            if (select.itemId == 6)
            {
                window.staminaCount = select.count;
                
                StatManager.instance.Bonus(TSingleton<ClientCore.TableDB>.Singleton.GoodsTable[1009].m_StatisticsId.ToString(), select.count, 0, StatBonusSource.RotaryReward);
            }

            window.InitReward();
            // Saved after InitReward, so the record reflects the cleared luck flags and whatever
            // InitReward changes.
            ClientCore.TSingleton<ClientCore.GameRecord>.Singleton.SaveUser(true);
        }
    }
}
