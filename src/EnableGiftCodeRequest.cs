/*
 * Asks the server whether gift codes are enabled and passes the answer to an optional callback,
 * which receives true only when the response message is exactly the text true.
 */
using System;
using UnityEngine;
using ClientCore;
using ClientCore.Request.HTTP;

public class EnableGiftCodeRequest : BaseGameRequest
{
    public Action<bool> onEnableGiftCode;
    public EnableGiftCodeRequest()
        : base(GameRequestType.EnableGiftCode, BestHTTP.HTTPMethods.Get)
    {
    }

    protected override void OnResponseSuccess(string msg, object retContent)
    {
        base.OnResponseSuccess(msg, retContent);
        if(onEnableGiftCode != null)
        {
            onEnableGiftCode(msg.Equals("true"));
        }
    }
}
