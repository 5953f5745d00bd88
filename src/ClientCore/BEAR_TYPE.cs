namespace ClientCore
{
	/// <summary>
	/// Shape class of a hidden bear.
	/// </summary>
	public enum BEAR_TYPE
	{
		BEAR1,
		BEAR2,
		BEAR3,
	}
}
