/*
 * Item row: MapIndex sets m_ID, then Parse fills the other fields strictly in the listed order,
 * because each call gets only a target and no column key.
 */
namespace ClientCore
{
	public class TableNormalItem : TableInterface
	{
		public 		int m_ID;
		public 		string m_ItemName;
		public 		string m_EffectName;
		public 		int[] m_UnlockContent;
		public 		int m_BuyPrice;
		public 		string m_PictureName;
		public 		string m_ModleName;

		public TableNormalItem()
		{
		}
										
		public override void MapData(ISerializer s)
		{
			m_ID = MapIndex(s);
			s.Parse(ref m_ItemName);
			s.Parse(ref m_EffectName);
			s.Parse(ref m_UnlockContent);
			s.Parse(ref m_BuyPrice);
			s.Parse(ref m_PictureName);
			s.Parse(ref m_ModleName);
		}
	}
}
