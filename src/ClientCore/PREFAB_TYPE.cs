namespace ClientCore
{
	/// <summary>
	/// Kinds of pooled prefabs; the first MAX_NUM index PrefabPoolManager's pool array.
	/// </summary>
	public enum PREFAB_TYPE
	{
		PIECE = 0,
		EFFECT = 1,
		TEXTURE = 2,
		MAX_NUM = 3,
		Character = 4,
	}
}
