/// <summary>
/// Two filter colours with implicit values: YellowFilter is 0 and BlueFilter is 1.
/// </summary>
public enum FilterColor
{
    YellowFilter,
    BlueFilter,
}
