/*
 * Serializes a ReqLoginInfo to JSON as the login request content. The outcome is reported through
 * onLoginResponse as (true, server message) or (false, "error:" plus the code).
 */
using UnityEngine;
using System;
using BestHTTP;

public class ReqLoginInfo {
    public int loginType;
    public string loginId;
    public string platform;
}
public class LoginRequest : BaseGameRequest {

    //登陆信息
    private ReqLoginInfo _loginInfo;
    /// <summary>
    /// Nothing is reported while this is null, so callers must assign it to get the result.
    /// </summary>
    public Action<bool, string> onLoginResponse;

    public LoginRequest(ReqLoginInfo loginInfo)
        : base(GameRequestType.Login, HTTPMethods.Get)
    {
        _loginInfo = loginInfo;

        content = JsonUtility.ToJson(loginInfo);
    }
    
    protected override void OnResponseSuccess(string msg, object retContent)
    {
        base.OnResponseSuccess(msg, retContent);
        if (onLoginResponse != null)
            onLoginResponse(true, msg);
    }
    protected override void OnResponseFailure(int errorCode, string errorMsg)
    {
        base.OnResponseFailure(errorCode, errorMsg);
        if (onLoginResponse != null)
            onLoginResponse(false, string.Format("error:{0}", errorCode));
    }
   
}
