namespace ClientCore
{
	/// <summary>
	/// Piece ids bounding the drop settings of the coloured digital bombs (71-76) and crystal balls (81-86).
	/// </summary>
	public enum ePiece
	{
		cryDianBeauty = 71,
		cryShuiJing = 86,
	}
}
