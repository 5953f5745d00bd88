/*
 * Booster introduction window for user levels 10, 16 and 18. The level is read once at init and
 * picks the sprite and tip shown. It may resume the newbie guide on show. GetBomb grants two of
 * the matching item, clears that item's guide flag, saves, and opens level start after the window
 * hides.
 */
using ClientCore;

using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UINewBooster : BaseWindow
{
    public Image texiaoImage;
    public Image bombImage;
    public Text bombTip;
    public Sprite[] bombSprite;

    int chooseCount = 0;
    int mlevel;

    protected override void OnInited()
    {
        base.OnInited();

        // Captured once in OnInited, not reread on later shows.
        mlevel = GameRecord.User.level;
    }
    protected override void OnShow(object[] param)
    {
        base.OnShow(param);
        chooseCount = 0;
        Init();

        if (!PlayerData.instance.IsFinishGuide)
        {
            var table = TSingleton<TableDB>.Singleton.NewbieGuideTable;

            if (table.ContainsRow(PlayerData.instance.GuideId))
            {
                TableNewbieGuide guideCfg = TSingleton<TableDB>.Singleton.NewbieGuideTable[PlayerData.instance.GuideId];

                // The guide resumes after 0.5 s only when the guide row exists and the manager's
                // current guide is scene 2, type 1.
                if (guideCfg != null && GuideManager.instance.curGuideCfg.m_Scene == 2 && GuideManager.instance.curGuideCfg.m_GuideType == 1)
                {
                    StartCoroutine(GuideManager.instance.WaitShowGuide(0.5f));
                }
            }
        }
    }

    void Init()
    {
        // Any other level leaves the previous sprite and tip in place.
        if (mlevel == 10)
        {
            bombImage.sprite = bombSprite[0];
            bombTip.text = "Use this item to get a Bomb when the level starts.";
        }

        if (mlevel == 16)
        {
            bombImage.sprite = bombSprite[1];
            bombTip.text = "Use this item to get a Rainbow Bomb when the level starts.";
        }

        if (mlevel == 18)
        {
            bombImage.sprite = bombSprite[2];
            bombTip.text = "Use this item to get a Rainbow Bomb and a stick of Dynamite when the level starts.";
        }

        bombImage.SetNativeSize();
    }

    void Update()
    {
        if (!visible)
            return;

        texiaoImage.transform.Rotate(Vector3.back * 1.5f);
    }

    public void GetBomb()
    {
        // Any other level grants nothing here, but still saves and opens level start.
        if (mlevel == 10)
        {
            GameRecord.User.itemZhaDanCount += 2;
            GameRecord.User.IsZDItmesGuide = false;
        }

        if (mlevel == 16)
        {
            GameRecord.User.itemCaihongCount += 2;
            GameRecord.User.IsChItmesGuide = false;
        }

        if (mlevel == 18)
        {
            GameRecord.User.itemZhaYaoCount += 2;
            GameRecord.User.IsZYItmesGuide = false;
            
        }

        TSingleton<GameRecord>.Singleton.SaveUser(true);
        // Only this path sets 1. OnShow resets it to 0, so other ways of closing do not open level
        // start.
        chooseCount = 1;
        Close();
    }

    protected override void OnHide()
    {
        base.OnHide();
        if (chooseCount == 1)
        {
            TSingleton<UIManager>.Singleton.ShowWindow("StartLevel", null, UILayer.Popup, null, true);
        }
    }
}
