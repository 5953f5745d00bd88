/// <summary>
/// Ad table id (RewardVideoSource value) preloaded by the victory window.
/// </summary>
public static class AdSourceType
{
    public const int Interstitial = (int)RewardVideoSource.MainInterstitial;
}
