namespace ClientCore
{
	/// <summary>
	/// Effect folder; the name is part of the bundle and asset paths ("effect/prefabs/eliminate").
	/// </summary>
	public enum EffectType
	{
		Eliminate,
		Common,
	}
}
