/// <summary>
/// Ad table ids (RewardVideoSource values) used by the lucky wheel and the loading window.
/// </summary>
public enum AD_TYPE
{
    REWARD = (int)RewardVideoSource.LuckyGuy,
    LUCKYGUY = (int)RewardVideoSource.MainInterstitial,
    CHAPTERBANNER = (int)RewardVideoSource.MainInterstitial,
}
