/*
 * Save upload: the login fields plus a data string are serialized to JSON and sent as a POST body.
 */
using UnityEngine;
using BestHTTP;

public class ReqSaveData : ReqLoginInfo
{
    public string data;
}
public class SaveDataRequest : BaseGameRequest
{
    public SaveDataRequest(ReqSaveData savaDataInfo)
        : base(GameRequestType.SaveData, HTTPMethods.Post)
    {
        content = JsonUtility.ToJson(savaDataInfo);
    }
}
