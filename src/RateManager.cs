/*
 * Lazily created singleton that asks the server whether rating prompts are enabled and which UI
 * variant to use. CheckRate sends a GET to the checkRate URL from ServerConfig. OnRequestFinish
 * decodes the JSON body and updates enableRate and uiType from its Enable and UI keys.
 */
using System;
using System.Collections.Generic;
using BestHTTP.JSON;
using UnityEngine;

public class RateManager
{
    private static RateManager _instance;

    private bool _enableRate;
    private int _uiType;

    public static RateManager instance
    {
        get { return _instance ?? (_instance = new RateManager()); }
    }

    public RateManager()
    {
    }

    /// <summary>
    /// true 评分功能开启 false 服务器返回评分是关闭状态
    /// </summary>
    public bool enableRate
    {
        get { return _enableRate; }
    }

    public int uiType
    {
        get { return _uiType; }
    }

    public void CheckRate()
    {
        // Skipped when offline, so both values keep their previous state: false and 0 until a
        // response arrives.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        { 
            return;
        }
        var req = new BestHTTP.HTTPRequest(new Uri(GetUrl("checkRate")), BestHTTP.HTTPMethods.Get,
            OnRequestFinish);

        req.Send();
    }

    private void OnRequestFinish(BestHTTP.HTTPRequest request, BestHTTP.HTTPResponse response)
    {
        if (response == null)
        {
            return;
        }

        string data = response.DataAsText;
        if (!string.IsNullOrEmpty(data))
        {
            // A missing key leaves its field unchanged. Enable must parse as a bool and UI as an
            // int; a body of {"Enable":true,"UI":2} sets true and 2.
            object obj = Json.Decode(data);
            if (obj != null)
            {
                var body = obj as Dictionary<string, object>;
                if (body.ContainsKey("Enable"))
                {
                    _enableRate = bool.Parse(body["Enable"].ToString());
                    Debug.Log("EnableRate:" + _enableRate);
                }
                
                if (body.ContainsKey("UI"))
                {
                    _uiType = int.Parse(body["UI"].ToString());
                    Debug.Log("UI:" + _uiType);
                }
            }
        }
    }

    private string GetUrl(string url)
    {
        return ServerConfig.instance.GetUrl(url);
    }
}
