/*
 * Row type for a per-level table. MapData reads an ID through MapIndex, then eight integer reward
 * and difficulty fields.
 */
namespace ClientCore
{
	public class TableLevelGold : TableInterface
	{
		public int m_ID;
		public int m_LevelBaseAward;
		public int m_RewardLittle;
		public int m_RewardSmall;
		public int m_RewardMiddle;
		public int m_RewardLarge;
		public int m_RewardRainbow;
		public int m_LinePowerAwards;
		public int m_LevelHard;
        public TableLevelGold():base()
		{
		}
		
		public override void MapData(ISerializer s)
		{
			// The fields are filled in this call order from one serializer, so the sequence has to
			// match the data's column order.
			m_ID = MapIndex(s);
			s.Parse(ref m_LevelBaseAward);
			s.Parse(ref m_RewardLittle);
			s.Parse(ref m_RewardSmall);
			s.Parse(ref m_RewardMiddle);
			s.Parse(ref m_RewardLarge);
			s.Parse(ref m_RewardRainbow);
			s.Parse(ref m_LinePowerAwards);
			s.Parse(ref m_LevelHard);

        }

        
    }
}
