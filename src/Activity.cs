/// <summary>
/// Activity table row of the shop's video gold reward.
/// </summary>
public enum Activity
{
    WACTCHVIDEO = 15,
}
