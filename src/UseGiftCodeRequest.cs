/*
 * Sends a gift code to the server. On success the reply's content says what the code gives:
 * {"type": GiftCodeType bits, "gold": n, "ap": n, "level": n}; the reward is granted and saved and
 * the server's message is shown. A refused code shows the server's message.
 */
using System;
using System.Collections.Generic;
using BestHTTP;
using ClientCore;
using UnityEngine;

public class UseGiftCodeRequest : BaseGameRequest
{
    public UseGiftCodeRequest(string giftCode)
        : base(GameRequestType.UseGiftCode, HTTPMethods.Post)
    {
        content = JsonUtility.ToJson(new ReqGiftCode { giftCode = giftCode });
    }

    protected override void OnResponseSuccess(string msg, object retContent)
    {
        base.OnResponseSuccess(msg, retContent);
        Dictionary<string, object> reward = retContent as Dictionary<string, object>;
        if (reward != null)
        {
            int type = GetInt(reward, "type");
            if ((type & (int)GiftCodeType.Gold) != 0)
            {
                CurrencyManager.instance.AddSilver(GetInt(reward, "gold"), CurrencyType.GIFTCODE);
            }
            if ((type & (int)GiftCodeType.Ap) != 0)
            {
                LinePower.instance.AddLinePower(GetInt(reward, "ap"));
            }
            if ((type & (int)GiftCodeType.Level) != 0)
            {
                GameRecord.User.level = GetInt(reward, "level");
            }
            TSingleton<GameRecord>.Singleton.SaveUser(true);
        }
        TSingleton<UIManager>.Singleton.ShowWindow("VersionTip", new object[] { "Tip", msg, false }, UILayer.Notice, null, true);
    }

    protected override void OnResponseFailure(int errorCode, string errorMsg)
    {
        base.OnResponseFailure(errorCode, errorMsg);
        TSingleton<UIManager>.Singleton.ShowWindow("VersionTip", new object[] { "Tip", errorMsg, false }, UILayer.Notice, null, true);
    }

    private static int GetInt(Dictionary<string, object> map, string key)
    {
        return map.ContainsKey(key) && map[key] != null ? Convert.ToInt32(map[key]) : 0;
    }
}
