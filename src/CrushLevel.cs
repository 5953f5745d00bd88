/// <summary>
/// Crush radii for SendEvent.sendEventToRoundEx.
/// </summary>
public static class CrushLevel
{
    // The big hammer crushes the cell and the ring of cells around it.
    public const int HammerOneTime = 1;
}
