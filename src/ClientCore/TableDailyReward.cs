/*
 * Daily reward row: MapIndex gives m_ID, then Parse fills the note and the seven integer award
 * fields in declaration order. A new column needs its Parse call at the matching position.
 */
namespace ClientCore
{
	public class TableDailyReward : TableInterface
	{
		public 		int m_ID;
		public 		string m_Note;
		public 		int m_GoldAward;
		public 		int m_ChuiZiAward;
		public 		int m_ZhaDanAward;
		public 		int m_CaiHongAward;
		public 		int m_ZhaYaoAward;
		public 		int m_InfiniteStrength;
		public 		int m_BigHammerAward;

		public TableDailyReward()
		{
		}
										
		public override void MapData(ISerializer s)
		{
			m_ID = MapIndex(s);
			s.Parse(ref m_Note);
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
