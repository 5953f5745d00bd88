/*
 * Lists friends for asking for or sending lives and passes the selected IDs on to LifeManager.
 * OnShow picks the mode from UIPhysica.instance.chooseCount and asks the login service for the
 * friend list, at most once every three minutes. The response rebuilds one FBFriendInfo row per
 * friend and selects them all. The selection lives in GoodsManager's _requestId list, which Clear
 * empties and which Requets and Giving send. isAll is a toggle that ChooseAll applies to every row
 * and then inverts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Loxodon.Framework.Contexts;
using Loxodon.Framework.Net;
using Loxodon.Framework.Requests;
using Loxodon.Framework.Asynchronous;
using UnityEngine;
using UnityEngine.UI;
using ClientCore;

public class UIFriendInteraction : BaseWindow
{

  public GameObject test;
  private int numRow;

  public RectTransform mainContent;
  public GridLayoutGroup contentGridGroup;
  public ScrollRect scrollRect;

  public GameObject friendContent;
  public GameObject newsContent;

  public Text tieleText;
  public Button RequestButton;
  public Button GivingButton;
  public Button ShareButton;
  public Image allImage;
  private bool isAll;
  int _closeInt;
  /// <summary>
  /// Starts at -180 so the first RequestFriends call passes the 180-second gate once any game time
  /// has passed.
  /// </summary>
  private float _lastRequestTime = -180;
  protected override void OnShow(params object[] param)
  {
    _closeInt = 1;
    // Only the values 1 and 2 change the title and buttons; any other value leaves them as the
    // last show set them.
    if (UIPhysica.instance.chooseCount == 1)
    {
      tieleText.text = "Ask For Life";
      RequestButton.gameObject.SetActive(true);
      GivingButton.gameObject.SetActive(false);
    }
    else if (UIPhysica.instance.chooseCount == 2)
    {
      tieleText.text = "Send Life";
      RequestButton.gameObject.SetActive(false);
      GivingButton.gameObject.SetActive(true);
    }
    RequestFriends();
  }
  /// <summary>
  /// 初始化
  /// </summary>
  void Init()
  {
    Clear();
    ChooseAll();
  }
  public void RequestFriends()
  {
    if ((Time.time - _lastRequestTime) > 3 * 60)
    {
      _lastRequestTime = Time.time;
      ApplicationContext context = Context.GetApplicationContext();
      ILoginService GameLogin = context.GetService<ILoginService>();
      GameLogin.RequestFriends(this.OnResponseFriends);
    }
  }

  /// <summary>
  /// An empty dictionary swaps the friend list for the news panel and the Share button. Otherwise
  /// each key becomes FBid and each value becomes both the label and FBname. isAll is set true just
  /// before ChooseAll so that every new row ends up selected.
  /// </summary>
  void OnResponseFriends(Dictionary<string, string> friendsDic)
  {
    Clear();
    if (friendsDic.Count > 0)
    {
      friendContent.gameObject.SetActive(true);
      newsContent.gameObject.SetActive(false);
      ShareButton.gameObject.SetActive(false);
      foreach (KeyValuePair<string, string> kvp in friendsDic)
      {
        GameObject clone = Instantiate<GameObject>(test);
        clone.transform.SetParent(this.mainContent);
        clone.transform.localScale = Vector3.one;
        clone.GetComponent<FBFriendInfo>().NameText.text = kvp.Value.ToString();
        clone.GetComponent<FBFriendInfo>().FBid = kvp.Key;
        clone.GetComponent<FBFriendInfo>().FBname = kvp.Value.ToString();
        clone.GetComponent<FBFriendInfo>().OnClickRequest();
      }
      isAll = true;
      ChooseAll();
    }
    else
    {
      friendContent.gameObject.SetActive(false);
      newsContent.gameObject.SetActive(true);
      ShareButton.gameObject.SetActive(true);
    }
  }
  /// <summary>
  /// 清空
  /// </summary>
  void Clear()
  {
    // The true argument includes inactive rows, so hidden entries are destroyed too, and the
    // shared selection list is emptied along with them.
    FBFriendInfo[] friendInfo = mainContent.GetComponentsInChildren<FBFriendInfo>(true);
    for (int i = 0; i < friendInfo.Length; i++)
    {
      Destroy(friendInfo[i].gameObject);
    }
    TSingleton<GoodsManager>.Singleton._requestId.Clear();
  }

  /// <summary>
  /// 初始化好友列表
  /// </summary>
  void InitFriend()
  {
    int friendNum = 0;
    List<string> idList = new List<string>();
    List<string> nameList = new List<string>();
    List<string> inviteName = new List<string>();
    List<string> inviteId = new List<string>();
    friendNum = LoginGame.instance.FbInfoDic.Count;
    foreach (KeyValuePair<string, string> kvp in LoginGame.instance.FbInfoDic)
    {

      GameObject clone = Instantiate<GameObject>(test);
      clone.transform.SetParent(this.mainContent);
      clone.transform.localScale = Vector3.one;
      clone.GetComponent<FBFriendInfo>().NameText.text = kvp.Value.ToString();
      clone.GetComponent<FBFriendInfo>().FBid = kvp.Key;
      clone.GetComponent<FBFriendInfo>().FBname = kvp.Value.ToString();
      clone.GetComponent<FBFriendInfo>().OnClickRequest();
    }
    // Ceil of an int leaves it unchanged. Rows are laid out two per line, giving spacing.y *
    // (lines + 1) + 138 * lines. For example, 4 friends give 2 lines, 3 spacings plus 276, and 5
    // friends give 3 lines, 4 spacings plus 414.
    numRow = (int)Mathf.Ceil(friendNum);
    if (friendNum % 2 == 0)
    {
      mainContent.sizeDelta = new Vector2(mainContent.sizeDelta.x, contentGridGroup.spacing.y * (numRow / 2 + 1) + 138 * (numRow / 2));
    }
    else if (friendNum % 2 != 0)
    {
      mainContent.sizeDelta = new Vector2(mainContent.sizeDelta.x, contentGridGroup.spacing.y * (numRow / 2 + 2) + 138 * (numRow / 2 + 1));
    }
  }

  /// <summary>
  /// 请求赠送体力
  /// </summary>
  public void Requets()
  {
    if (TSingleton<GoodsManager>.Singleton._requestId.Count > 0)
    {
      Debug.LogError("请求体力");
      LifeManager.instance.SendMessage(GameRequestType.RequestLife, TSingleton<GoodsManager>.Singleton._requestId);
    }
  }
  /// <summary>
  /// 赠送体力
  /// </summary>
  public void Giving()
  {
    // Sends are capped at ten per user record. With 7 already in FBSendId, 3 selected friends go
    // out, but 4 are refused with a log message.
    if (TSingleton<GoodsManager>.Singleton._requestId.Count > 0)
    {
      if (GameRecord.User.FBSendId.Count < 10)
      {
        if (TSingleton<GoodsManager>.Singleton._requestId.Count <= 10 - GameRecord.User.FBSendId.Count)
        {
          LifeManager.instance.SendMessage(GameRequestType.SendLife, TSingleton<GoodsManager>.Singleton._requestId);
        }
        else
        {
          Debug.LogError("即将赠送的人数超过上限!");
        }
      }
      else
      {
        Debug.LogError("已赠送十人!");
      }
    }
  }
  /// <summary>
  /// 分享
  /// </summary>
  public void Share()
  {
    LoginGame.instance.OnClickFBShare();
  }

  /// <summary>
  /// 全选
  /// </summary>
  public void ChooseAll()
  {
    FBFriendInfo[] friendInfo = mainContent.GetComponentsInChildren<FBFriendInfo>(true);
    // Applies the current isAll to every row's isClick and shows allImage only when deselecting.
    // It then flips isAll so the next call does the opposite.
    if (isAll)
    {
      allImage.gameObject.SetActive(false);
      for (int i = 0; i < friendInfo.Length; i++)
      {
        friendInfo[i].isClick = isAll;
        friendInfo[i].AddClick();
      }
      isAll = false;
    }
    else
    {
      allImage.gameObject.SetActive(true);
      for (int i = 0; i < friendInfo.Length; i++)
      {
        friendInfo[i].isClick = isAll;
        friendInfo[i].AddClick();
      }
      isAll = true;
    }

  }
  public void CloseWindow()
  {
    _closeInt = 1;
    Close();
  }
  protected override void OnHide()
  {
    base.OnHide();
    if (_closeInt == 1 && MainPanelControl.instance != null)
    {
      MainPanelControl.instance.ShowAnimation();
    }
  }
}
