/*
 * Table row describing one piece kind, filled column by column from a serializer.
 */
namespace ClientCore
{
	public class TablePiece : TableInterface
	{
		public int m_FoodAwardItemID;

		public int m_ID;

		public int[] m_PieceEffect;

		public string m_PieceForms;

		public int m_PieceLayer;

		public int m_PieceMatchEffect;

		public string m_PieceName;

		public string m_PiecePrefab;

		public int m_PiecePreload;

		public int m_PieceType;

		public TablePiece()
		{
		}

		/// <summary>
		/// The Parse calls read columns in sequence, so their order must match the table's column
		/// order, after the row index taken by MapIndex.
		/// </summary>
		public override void MapData(ISerializer s)
		{
			this.m_ID = base.MapIndex(s);
			s.Parse(ref this.m_PiecePrefab);
			s.Parse(ref this.m_PieceName);
			s.Parse(ref this.m_PieceLayer);
			s.Parse(ref this.m_PieceType);
			s.Parse(ref this.m_PiecePreload);
			s.Parse(ref this.m_PieceEffect);
			s.Parse(ref this.m_PieceMatchEffect);
			s.Parse(ref this.m_PieceForms);
			s.Parse(ref this.m_FoodAwardItemID);
		}
	}
}
