/// <summary>
/// Where the shop was opened from (the shop's first parameter); decides what follows when it closes.
/// </summary>
public enum PopUpType
{
    NOTSTEP = 1,
    STEPS = 2,
    DIGITALBOMB = 3,
    HAMMER = 4,
    SMALLBOMB = 5,
    PHYSICA = 6,
    DAIBOMB = 7,
}
