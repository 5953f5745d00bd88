/*
 * Step row: MapIndex gives m_ID, then Parse fills the price count, the item name, m_NextId and the
 * item image, in that order.
 */
namespace ClientCore
{
	public class TableStep : TableInterface
	{
		public 		int m_ID;
		public 		int m_PriceCount;
		public 		string m_ItemsName;
		public 		int m_NextId;
		public 		string m_ItemsImage;

		public TableStep()
		{
		}
										
		public override void MapData(ISerializer s)
		{
			m_ID = MapIndex(s);
			s.Parse(ref m_PriceCount);
			s.Parse(ref m_ItemsName);
			s.Parse(ref m_NextId);
			s.Parse(ref m_ItemsImage);
		}
	}
}
