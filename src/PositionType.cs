/// <summary>
/// Ad table ids (RewardVideoSource values) of the level panel's video buttons.
/// </summary>
public enum PositionType
{
    MainWatchBtn = (int)RewardVideoSource.MainGame,
    AddItemBtn = (int)RewardVideoSource.Hammer,
}
