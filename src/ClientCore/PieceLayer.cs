namespace ClientCore
{
	/// <summary>
	/// Layer index of a cell as Grid.SetPiece and the level file use it.
	/// </summary>
	public enum PieceLayer
	{
		TOP = 0,
		MIDDLE = 1,
		BOTTOM = 2,
		UNDER = 3,
	}
}
