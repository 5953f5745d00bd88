/*
 * One row of the difficulty-control table. MapData reads the index, then five integer columns in
 * declaration order; GenerateConditionShape uses m_difficult_s2 as its ability threshold.
 */
namespace ClientCore
{
	public class TableDifficultControl : TableInterface
	{
		public int m_ID;
		public int m_difficult_n;
		public int m_difficult_s1;
		public int m_difficult_s2;
		public int m_difficult_n1;
		public int m_difficult_p1;
		public override void MapData(ISerializer s)
		{
			m_ID = MapIndex(s);
			s.Parse(ref m_difficult_n);
			s.Parse(ref m_difficult_s1);
			s.Parse(ref m_difficult_s2);
			s.Parse(ref m_difficult_n1);
			s.Parse(ref m_difficult_p1);
		}
	}
}
