namespace ClientCore
{
    /// <summary>
    /// Audio action ids of the AudioAction table (1 play, 2 pause, 3 resume, 4 stop).
    /// </summary>
    public enum AUDIO_TYPE
    {
        PLAY = 1,
        PAUSE = 2,
        RESUME = 3,
        STOP = 4,
    }
}
