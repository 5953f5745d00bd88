/// <summary>
/// Ad table id (RewardVideoSource value) of the story window's video.
/// </summary>
public static class AdSite
{
    public const int BackSide = (int)RewardVideoSource.Task;
}
