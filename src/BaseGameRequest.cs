/*
 * Builds a signed HTTP request for one game-server command and turns the JSON reply into a success
 * or failure callback. The constructor adds the fields cmd, time, build and store, and starts a
 * sign string with their values. AddField appends further values, and setting content appends the
 * content and APP_KEY, then hashes the whole string with MD5 into a sign field. Send fills in
 * empty content when none was set, so a sent request carries a sign. Subclasses override
 * OnResponseSuccess and OnResponseFailure to react to the reply.
 */
using System;
using System.Text;
using BestHTTP;
using ClientCore;
using Org.BouncyCastle.Utilities.Date;
using UnityEngine;

public class BaseGameRequest
{
    protected GameRequestType _requestType;

    protected HTTPRequest _request;

    public static string APP_KEY = "YOUR_APP_KEY";
    /// <summary>
    /// Holds the signed values in the order they were added. A value added after content is set is
    /// still sent, but the sign does not cover it.
    /// </summary>
    private StringBuilder _signBuilder;

    private string _content;

    public BaseGameRequest(GameRequestType requestType, HTTPMethods method)
    {
        _requestType = requestType;
        string cmd = _requestType.ToString().ToLower();
        string url = ServerConfig.instance.GetUrl(cmd);
        Debug.LogFormat("url:{0}", url);

        _request = new HTTPRequest(new Uri(url), method, OnRequestFinish);
        _request.AddField("cmd",cmd); 
        // The time is in Unix milliseconds, and the same string is both sent and signed.
        string time = DateTimeUtilities.CurrentUnixMs().ToString();
        _request.AddField("time",time);
        _request.AddField("build", Application.version);
        _request.AddField("store",Constants.PLATFORM_SHOTCUT);

        _signBuilder = new StringBuilder();
        _signBuilder.Append(cmd);
        _signBuilder.Append(time);
        _signBuilder.Append(Application.version);
        _signBuilder.Append(Constants.PLATFORM_SHOTCUT);
    }

    /// <summary>
    /// A missing response, an empty body, or JSON without "result" all end as code -1. For example,
    /// {"result":0,"errorCode":1001,"msg":"x"} calls OnResponseFailure(1001,"x"), and
    /// {"result":1,"msg":"ok"} calls OnResponseSuccess("ok", null).
    /// </summary>
    private void OnRequestFinish(HTTPRequest request, HTTPResponse response)
    {
        if (response == null)
        {
            OnResponseFailure(-1, "异常,可能是网络或服务器问题");
            return;
        }
        string responseStr = response.DataAsText;
        Debug.Log("resp:" + responseStr);
        if (!string.IsNullOrEmpty(responseStr))
        {
            var content = BestHTTP.JSON.Json.Decode(responseStr);
            if (content != null)
            {
                System.Collections.Generic.Dictionary<string, object> map = content as System.Collections.Generic.Dictionary<string, object>;

                if (map != null && map.ContainsKey("result"))
                {
                    int result = int.Parse(map["result"].ToString());
                    string msg = map["msg"].ToString();
                    byte[] bigbyte = System.Text.Encoding.UTF8.GetBytes(msg);
                    string utfmsg = System.Text.Encoding.UTF8.GetString(bigbyte);

                    // "content" is optional and is passed on as null when it is absent.
                    object retContent = map.ContainsKey("content") ? map["content"] : null;
                    if (result == 1)
                    {
                        OnResponseSuccess(utfmsg, retContent);
                    }
                    else
                    {
                        int errorCode = int.Parse(map["errorCode"].ToString());
                        OnResponseFailure(errorCode, utfmsg);
                    }
                    return;
                }
            }
        }
        OnResponseFailure(-1, "异常,可能是网络或服务器问题");
    }

    protected virtual void OnResponseSuccess(string msg, object retContent)
    {
        Debug.Log("response success");
    }

    protected virtual void OnResponseFailure(int errorCode, string errorMsg)
    {
        Debug.LogFormat("response failure:{0}:{1}", errorCode, errorMsg);
    }

    /// <summary>
    /// Field names are not signed; only the values are, in call order, so fields must be added
    /// before content is set.
    /// </summary>
    public void AddField(string fieldName, string value)
    {
        _request.AddField(fieldName,value);
        _signBuilder.Append(value);
    }

    public string content
    {
        get { return _content; }
        set
        {
            // Content can be set only once, because the sign is computed here from it. Any later
            // set is logged and ignored.
            if (_content != null)
            {
                Debug.LogError("已經設置過了內容");
                return;
            }
            _content = value;
            _request.AddField("content", _content);
            _signBuilder.Append(_content);
            _signBuilder.Append(APP_KEY);
            string sign = MD5Hash.Get(Encoding.UTF8.GetBytes(_signBuilder.ToString()));
            Debug.LogFormat("md5:{0}",sign);
            _request.AddField("sign", sign);
            
        }
    }

    public void Send()
    {
        // Setting content here is what computes and adds the sign before sending.
        if (content == null)
        {
            Debug.LogWarning("由於你沒有設置conent，將會自動設置為空");
            content = String.Empty;
        }
        if (_request != null)
        {
            _request.Send();
        }
    }
}
