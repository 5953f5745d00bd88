/// <summary>
/// Data-size units ordered from smallest, BYTE at 0, to largest, GB at 3.
/// </summary>
public enum UNIT
{
    BYTE,
    KB,
    MB,
    GB
}
