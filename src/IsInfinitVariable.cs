/// <summary>
/// Values of UserSetting.staminaIsInfinite.
/// </summary>
public enum IsInfinitVariable
{
    No = 0,
    Yes = 1,
}
