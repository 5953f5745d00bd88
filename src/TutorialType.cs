/// <summary>
/// NewbieGuideTable.m_GuideType as the guide window reads it: GUIDE is tapped through, CANT_TAP
/// lets only the guided board move through (the window itself takes no taps).
/// </summary>
public enum TutorialType
{
    GUIDE = 1,
    CANT_TAP = 2,
}
