/// <summary>
/// How a level was left (juice festival window).
/// </summary>
public enum EXIT_TYPE
{
    PAUSE,
    VICTORY,
    FAILGIVEUP,
    FAILRETRY,
}
