/*
 * One row of the activity config table.
 */
namespace ClientCore
{
	public class TableActivity : TableInterface
	{

		public int m_ID;

		public string m_ActivityName;

		public string m_ActivityBulletin;

		public int m_CollectNumber;

		public int m_GoldAward;

		public int m_ChuiZiAward;

		public int m_ZhaDanAward;

		public int m_CaiHongAward;

		public int m_ZhaYaoAward;

		public int m_InfiniteStrength;

		public int m_BigHammerAward;

		/// <summary>
		/// The row index is read first, then each field in a fixed order that must match the
		/// table's columns; reordering these Parse calls shifts every later value.
		/// </summary>
		public override void MapData(ISerializer s)
		{
			m_ID = MapIndex(s);
			s.Parse(ref m_ActivityName);
			s.Parse(ref m_ActivityBulletin);
			s.Parse(ref m_CollectNumber);
			s.Parse(ref m_GoldAward);
			s.Parse(ref m_ChuiZiAward);
			s.Parse(ref m_ZhaDanAward);
			s.Parse(ref m_CaiHongAward);
			s.Parse(ref m_ZhaYaoAward);
			s.Parse(ref m_InfiniteStrength);
			s.Parse(ref m_BigHammerAward);
		}
	}
}
