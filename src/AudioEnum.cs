/// <summary>
/// Sound table ids of the obstacle pieces.
/// </summary>
public static class AudioEnum
{
    public const int HoneyPot_Damage = 59;
    public const int HoneyPot_Crush = 60;
    public const int Tree_Impact = 61;
    public const int JellyMachine_Impact = 62;
}
