/// <summary>
/// Activity table row of the story window's video gold reward.
/// </summary>
public enum ActivityTableID
{
    PLOT_SHOW = 17,
}
