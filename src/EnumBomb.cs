/// <summary>
/// Pre-level boosters offered by the booster window, as ItemManager.buybomb values.
/// </summary>
public enum EnumBomb
{
    Burst = 1,
    Color = 2,
    Drug = 3,
}
