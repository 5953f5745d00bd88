/*
 * Playback direction as a signed value, with Forward 1, Reverse -1 and Toggle 0.
 */
namespace AnimationOrTween
{
    public enum Direction
    {
        Forward = 1,
        Reverse = -1,
        Toggle = 0,
    }
}
