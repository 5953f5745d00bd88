/*
 * Sends a GET game request whose body carries the logged-in Facebook id as JSON. On success it
 * reads the response's sender_list and hands each non-empty id to the life manager. Whether an id
 * is stored as a sender or as a requester depends on the request type given to the constructor.
 */
using System.Collections.Generic;
using ClientCore;
using ClientCore.Request.HTTP;
using SimpleJson.Reflection;
using UnityEngine;

public class CheckLifeRequest : BaseGameRequest
{
    public CheckLifeRequest(GameRequestType requestType)
        : base(requestType, BestHTTP.HTTPMethods.Get)
    {
        // Builds the body {"fbId":"..."} once, from the id LoginGame holds when the request is
        // constructed.
        content = "{\"fbId\":\"" + LoginGame.instance.loginFBId + "\"}";
    }

    protected override void OnResponseSuccess(string msg, object retContent)
    {
        base.OnResponseSuccess(msg, retContent);
        if(retContent != null)
        {
            var contentdic = retContent as Dictionary<string, object>;
            if (contentdic != null && contentdic.ContainsKey("sender_list"))
            {
                var senderList = contentdic["sender_list"] as List<object>;
                
                Debug.Log("CheckLifeRequest sender list:" + senderList.Count);
                for (int i = 0; i < senderList.Count; i++)
                {
                    var senderId = senderList[i].ToString();
                    if (!string.IsNullOrEmpty(senderId))
                    {
                        // Only the two check types store ids; any other request type walks the
                        // list and stores nothing.
                        if (_requestType == GameRequestType.CheckGiveLife)
                        {
                            LifeManager.instance.AddSender(senderId);
                        }
                        else if( _requestType == GameRequestType.CheckRequestLife)
                        {
                            LifeManager.instance.AddRequester(senderId);
                        }
                    }
                }
            }
        }
    }
}
