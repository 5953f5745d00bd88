/*
 * Offers a returning player a gift whose contents come from row 14 of the activity table, laid out
 * once in OnCreated. Collecting needs a rewarded ad: GetReward shows it, the callback sets
 * _watched, and Update then calls ShowReward, which clears the gift-box flags and closes. OnHide
 * then opens the GetReward window with the row's amounts after a watched ad, or reopens the main
 * panel's window after CloseWindow.
 */
using ClientCore;
using UnityEngine;
using UnityEngine.UI;

public class UIGiftBox : BaseWindow
{
    /// <summary>
    /// Slots 0–5 hold m_GoldAward, m_ChuiZiAward, m_ZhaDanAward, m_CaiHongAward, m_ZhaYaoAward and
    /// m_BigHammerAward, so this array and texiaoImage need at least six entries.
    /// </summary>
    public RewardItems[] GiftObj;

    public Image[] texiaoImage;

    public Button FreeButton;

    public Text contentText;

    /// <summary>
    /// 0 = nothing on hide, 1 = open the reward window, 2 = reopen the main panel window.
    /// </summary>
    int _chooseCount;

    bool _watched;

    TableActivity reward = new TableActivity();

    protected override void OnCreated()
    {
        base.OnCreated();
        // The row is read once, so later table changes are not shown by this instance.
        reward = TSingleton<TableDB>.Singleton.ActivityTable[14];
        InitGift();
    }

    protected override void OnShow(params object[] param)
    {
        base.OnShow(param);
        if (PlayerData.instance.playerName != null)
        {
            // The greeting is set only when a player name exists; otherwise the text is left as it
            // was.
            contentText.text = PlayerData.instance.playerName + ",Welcome back!click to collect your reward.";
        }
        FreeButton.enabled = true;
        _chooseCount = 0;
        PlayerData.instance.IsShowGiftBox = false;
    }

    public void CloseWindow()
    {
        _chooseCount = 2;
        Close();
    }

    void Update()
    {
        if (!visible)
            return;

        for (int i = 0; i < texiaoImage.Length; i++)
        {
            // Only the glows of gifts with a positive amount are active, so only those spin.
            if (texiaoImage[i].IsActive())
            {
                texiaoImage[i].transform.Rotate(Vector3.back * 1.5f);
            }
        }
        // The ad callback only sets _watched; the reward is handled here on the next frame.
        if (_watched)
        {
            _watched = false;
            FreeButton.enabled = false;
            ShowReward();
        }
    }

    private void InitGift()
    {
        // Hides every slot first, then shows only the awards whose amount is above zero.
        for (int i = 0; i < GiftObj.Length; i++)
        {
            GiftObj[i].itemsObj.SetActive(false);
        }
        for (int i = 0; i < texiaoImage.Length; i++)
        {
            texiaoImage[i].gameObject.SetActive(false);
        }
        var str = TSingleton<TableDB>.Singleton.RewardImageTable[1];
        if (reward.m_GoldAward > 0)
        {
            GiftObj[0].itemsObj.SetActive(true);
            GiftObj[0].itemsText.text = reward.m_GoldAward.ToString();
            texiaoImage[0].gameObject.SetActive(true);
        }
        if (reward.m_ChuiZiAward > 0)
        {
            GiftObj[1].itemsObj.SetActive(true);
            GiftObj[1].itemsText.text = reward.m_ChuiZiAward.ToString();
            texiaoImage[1].gameObject.SetActive(true);
        }
        if (reward.m_ZhaDanAward > 0)
        {
            GiftObj[2].itemsObj.SetActive(true);
            GiftObj[2].itemsText.text = reward.m_ZhaDanAward.ToString();
            texiaoImage[2].gameObject.SetActive(true);
        }
        if (reward.m_CaiHongAward > 0)
        {
            GiftObj[3].itemsObj.SetActive(true);
            GiftObj[3].itemsText.text = reward.m_CaiHongAward.ToString();
            texiaoImage[3].gameObject.SetActive(true);
        }
        if (reward.m_ZhaYaoAward > 0)
        {
            GiftObj[4].itemsObj.SetActive(true);
            GiftObj[4].itemsText.text = reward.m_ZhaYaoAward.ToString();
            texiaoImage[4].gameObject.SetActive(true);
        }
        if (reward.m_BigHammerAward > 0)
        {
            GiftObj[5].itemsObj.SetActive(true);
            GiftObj[5].itemsText.text = reward.m_BigHammerAward.ToString();
            texiaoImage[5].gameObject.SetActive(true);
        }
    }
    public void GetReward()
    {
        AdShowCallback callback = new AdShowCallback();
        callback.onRewardSuccess = (str) => {
            _watched = true;
        };
        // If no video is available, nothing happens and the button stays usable.
        if (AdManager.instance.HasVideo(RewardVideoSource.GiftBox.ToString()))
        {
            AdManager.instance.ShowAd(ADType.GiftBox, callback);
        }

    }

    private void ShowReward()
    {
        // Clears all three gift-box flags, hides the main panel's free marker and passes the
        // current hour (0–23) to TakeSuperGift.
        PlayerData.instance.IsFirstGiftBox = false;
        PlayerData.instance.IsSecondGiftBox = false;
        PlayerData.instance.IsThirdGiftBox = false;
        MainPanelControl.instance.openFree.SetActive(false);
        NativeTools.instance.TakeSuperGift(System.DateTime.Now.Hour);
        _chooseCount = 1;
        Close();
    }

    void initReward()
    {
        var reward = this.reward;
        // Opens the reward window with CurrencyType.GIFTBOX, copies the row's amounts into it,
        // including m_InfiniteStrength as the stamina time, and then builds its display. If the
        // window doesn't open, nothing is granted here.
        var win = (UIGetReward)TSingleton<UIManager>.Singleton.ShowWindow("GetReward", new object[] { CurrencyType.GIFTBOX });
        if (win != null)
        {
            win.goldCount = reward.m_GoldAward;
            win.hammerCount = reward.m_ChuiZiAward;
            win.zhadanCount = reward.m_ZhaDanAward;
            win.zhayaoCount = reward.m_ZhaYaoAward;
            win.rainbowCount = reward.m_CaiHongAward;
            win.strengthTime = reward.m_InfiniteStrength;
            win.bighammerCount = reward.m_BigHammerAward;
            win.InitReward();
        }
    }

    protected override void OnHide()
    {
        base.OnHide();
        // Choosing happens before Close, so OnHide knows which path the player took.
        if (_chooseCount == 1)
        {
            initReward();
        }
        if (_chooseCount == 2 && MainPanelControl.instance != null)
        {
            MainPanelControl.instance.ShowWindow();
        }
    }
}
