/// <summary>
/// Ad table ids (RewardVideoSource values) of the rewarded videos shown by the victory and gift box windows.
/// </summary>
public static class ADType
{
    public const int Reward = (int)RewardVideoSource.Victory;
    public const int GiftBox = (int)RewardVideoSource.GiftBox;
}
