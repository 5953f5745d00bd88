namespace ClientCore
{
	/// <summary>
	/// Row ids of LevelEffectTable (row 1 is the drop speed).
	/// </summary>
	public enum LevelEffects
	{
		PieceSwapTime = 2,
		PieceChangeScale = 3,
		PieceReplyScale = 4,
		PeiceScaleBigger = 5,
		PieceScaleSmaller = 6,
	}
}
