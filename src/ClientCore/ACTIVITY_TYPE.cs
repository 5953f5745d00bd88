namespace ClientCore
{
    /// <summary>
    /// Map-screen popups queued in PlayerData.ShowActivity; the queue is sorted by value, so the
    /// order here is the order in which the popups come up.
    /// </summary>
    public enum ACTIVITY_TYPE
    {
        GIFTBOX,
        LUCKLY,
        DAILY,
        GOURMET,
        JUICE,
        GOURMETMACHINE,
        DRAMA,
        RATEUS,
        PROFITS,
        SPECIAL,
        GOLDPACK,
        HOLIDAY,
        PIGGY,
        RANDOMGIFT,
        BEGINNERGIFT,
        REMOVEADS,
        PhysicsGiftBox,
    }
}
