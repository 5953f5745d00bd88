/*
 * Keeps per-session lists of user IDs to give lives to or request lives from, and sends life
 * requests to the server. AddSender and AddRequester ignore duplicates and raise EventAddSender
 * only for an ID that was newly added. SendMessage wraps the current login ID and a receiver list
 * into JSON and sends it through FBLifeRequest. FBLifeRequest's overrides record stats and show a
 * notice window when the reply arrives.
 */
using System;
using System.Collections.Generic;
using ClientCore;
using UnityEngine;
using Loxodon.Framework.Contexts;

public class LifeManager
{
    private static LifeManager _instance;

    /// <summary>
    /// These lists only block duplicate events; SendMessage takes its receivers from its own
    /// argument.
    /// </summary>
    private List<string> _sendList = new List<string>();
    private List<string> _requestList = new List<string>();

    /// <summary>
    /// Raised for both lists; CheckGiveLife or CheckRequestLife tells listeners which list gained
    /// the ID.
    /// </summary>
    public event Action<string, GameRequestType> EventAddSender;

    public LifeManager()
    {
    }

    public static LifeManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LifeManager();
            }
            return _instance;
        }
    }

    public void AddSender(string userId)
    {
        if (_sendList.Contains(userId))
        {
            return;
        }
        _sendList.Add(userId);
        if (EventAddSender != null)
        {
            EventAddSender(userId, GameRequestType.CheckGiveLife);
        }
    }

    public void RemoveSender(string userId)
    {
        _sendList.Remove(userId);
    }


    public void AddRequester(string userId)
    {
        if (_requestList.Contains(userId))
        {
            return;
        }
        _requestList.Add(userId);
        if (EventAddSender != null)
        {
            EventAddSender(userId, GameRequestType.CheckRequestLife);
        }
    }

    public void RemoveRequester(string userId)
    {
        _requestList.Remove(userId);
    }


    /// <summary>
    /// For example, a list ["a","b"] gives JSON with sender_id set to the login ID and
    /// receiver_list set to [{"id":"a"},{"id":"b"}]. Assigning content signs the JSON, so it must
    /// happen before Send.
    /// </summary>
    public void SendMessage( GameRequestType requestType, List<string> _list )
    {
        SendStatus vo = new SendStatus();
        vo.sender_id = LoginGame.instance.loginFBId;
        vo.receiver_list = new FriendID[_list.Count];
        for (int i = 0; i < _list.Count; i++)
        {
            vo.receiver_list[i] = new FriendID() { id = _list[i] };
        }
        
        FBLifeRequest request = new FBLifeRequest(requestType);

        string json = JsonUtility.ToJson(vo);
        request.content = json;

        request.Send();
    }
}

[Serializable]
public class SendStatus
{
    public string sender_id;
    public FriendID[] receiver_list;
}

[Serializable]
public class FriendID
{
    public string id;
}

public class FBLifeRequest : BaseGameRequest
{
    public FBLifeRequest(GameRequestType requestType) : base(requestType, BestHTTP.HTTPMethods.Post)
    {
    }

    protected override void OnResponseFailure(int errorCode,string errorMsg)
    {
        base.OnResponseFailure(errorCode,errorMsg);
        // Error code 1001 shows the server message in the VersionTip window; other codes are only
        // logged.
        if (errorCode == 1001)
        {
            TSingleton<UIManager>.Singleton.ShowWindow("VersionTip", new object[] { "Tip", errorMsg, false }, UILayer.Notice, null, true);
        }
    }

    protected override void OnResponseSuccess(string msg, object retContent)
    {
        base.OnResponseSuccess(msg,retContent);
        // Only SendLife and TakeLife record a stat, but every success shows the same notice
        // window.
        if (_requestType == GameRequestType.SendLife)
        {
            StatManager.instance.Event(StatEvent.SendLife);
        }
        else if (_requestType == GameRequestType.TakeLife)
        {
            StatManager.instance.Event(StatEvent.RequestLife);
        }

        TSingleton<UIManager>.Singleton.ShowWindow("VersionTip", new object[] { "Tip", "Send success", false }, UILayer.Notice, null, true);
    }
}
