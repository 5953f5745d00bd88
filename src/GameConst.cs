/// <summary>
/// Game-wide ids.
/// </summary>
public static class GameConst
{
    public static class AudioId
    {
        // Sound table id played when an in-level tool is used.
        public const int AudioItem = 27;
    }
}
