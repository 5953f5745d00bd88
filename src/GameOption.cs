/*
 * Serializable ad settings holding a level value and an interstitial probability, defaulting to 20
 * and 50.
 */
using UnityEngine;

[System.Serializable]
public class GameOption
{
    public int interstitialLevel = 20;      //等级
    public int interstitialProb = 50;       //插屏广告概率

    public override string ToString()
    {
        return string.Format("interstitialLevel:{0}", interstitialLevel);
    }
}
