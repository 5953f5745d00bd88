/*
 * Shows a reward popup and credits the player's currency, items and stamina when the claim button
 * is used. Callers set the count fields and call InitReward to reveal one slot per nonzero count,
 * while OnShow takes the currency type and an optional callback. GetReward either credits at once
 * (GameScene with GOURMETFESTIVAL) or first flies the gold and item icons to the main panel for
 * 0.8 seconds. Both paths save the user record, set _chooseCount and close, and OnHide then resets
 * the slots and counts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using ClientCore;

public class UIGetReward : BaseWindow
{
  public GameObject objPerson;
  public GameObject objGoldGroup;
  public GameObject objItemGroup;
  /// <summary>
  /// Slots by index: 0 gold, 1 hammer, 2 zhadan, 3 rainbow, 4 zhayao, 5 strength minutes, 6 big
  /// hammer, 7 stamina. InitReward and OnHide rely on at least eight entries.
  /// </summary>
  public RewardItems[] rewardItemImage;

  public GameObject objGoldFly;//飞吧的磨具
  public Image imageItemFly;//道具的模具
  public Image imageTexiao;//光圈的特效

  public Button buttonGetReward;

  [HideInInspector]
  public int goldCount;
  [HideInInspector]
  public int hammerCount;
  [HideInInspector]
  public int zhadanCount;
  [HideInInspector]
  public int zhayaoCount;
  [HideInInspector]
  public int rainbowCount;
  [HideInInspector]
  public int strengthTime;
  [HideInInspector]
  public int bighammerCount;
  [HideInInspector]
  public int staminaCount;
  /// <summary>
  /// Set to 1 only after a claim is credited. OnHide resets the popup only in that case, so hiding
  /// without claiming keeps the counts.
  /// </summary>
  private int _chooseCount;
  /// <summary>
  /// True when any non-gold reward is shown; it decides whether the item icon flies and whether the
  /// item counter animates.
  /// </summary>
  private bool _isHaveItem;
  private System.Action action;
  CurrencyType currencytype = CurrencyType.DRAMA;
  private void InitCount()
  {
    goldCount = 0;
    hammerCount = 0;
    zhadanCount = 0;
    zhayaoCount = 0;
    rainbowCount = 0;
    strengthTime = 0;
    bighammerCount = 0;
    staminaCount = 0;
  }

  protected override void OnCreated()
  {
    base.OnCreated();
    objPerson.SetActive(false);
    objGoldGroup.SetActive(false);
    objItemGroup.SetActive(false);

    InitCount();

    objGoldFly.SetActive(false);
    imageItemFly.gameObject.SetActive(false);
  }

  protected override void OnShow(params object[] param)
  {
    base.OnShow(param);

    buttonGetReward.GetComponent<Image>().enabled = false;
    // Fly objects are put back at their start points on each show, because a previous flight left
    // them at the counters.
    objGoldFly.transform.position = rewardItemImage[0].itemsObj.transform.position;
    imageItemFly.transform.position = objItemGroup.transform.position;
    _chooseCount = 0;
    _isHaveItem = false;
    objPerson.gameObject.SetActive(true);
    buttonGetReward.enabled = true;
    action = null;
    currencytype = CurrencyType.DRAMA;
    // With no arguments the type stays DRAMA and no callback is kept. The button image is shown
    // only for LUCKGUY and DRAMA.
    if (param.Length > 0)
    {
      currencytype = (CurrencyType)param[0];
      if (param.Length > 1)
      {
        action = (Action)param[1];
      }
    }
    if (currencytype == CurrencyType.LUCKGUY || currencytype == CurrencyType.DRAMA)
    {
      buttonGetReward.GetComponent<Image>().enabled = true;
    }
  }

  /// <summary>
  /// 初始化奖励
  /// </summary>
  public void InitReward()
  {
    // Gold has its own group and its own fly object, so this block does not set _isHaveItem.
    if (goldCount > 0)
    {
      objGoldGroup.SetActive(true);
      rewardItemImage[0].itemsObj.SetActive(true);
      rewardItemImage[0].itemsText.text = goldCount.ToString();
      rewardItemImage[0].itemsImage.enabled = true;
      rewardItemImage[0].itemsText.enabled = true;
    }
    // Every item block overwrites the fly sprite, so the last nonzero slot in this order wins.
    // With hammers and stamina both given, the stamina image flies.
    if (hammerCount > 0)//锤子
    {
      objItemGroup.SetActive(true);
      rewardItemImage[1].itemsObj.SetActive(true);
      rewardItemImage[1].itemsText.text = hammerCount.ToString();
      imageItemFly.sprite = rewardItemImage[1].itemsImage.sprite;
      _isHaveItem = true;
    }
    if (zhadanCount > 0)//炸弹
    {
      objItemGroup.SetActive(true);
      rewardItemImage[2].itemsObj.SetActive(true);
      rewardItemImage[2].itemsText.text = zhadanCount.ToString();
      imageItemFly.sprite = rewardItemImage[2].itemsImage.sprite;
      _isHaveItem = true;
    }
    if (rainbowCount > 0)//彩虹
    {
      objItemGroup.SetActive(true);
      rewardItemImage[3].itemsObj.SetActive(true);
      rewardItemImage[3].itemsText.text = rainbowCount.ToString();
      imageItemFly.sprite = rewardItemImage[3].itemsImage.sprite;
      _isHaveItem = true;
    }
    if (zhayaoCount > 0)//闪电
    {
      objItemGroup.SetActive(true);
      rewardItemImage[4].itemsObj.SetActive(true);
      rewardItemImage[4].itemsText.text = zhayaoCount.ToString();
      imageItemFly.sprite = rewardItemImage[4].itemsImage.sprite;
      _isHaveItem = true;
    }
    if (strengthTime > 0)//体力
    {
      objItemGroup.SetActive(true);
      rewardItemImage[5].itemsObj.SetActive(true);
      // Shown as minutes, so 30 displays as 30min.
      rewardItemImage[5].itemsText.text = strengthTime + "min";
      imageItemFly.sprite = rewardItemImage[5].itemsImage.sprite;
      _isHaveItem = true;
    }
    if (bighammerCount > 0)//大锤子
    {
      objItemGroup.SetActive(true);
      rewardItemImage[6].itemsObj.SetActive(true);
      rewardItemImage[6].itemsText.text = bighammerCount.ToString();
      imageItemFly.sprite = rewardItemImage[6].itemsImage.sprite;
      _isHaveItem = true;
    }
    if (staminaCount > 0)//体力
    {
      objItemGroup.SetActive(true);
      rewardItemImage[7].itemsObj.SetActive(true);
      rewardItemImage[7].itemsText.text = staminaCount.ToString();
      imageItemFly.sprite = rewardItemImage[7].itemsImage.sprite;
      _isHaveItem = true;
    }
  }

  //旋转特效
  private void Update()
  {
    if (!visible)
    {
      return;
    }
    // Turns the halo 1.5 degrees per frame, so its speed follows the frame rate.
    imageTexiao.transform.Rotate(Vector3.back * 1.5f);
  }

  public void GetReward()
  {
    buttonGetReward.enabled = false;
    objGoldGroup.SetActive(false);
    objItemGroup.SetActive(false);
    // Immediate crediting is used only in GameScene for GOURMETFESTIVAL. In every other case the
    // coroutine animates toward MainPanelControl's counters first.
    if ((SceneManager.GetActiveScene().name == "GameScene")&&currencytype == CurrencyType.GOURMETFESTIVAL)
    {
      normalGet();
    }
    else
    {
      StartCoroutine(waitForGet());
    }
  }

  private IEnumerator waitForGet()
  {
    if (goldCount > 0)//金币
    {
      objGoldFly.gameObject.SetActive(true);
      objGoldFly.transform.SetParent(MainPanelControl.instance.GoldImage.transform.parent);
      RewardFly(objGoldFly, objGoldFly.transform.position, MainPanelControl.instance.GoldImage.transform.position);
    }
    if (_isHaveItem)//道具
    {
      imageItemFly.gameObject.SetActive(true);
      RewardFly(imageItemFly.gameObject, imageItemFly.transform.position, MainPanelControl.instance.StartImage.transform.position);
    }
    // Matches the 0.8-second tween in RewardFly, so balances change as the icons arrive.
    yield return new WaitForSeconds(0.8f);
    CurrencyManager.instance.AddSilver(goldCount, currencytype);
    GameRecord.User.itemChuiziCount += hammerCount;
    GameRecord.User.itemZhaDanCount += zhadanCount;
    GameRecord.User.itemCaihongCount += rainbowCount;
    GameRecord.User.itemZhaYaoCount += zhayaoCount;
    GameRecord.User.itemBigHammerCount += bighammerCount;
    if (staminaCount > 0)
    {
      Stamina.instance.IncreaseStamina(staminaCount, IncreaseStaminaSource.Spin);
    }
    if (strengthTime > 0)//体力
    {
      // Infinite stamina is extended from its stored end time, so adding 30 minutes to an end 10
      // minutes away leaves 40. Otherwise the timer starts from now and the flag is turned on.
      if (Stamina.instance.staminaIsInfinite)
      {
        GameRecord.User.myTime = DateTime.Parse(GameRecord.User.myTime).AddMinutes(strengthTime).ToString();
      }
      else
      {
        GameRecord.User.myTime = DateTime.Now.AddMinutes(strengthTime).ToString();
        GameRecord.User.staminaIsInfinite = 1;
      }
    }

    MainPanelControl.instance.GoldImage.GetComponent<Animator>().SetBool("isGet",true);
    if (_isHaveItem)//道具
    {
      MainPanelControl.instance.StartImage.GetComponent<Animator>().SetBool("isGet",true);
    }
    // Counts are applied and saved before _chooseCount is set, which OnHide reads to decide
    // whether to zero them.
    TSingleton<GameRecord>.Singleton.SaveUser(true);
    _chooseCount = 1;
    Close();
  }
  /// <summary>
  /// Same crediting as waitForGet, without the flight, the delay or the counter animations.
  /// </summary>
  private void normalGet()
  {
    CurrencyManager.instance.AddSilver(goldCount, currencytype);
    GameRecord.User.itemChuiziCount += hammerCount;
    GameRecord.User.itemZhaDanCount += zhadanCount;
    GameRecord.User.itemCaihongCount += rainbowCount;
    GameRecord.User.itemZhaYaoCount += zhayaoCount;
    GameRecord.User.itemBigHammerCount += bighammerCount;
    if (staminaCount > 0)
    {
      Stamina.instance.IncreaseStamina(staminaCount, IncreaseStaminaSource.Spin);
    }
    if (strengthTime > 0)//体力
    {
      if (Stamina.instance.staminaIsInfinite)
      {
        GameRecord.User.myTime = DateTime.Parse(GameRecord.User.myTime).AddMinutes(strengthTime).ToString();
      }
      else
      {
        GameRecord.User.myTime = DateTime.Now.AddMinutes(strengthTime).ToString();
        GameRecord.User.staminaIsInfinite = 1;
      }
    }
    TSingleton<GameRecord>.Singleton.SaveUser(true);
    _chooseCount = 1;
    Close();
  }

  protected override void OnHide()
  {
    base.OnHide();
    if (_chooseCount == 1)
    {
      objPerson.SetActive(false);
      objGoldGroup.SetActive(false);
      objItemGroup.SetActive(false);
      for (int i = 0; i < rewardItemImage.Length; i++)
      {
        rewardItemImage[i].itemsObj.SetActive(false);
      }
      InitCount();
      // Only GOURMETFESTIVAL rewards invoke the callback passed as the second show argument.
      if (currencytype == CurrencyType.GOURMETFESTIVAL)
      {
        action();
      }
      if (SceneManager.GetActiveScene().name == "MainScene"&&MainPanelControl.instance != null)
      {
        MainPanelControl.instance.ShowWindow();
      }
    }
  }
/// <summary>
/// 飞奖励的相关设置
/// </summary>
/// <param name="obj">飞的物体</param>
/// <param name="from">起始点</param>
/// <param name="to">终点</param>
  private void RewardFly(GameObject obj, Vector3 from, Vector3 to)
  {
    // Both control points sit Constants.gapoffest lower in y than the start, one at the target's x
    // and one at the start's x, and they bend the 0.8-second path between the two ends. The object
    // is hidden when the tween completes.
    Vector3 p2 = new Vector3(to.x,from.y-Constants.gapoffest,0f);
    Vector3 p3 = new Vector3(from.x,from.y - Constants.gapoffest,0f);
    Vector3[] path = new Vector3[]{from,p2,p3,to};
    LTBezierPath line = new LTBezierPath(path);
    float time = 0.8f;
    LeanTween.move(obj,line.pts,time).setEase(LeanTweenType.easeInQuad).setOnComplete(()=>{
        obj.SetActive(false);
        });
  }
}
