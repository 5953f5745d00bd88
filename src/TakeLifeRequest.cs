/*
 * Accepts a life a Facebook friend sent: tells the server the life from that sender is taken by
 * this player and, on success, adds one life (the reply and the stat are FBLifeRequest's).
 */
using UnityEngine;

public class TakeLifeRequest : FBLifeRequest
{
    public TakeLifeRequest(string senderId)
        : base(GameRequestType.TakeLife)
    {
        SendStatus vo = new SendStatus();
        vo.sender_id = senderId;
        vo.receiver_list = new FriendID[] { new FriendID() { id = LoginGame.instance.loginFBId } };
        content = JsonUtility.ToJson(vo);
    }

    protected override void OnResponseSuccess(string msg, object retContent)
    {
        Stamina.instance.IncreaseStamina(1, IncreaseStaminaSource.Send);
        base.OnResponseSuccess(msg, retContent);
    }
}
