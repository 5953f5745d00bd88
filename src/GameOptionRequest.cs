/*
 * Fetches game options with a GET and stores the parsed JSON in the static gameOption, which holds
 * a default instance until a response arrives.
 */
using BestHTTP;
using UnityEngine;

public class GameOptionRequest : BaseGameRequest
{
    public GameOptionRequest()
        : base(GameRequestType.GameOption, HTTPMethods.Get)
    {
    }
    protected override void OnResponseSuccess(string msg, object retContent)
    {
        base.OnResponseSuccess(msg, retContent);
        GameOptionRequest.gameOption = JsonUtility.FromJson<GameOption>(retContent.ToString());
        Debug.Log("GameOption:" + GameOptionRequest.gameOption.ToString());
    }

    public static GameOption gameOption = new GameOption();
}
