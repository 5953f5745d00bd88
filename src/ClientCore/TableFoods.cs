/*
 * Food row: MapIndex gives m_ID, then Parse fills the picture name, the food name and the note, in
 * that order.
 */
namespace ClientCore
{
	public class TableFoods : TableInterface
	{
		public 		int m_ID;
		public 		string m_PictureName;
		public 		string m_FoodName;
		public 		string m_Note;

		public TableFoods()
		{
		}
										
		public override void MapData(ISerializer s)
		{
			m_ID = MapIndex(s);
			s.Parse(ref m_PictureName);
			s.Parse(ref m_FoodName);
			s.Parse(ref m_Note);
		}
	}
}
