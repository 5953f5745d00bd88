/*
 * Gourmet machine row: MapIndex gives m_ID, then Parse reads m_activityOpen as a string and the
 * five integer fields after it, strictly in declaration order.
 */
namespace ClientCore
{
	public class TableGourmetMachine : TableInterface
	{
		public 		int m_ID;
		public 		string m_activityOpen;
		public 		int m_openHours;
		public 		int m_CoolingTime;
		public 		int m_addRainbow;
		public 		int m_addLittltBomb;
		public 		int m_addStep;

		public TableGourmetMachine()
		{
		}
										
		public override void MapData(ISerializer s)
		{
			m_ID = MapIndex(s);
			s.Parse(ref m_activityOpen);
			s.Parse(ref m_openHours);
			s.Parse(ref m_CoolingTime);
			s.Parse(ref m_addRainbow);
			s.Parse(ref m_addLittltBomb);
			s.Parse(ref m_addStep);
		}
	}
}
