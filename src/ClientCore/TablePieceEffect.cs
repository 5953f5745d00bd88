/*
 * Piece effect table row: MapData takes the ID from MapIndex, then parses the remaining fields in
 * serialized order.
 */
namespace ClientCore
{
	public class TablePieceEffect:TableInterface
	{
		public int m_ID;
		public string m_PieceEffectDescription;
		public string m_PieceEffectHolders;
		public string m_PieceEffectName;
		public int m_PieceEffectType;
		public int m_Preload;
		public int m_PreloadCount;
        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);

            // The read order differs from declaration order: holders are read after type, so
            // reordering these calls shifts every column.
            s.Parse(ref m_PieceEffectDescription);
            s.Parse(ref m_PieceEffectName);
            s.Parse(ref m_PieceEffectType);
            s.Parse(ref m_PieceEffectHolders);
            s.Parse(ref m_Preload);
            s.Parse(ref m_PreloadCount);
        }
	}
}
