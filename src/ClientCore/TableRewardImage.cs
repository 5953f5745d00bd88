/*
 * Row holding one string per reward kind: MapIndex gives m_ID, then seven Parse calls fill the
 * strings in declaration order. Parse gets no key, so that order must match the column order.
 */
namespace ClientCore
{
	public class TableRewardImage : TableInterface
	{
		public 		int m_ID;
		public 		string m_RewardGold;
		public 		string m_RewardHammer;
		public 		string m_RewardBomb;
		public 		string m_RewardRainbow;
		public 		string m_RewardSalute;
		public 		string m_RewardInfiniteStrength;
		public 		string m_Reward_BigHammer;

		public TableRewardImage()
		{
		}
										
		public override void MapData(ISerializer s)
		{
			m_ID = MapIndex(s);
			s.Parse(ref m_RewardGold);
			s.Parse(ref m_RewardHammer);
			s.Parse(ref m_RewardBomb);
			s.Parse(ref m_RewardRainbow);
			s.Parse(ref m_RewardSalute);
			s.Parse(ref m_RewardInfiniteStrength);
			s.Parse(ref m_Reward_BigHammer);
		}
	}
}
