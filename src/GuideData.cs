/// <summary>
/// NewbieGuideTable ids of the hall guides a story cutscene may start (PlayNewGuide); they are the
/// first two rows of the table, which no other code sets.
/// </summary>
public enum GuideData
{
    SuperTouch = 1,
    TravelAfter = 2,
}
