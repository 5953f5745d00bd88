namespace ClientCore
{
	/// <summary>
	/// Drop modes compared with the int Constants.pieceDropType.
	/// </summary>
	public class PieceDropType
	{
		public const int RANDOM = 2;
	}
}
