/*
 * One row in the friends list, holding a friend's id and name. In selection mode a click toggles a
 * check image and keeps the id in GoodsManager's _requestId list. Otherwise RegisterEvent wires
 * the button to send a life or accept a gifted one, and the row then removes itself.
 */
using System;
using System.Collections.Generic;
using ClientCore;
using Facebook.Unity;
using Loxodon.Framework.Contexts;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class FBFriendInfo : MonoBehaviour
{
    public Text NameText;
    public Text NewsText;
    public Button infoButton;
    public Image infoImage;
    public string FBname;
    public string FBid;
    public GameRequestType gameRequestType;
    public bool isClick;

    public void OnClickRequest()
    {
        infoButton.onClick.AddListener(()=>AddClick());
    }

    public void AddClick()
    {
        // Contains checks keep the id in _requestId at most once and make removal a no-op if it is
        // absent.
        if (isClick)
        {
            infoImage.gameObject.SetActive(false);
            isClick = false;
            if (TSingleton<GoodsManager>.Singleton._requestId.Contains(FBid)) {
                TSingleton<GoodsManager>.Singleton._requestId.Remove(FBid); 
            }
        }
        else
        {
            infoImage.gameObject.SetActive(true);
            isClick = true;
            if (!TSingleton<GoodsManager>.Singleton._requestId.Contains(FBid)) {
                TSingleton<GoodsManager>.Singleton._requestId.Add(FBid); 
            }
        }
    }
    
    public void RegisterEvent()
    {
        // Any other request type leaves the button without a listener.
        if (gameRequestType == GameRequestType.CheckRequestLife)
        {
            OnClickSend();
        }
        else if (gameRequestType == GameRequestType.CheckGiveLife)
        {
            OnClickAccept();
        }
    }
    
    private void OnClickSend() 
    {
        infoButton.onClick.AddListener(() =>
        {
            LifeManager.instance.SendMessage(GameRequestType.SendLife, new List<string>(){FBid});//告诉服务器 赠送体力的通知    
            // Besides notifying the server, the requester is also removed locally, and then the
            // row is destroyed so it cannot be clicked twice.
            LifeManager.instance.RemoveRequester(FBid);//本地也移除请求体力用户---FBid
            Destroy(gameObject);
        });
    }

    private void OnClickAccept()
    {
        infoButton.onClick.AddListener(() =>
        {
            TakeLifeRequest request = new TakeLifeRequest(FBid);
            request.Send();
            LifeManager.instance.RemoveSender(FBid);
            Destroy(gameObject);
        });
    }
}
