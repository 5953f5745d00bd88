/// <summary>
/// NewbieGuideTable.m_GuideType values: Mask is a window guide over a dimmed screen, GuideMask a
/// board guide that lifts the guided pieces above the mask.
/// </summary>
public enum NewbieGuideType
{
    Mask = 1,
    GuideMask = 2,
}
