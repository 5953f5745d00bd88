/*
 * Restaurant profit row that mixes strings, int arrays and floats: MapIndex gives m_ID, then Parse
 * fills each field in declaration order. Each call resolves to the Parse overload matching that
 * field's C# type.
 */
namespace ClientCore
{
	public class TableRestaurantProfit : TableInterface
	{
		public 		int m_ID;
		public 		string m_RestaurantPlot;
		public 		string m_RestaurantTime;
		public 		int[] m_GoldAward;
		public 		float m_AccidentProbability;
		public 		float m_ItemsProbability;
		public 		int m_PlotNode;
		public 		string m_PlotName;
		public 		int[] m_personId;

		public TableRestaurantProfit()
		{
		}
										
		public override void MapData(ISerializer s)
		{
			m_ID = MapIndex(s);
			s.Parse(ref m_RestaurantPlot);
			s.Parse(ref m_RestaurantTime);
			s.Parse(ref m_GoldAward);
			s.Parse(ref m_AccidentProbability);
			s.Parse(ref m_ItemsProbability);
			s.Parse(ref m_PlotNode);
			s.Parse(ref m_PlotName);
			s.Parse(ref m_personId);
		}
	}
}
