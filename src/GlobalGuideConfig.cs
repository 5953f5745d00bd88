/// <summary>
/// Holds integer guide-step constants in pairs, each NEXT value being its USE value plus one, e.g.
/// 18 and 19.
/// </summary>
public class GlobalGuideConfig
{
	public const int USE_SMALL_HAMMER = 18;
	public const int NEXT_SMALL_HAMMER = 19;
	public const int USE_BIG_HAMMER = 38;
	public const int NEXT_BIG_HAMMER = 39;
	public const int USE_ZD_ITEM = 23;
	public const int NEXT_ZD_ITEM = 24;
	public const int USE_CH_ITEM = 30;
	public const int NEXT_CH_ITEM = 31;
	public const int USE_ZY_ITEM = 33;
	public const int NEXT_ZY_ITEM = 34;
}
