/*
 * Builds and updates a scrolling list of friend life messages under mainContent, with one listObj
 * copy per sender. Init clears the existing FBFriendInfo rows and rebuilds them from the parallel
 * ID and request-type lists held in GoodsManager. Awake subscribes CreateItem to LifeManager's
 * sender event, so later senders are appended as new rows. While Facebook is logged in, Update
 * sends a give-life check and a request-life check once per minute.
 */
using ClientCore;
using Facebook.Unity;
using Loxodon.Framework.Contexts;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class FriendsNews : MonoBehaviour
{
    /// <summary>
    /// Prefab cloned for every row; the row setup code reads its FBFriendInfo component, so the
    /// prefab has to carry one.
    /// </summary>
    public GameObject listObj;
    public RectTransform mainContent;
    public GridLayoutGroup contentGridGroup;
    public ScrollRect scrollRect;
    private int numRow;
    /// <summary>
    /// Set in Awake, so the last FriendsNews to wake is the one that instance refers to.
    /// </summary>
    public static FriendsNews instance;
    private ILoginService _loginService;
    /// <summary>
    /// Seconds of logged-in time between the paired check requests sent from Update.
    /// </summary>
    private float _tickSpan = 60;
    private float _runTime = 60;//为了一开始进入时就要检测请求

    void Awake()
    {
        instance = this;
        ApplicationContext context = Context.GetApplicationContext();
        _loginService = context.GetService<ILoginService>();
        // LifeManager.instance has to exist before this Awake runs; OnDestroy removes the same
        // handler.
        LifeManager.instance.EventAddSender += instance_EventAddSender;
    }

    void instance_EventAddSender(string obj, GameRequestType requestType)
    {
        CreateItem(obj, requestType);
    }

    void OnDestroy()
    {
        // When LifeManager.instance is already null, for example because it was torn down first,
        // unsubscribing is skipped.
        if (LifeManager.instance != null)
        {
            LifeManager.instance.EventAddSender -= instance_EventAddSender;
        }

    }

    void Update()
    {
        // The timer only advances while logged in, so time spent logged out does not count toward
        // the next check.
        if (!isFBLogin)
        {
            return;
        }
        _runTime += Time.deltaTime;
        // Because _runTime starts equal to _tickSpan, the first logged-in frame sends both checks
        // at once; after that they go out every 60 seconds.
        if (_runTime >= _tickSpan)
        {
            CheckLifeRequest lifeRequest = new CheckLifeRequest(GameRequestType.CheckGiveLife);
            lifeRequest.Send();

            CheckLifeRequest requestLifeReq = new CheckLifeRequest(GameRequestType.CheckRequestLife);
            requestLifeReq.Send();

            _runTime = 0;
        }
    }

    private bool isFBLogin
    {
        get
        {
            return FB.IsLoggedIn;
        }
    }
    public void Init()
    {
        // Clearing first means repeated Init calls replace the rows instead of stacking
        // duplicates.
        Clear();
        InitFriend();
    }

    void Clear()
    {
        // includeInactive is true, so hidden rows are removed as well.
        FBFriendInfo[] infos = mainContent.GetComponentsInChildren<FBFriendInfo>(true);
        for (int i = 0; i < infos.Length; ++i)
        {
            GameObject.Destroy(infos[i].gameObject);
        }
    }

    void InitFriend()
    {
        Debug.Log("初始化游戏中好友新消息!");
        int count = 0;
        List<string> _list = new List<string>();
        List<GameRequestType> _listType = new List<GameRequestType>();

        // _newsID and _newRequestType are parallel lists that share an index; an ID is collected
        // once if it also appears in the user's FBGetId or FBSendId list.
        for (int i = 0; i < GoodsManager.Singleton._newsID.Count; i++)
        {
            if (GameRecord.User.FBGetId.Contains(GoodsManager.Singleton._newsID[i]))
            {
                if (!_list.Contains(GoodsManager.Singleton._newsID[i]))
                {
                    _list.Add(GoodsManager.Singleton._newsID[i]);
                }
                if (!_listType.Contains(GoodsManager.Singleton._newRequestType[i]))
                {
                    _listType.Add(GoodsManager.Singleton._newRequestType[i]);
                }
            }
            if (GameRecord.User.FBSendId.Contains(GoodsManager.Singleton._newsID[i]))
            {
                if (!_list.Contains(GoodsManager.Singleton._newsID[i]))
                {
                    _list.Add(GoodsManager.Singleton._newsID[i]);
                }
                if (!_listType.Contains(GoodsManager.Singleton._newRequestType[i]))
                {
                    _listType.Add(GoodsManager.Singleton._newRequestType[i]);
                }
            }
        }
        // Removes the first occurrence of each collected ID, along with the type at the same
        // index, so the two lists stay aligned. For example, _newsID [a, b, a] with a collected
        // becomes [b, a].
        for (int i = 0; i < _list.Count; i++)
        {
            int index = GoodsManager.Singleton._newsID.IndexOf(_list[i]);
            if (index >= 0)
            {
                GoodsManager.Singleton._newsID.RemoveAt(index);
                if (index < GoodsManager.Singleton._newRequestType.Count)
                {
                    GoodsManager.Singleton._newRequestType.RemoveAt(index);
                }
            }
        }

        // Rows are built only when both lists still have equal length; otherwise count stays 0 and
        // no rows are created.
        if (GoodsManager.Singleton._newsID.Count == GoodsManager.Singleton._newRequestType.Count)
        {
            count = GoodsManager.Singleton._newsID.Count;
        }

        for (int i = 0; i < count; i++)
        {
            // Rows come from whatever remains in the GoodsManager lists after the removal above.
            GameObject _item = GameObject.Instantiate(listObj);
            _item.transform.SetParent(mainContent);
            _item.transform.localScale = Vector3.one;

            _item.GetComponent<FBFriendInfo>().NameText.text = LoginGame.instance.FbInfoDic[GoodsManager.Singleton._newsID[i]];
            _item.GetComponent<FBFriendInfo>().gameRequestType = GoodsManager.Singleton._newRequestType[i];

            // Only SendLife and RequestLife set NewsText; any other type keeps the prefab's text.
            if (_item.GetComponent<FBFriendInfo>().gameRequestType == GameRequestType.SendLife)
            {
                _item.GetComponent<FBFriendInfo>().NewsText.text = "has send you one life";
            }
            else if (_item.GetComponent<FBFriendInfo>().gameRequestType == GameRequestType.RequestLife)
            {
                _item.GetComponent<FBFriendInfo>().NewsText.text = "has ask you one life";
            }
            _item.GetComponent<FBFriendInfo>().FBid = GoodsManager.Singleton._newsID[i];
            _item.GetComponent<FBFriendInfo>().FBname = LoginGame.instance.FbInfoDic[GoodsManager.Singleton._newsID[i]];
            // RegisterEvent runs last, after FBid and FBname are filled in.
            _item.GetComponent<FBFriendInfo>().RegisterEvent();
        }
        // Each row is 127 units tall, with spacing above, between and below the rows. For example,
        // spacing.y 10 and 3 rows give 10*4 + 127*3 = 421.
        numRow = (int)Mathf.Ceil(count);
        mainContent.sizeDelta = new Vector2(mainContent.sizeDelta.x, contentGridGroup.spacing.y * (numRow + 1) + 127 * numRow);
    }

    /// <summary>
    /// Appends one row for a sender reported through LifeManager's event, without clearing the
    /// existing rows.
    /// </summary>
    void CreateItem(string senderId, GameRequestType requestType)
    {
        string senderName = LoginGame.instance.FbInfoDic[senderId];
        GameObject _item = GameObject.Instantiate(listObj);
        _item.transform.SetParent(mainContent);
        _item.transform.localScale = Vector3.one;
        _item.GetComponent<FBFriendInfo>().NameText.text = senderName;
        _item.GetComponent<FBFriendInfo>().gameRequestType = requestType;

        // Here the check request types choose the message text, rather than SendLife and
        // RequestLife as in InitFriend.
        if (_item.GetComponent<FBFriendInfo>().gameRequestType == GameRequestType.CheckGiveLife)
        {
            _item.GetComponent<FBFriendInfo>().NewsText.text = "has send you one life";
        }
        else if (_item.GetComponent<FBFriendInfo>().gameRequestType == GameRequestType.CheckRequestLife)
        {
            _item.GetComponent<FBFriendInfo>().NewsText.text = "has ask you one life";
        }
        _item.GetComponent<FBFriendInfo>().FBid = senderId;
        _item.GetComponent<FBFriendInfo>().FBname = senderName;
        _item.GetComponent<FBFriendInfo>().RegisterEvent();
    }
}
