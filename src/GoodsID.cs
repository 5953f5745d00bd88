/// <summary>
/// In-level tools offered by the booster window, as ItemManager.buybomb values.
/// </summary>
public enum GoodsID
{
    hammer = 4,
    zhadaoju = 5,
    bighammer = 6,
}
