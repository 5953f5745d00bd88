namespace ClientCore
{
	/// <summary>
	/// Kind of an entry of the recorded operation string ("0|seed", "1|x,y|dx,dy", "2|level").
	/// </summary>
	public enum GAME_RECORD_ITEM_TYPE
	{
		SEED = 0,
		MOVE = 1,
		LEVEL = 2,
	}
}
