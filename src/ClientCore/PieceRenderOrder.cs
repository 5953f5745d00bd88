namespace ClientCore
{
	/// <summary>
	/// Sorting order of a piece's sprite; the piece moved by a swap draws one above the other.
	/// </summary>
	public enum PieceRenderOrder
	{
		Normal = 0,
		NormalAddOne = 1,
	}
}
