/// <summary>
/// Sound table ids of the rainbow piece.
/// </summary>
public enum SoundNumber
{
    Rainbow_fly = 43,
    Rainbow_create = 44,
}
