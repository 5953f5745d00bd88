/*
 * Shows a gold amount and, optionally, one item stack passed as show parameters, then grants them
 * when collected. GetReward starts waitForGet. That coroutine flies the icons to the gold counter,
 * in the game scene or on the main panel, waits 0.8 s, credits silver and items, saves, refreshes
 * the gold label and closes. While the window is visible, Update spins a glow image.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using Org.BouncyCastle.Utilities.Date;
using ClientCore;

public class UIGetProfits : BaseWindow
{

    public GameObject itemsObj;

    public Image itemsImage;

    public Text itemsText;

    /// <summary>
    /// Indexed by the integer value of RewardType, which is passed in as param[2].
    /// </summary>
    public Sprite[] itemSprite;

    public Text goldText;

    public Image goldImage;

    public GameObject personObj;

    public GameObject rewardObj;

    public GameObject goldFly;

    public GameObject itemFly;

    public Image texiaoImage;

    public GameObject goldObj;

    public Image goldPositionImage;

    public Text goldCountText;

    int goldCount;

    int itemsCount;

    int _chooseCount;

    /// <summary>
    /// Both fields go back to these defaults on each show before the parameters are read.
    /// </summary>
    RewardType rewardtype = RewardType.None;

    CurrencyType currencytype = CurrencyType.PROFITS;

    protected override void OnCreated()
    {
        base.OnCreated();
        personObj.gameObject.SetActive(false);
        goldImage.gameObject.SetActive(true);
        itemsObj.SetActive(false);
        goldObj.SetActive(false);
    }

    protected override void OnInited()
    {
        base.OnInited();
        InitGold();
    }

    private void InitGold()
    {
        goldCountText.text = CurrencyManager.instance.Silver.ToString();
        // Balances of seven or more digits (e.g. 1234567) get font size 38 instead of 40.
        if (CurrencyManager.instance.Silver.ToString().Length >= 7)
        {
            goldCountText.fontSize = 38;
        }
        else
        {
            goldCountText.fontSize = 40;
        }
    }

    protected override void OnShow(object[] param)
    {
        base.OnShow(param);
        // Moves the fly objects back to their start icons, since the last collect moved them.
        goldFly.transform.position = goldImage.transform.position;
        itemFly.transform.position = itemsImage.transform.position;
        _chooseCount = 1;
        goldObj.SetActive(false);
        // The in-game gold counter appears only in the scene named "GameScene".
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "GameScene")
        {
            goldObj.SetActive(true);
        }
        goldImage.gameObject.SetActive(true);
        itemsObj.SetActive(false);
        rewardObj.GetComponent<Button>().enabled = true;
        goldCount = 0;
        itemsCount = 0;
        rewardtype = RewardType.None;
        currencytype = CurrencyType.PROFITS;
        personObj.gameObject.SetActive(true);
        // Parameter layout: [0] int gold, [1] bool has item, [2] RewardType (also the sprite
        // index), [3] int item count, and an optional [4] CurrencyType. When any parameters are
        // given, [1] must also be present, and the boxed types must match or the casts throw.
        if (param.Length > 0)
        {
            goldCount = (int)param[0];
            goldText.text = goldCount.ToString();
            if ((bool)param[1])
            {
                itemsObj.SetActive(true);
                rewardtype = (RewardType)param[2];
                itemsImage.sprite = itemSprite[(int)param[2]];
                itemFly.GetComponent<Image>().sprite = itemSprite[(int)param[2]];
                itemFly.GetComponent<Image>().SetNativeSize();
                itemsCount = (int)param[3];
                itemsText.text = itemsCount.ToString();
            }
            if (param.Length > 4)
            {
                currencytype = (CurrencyType)param[4];
            }
        }


    }

    void Update()
    {
        if (!visible)
            return;

        // Turns 1.5 degrees per frame, so the spin speed follows the frame rate.
        texiaoImage.transform.Rotate(Vector3.back * 1.5f);
    }

    public void GetReward()
    {
        // Disables the button at once so a second tap can't start another collect.
        rewardObj.GetComponent<Button>().enabled = false;
        goldImage.gameObject.SetActive(false);
        StartCoroutine(waitForGet());
    }
    IEnumerator waitForGet()
    {
        goldFly.gameObject.SetActive(true);
        // In the game scene only gold flies, to the local counter. Elsewhere the gold, and any
        // item, are moved under the main panel and fly to its gold and start images.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "GameScene")
        {

            RewardFly(goldFly, goldFly.transform.position, goldPositionImage.transform.position);
        }
        else
        {
            goldFly.transform.SetParent(MainPanelControl.instance.GoldImage.transform.parent);
            RewardFly(goldFly, goldFly.transform.position, MainPanelControl.instance.GoldImage.transform.position);
            if (rewardtype != RewardType.None)
            {
                itemFly.gameObject.SetActive(true);
                RewardFly(itemFly, itemFly.transform.position, MainPanelControl.instance.StartImage.transform.position);
            }
        }
        // Matches the 0.8 s flight time in RewardFly.
        yield return new WaitForSeconds(0.8f);
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MainScene")
        {
            MainPanelControl.instance.GoldImage.GetComponent<Animator>().SetBool("isGet",true);

            if (rewardtype != RewardType.None)
            {
                MainPanelControl.instance.StartImage.GetComponent<Animator>().SetBool("isGet", true);
            }
        }
        // Credits the gold under the given currency type; only the four listed item types add item
        // counts.
        CurrencyManager.instance.AddSilver(goldCount,currencytype);
        if (rewardtype == RewardType.ZhaDanType) { GameRecord.User.itemZhaDanCount += itemsCount; }
        if (rewardtype == RewardType.RainbowType) { GameRecord.User.itemCaihongCount += itemsCount; }
        if (rewardtype == RewardType.ZhaYaoType) { GameRecord.User.itemZhaYaoCount += itemsCount; }
        if (rewardtype == RewardType.HammerType) { GameRecord.User.itemChuiziCount += itemsCount; }
        TSingleton<GameRecord>.Singleton.SaveUser(true);
        _chooseCount = 1;
        itemsObj.SetActive(false);
		// Refreshes the gold label after the credit.
		InitGold();
        Close();
    }
    protected override void OnHide()
    {
        base.OnHide();
        if (_chooseCount == 1)
        {

            personObj.gameObject.SetActive(false);
        }
    }

    void RewardFly(GameObject obj, Vector3 from, Vector3 to)
    {
        Vector3 to1 = new Vector3(to.x, from.y - Constants.gapoffest, 0);
        Vector3 to2 = new Vector3(from.x, from.y - Constants.gapoffest, 0);
        Vector3[] tos = { from, to1, to2, to };
        LTBezierPath LBP = new LTBezierPath(tos);

        float t = 0.8f;//总时间
        // Moves along the path's point array for 0.8 s with a quadratic ease-in, then hides the
        // object so it can be reused on the next show.
        LeanTween.move(obj, LBP.pts, t).setEase(LeanTweenType.easeInQuad).setOnComplete(() =>
        {
            obj.SetActive(false);

        });
    }
}
