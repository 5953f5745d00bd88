namespace ClientCore
{
	/// <summary>
	/// Blast size of a bomb, by the bomb's piece id.
	/// </summary>
	public enum ExplosionRange
	{
		Little = 11,
		Small = 12,
		Middle = 13,
		Large = 14,
	}
}
