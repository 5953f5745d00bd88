/// <summary>
/// Audio event ids (AudioEvent table) raised through AudioMain.eventInit.
/// </summary>
public static class AUDIOS
{
    public const int HIT_BY_FISH = 1;
    public const int FISH_FLYING = 2;
}
