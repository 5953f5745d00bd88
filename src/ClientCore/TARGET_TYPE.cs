namespace ClientCore
{
	/// <summary>
	/// Goal kind of a level, decided from its level type and goals.
	/// </summary>
	public enum TARGET_TYPE
	{
		COMMON,
		COOKY,
		STREAM,
		COLLECT,
		BOSS,
		HIDDEN,
		WEEKLY,
	}
}
