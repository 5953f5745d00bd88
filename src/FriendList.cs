/*
 * Fills a scrolling list with one FBFriendInfo row per friend, from either the login friend
 * dictionary (Init) or a fresh request to the login service (RequestFriends). Both paths clear the
 * old rows first and then resize the content height to fit.
 */
using Facebook.Unity;
using Loxodon.Framework.Contexts;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FriendList : MonoBehaviour {
    public GameObject listObj;
    public RectTransform mainContent;
    public GridLayoutGroup contentGridGroup;
    public ScrollRect scrollRect;
    private int numRow;

    /// <summary>
    /// Starting at -180 lets the first request through as soon as game time is past zero.
    /// </summary>
    private float _lastRequestTime = -180f;

    private void Awake()
    {
       
    }

    public void Init()
    {
        Clear();
        InitFriend();
    }

    private void Clear()
    {
        // Passing true also finds rows on inactive objects, so hidden rows are removed as well.
        FBFriendInfo[] temps = mainContent.GetComponentsInChildren<FBFriendInfo>(true);
        for (int i = 0; i < temps.Length; i++)
        {
            Destroy(temps[i].gameObject);
        }
    }

    public void RequestFriends()
    {
        // Throttles requests to one per 180 seconds of game time. Example: a call at 10 s passes,
        // one at 100 s is skipped (90 ≤ 180), and one at 191 s passes.
        if (Time.time - _lastRequestTime > 180)
        {
            _lastRequestTime = Time.time;
            ApplicationContext context = Context.GetApplicationContext();
            ILoginService loginService = context.GetService<ILoginService>();
            loginService.RequestFriends(OnResponseFriends);
        }
    }

    private void OnResponseFriends(Dictionary<string, string> friendsDic)
    {
        Clear();//清除

        var kiter = friendsDic.GetEnumerator();
        while (kiter.MoveNext()) {
            GameObject friendObj = Instantiate(listObj);
            friendObj.transform.SetParent(mainContent);
            friendObj.transform.localScale = Vector3.one;

            // Keys are friend ids and values are names; the news line also shows the name.
            friendObj.GetComponent<FBFriendInfo>().NameText.text = kiter.Current.Value;
            friendObj.GetComponent<FBFriendInfo>().NewsText.text = kiter.Current.Value;

            friendObj.GetComponent<FBFriendInfo>().FBid = kiter.Current.Key;
            friendObj.GetComponent<FBFriendInfo>().FBname = kiter.Current.Value;
        }
        // Dividing by 1 in integers gives one row per friend. Height = spacing.y·(rows+1) +
        // 127·rows; with spacing.y 10 and 5 friends that is 60 + 635 = 695.
        numRow = (int)Mathf.Ceil(friendsDic.Count / 1);
        mainContent.sizeDelta = new Vector2(mainContent.sizeDelta.x,
                     contentGridGroup.spacing.y * (numRow + 1) + 127 * numRow);
    }

    private void InitFriend()
    {
        Debug.Log("初始化游戏中好友!");
        // Rows come from the dictionary already held by LoginGame, with no network call and no
        // throttle.
        Dictionary<string, string> dic = LoginGame.instance.FbInfoDic;
        Debug.Log("LoginGame.instance.IdList:   " + dic.Count);
        var kiter = dic.GetEnumerator();
        while (kiter.MoveNext()) {
            GameObject friendObj = Instantiate(listObj);
            friendObj.transform.SetParent(mainContent);
            friendObj.transform.localScale = Vector3.one;

            friendObj.GetComponent<FBFriendInfo>().NameText.text = kiter.Current.Value;
            friendObj.GetComponent<FBFriendInfo>().NewsText.text = kiter.Current.Value;

            friendObj.GetComponent<FBFriendInfo>().FBid = kiter.Current.Key;
            friendObj.GetComponent<FBFriendInfo>().FBname = kiter.Current.Value;
        }
        numRow = (int)Mathf.Ceil(dic.Count / 1);
        mainContent.sizeDelta = new Vector2(mainContent.sizeDelta.x,
                     contentGridGroup.spacing.y * (numRow + 1) + 127 * numRow);
    }
}
