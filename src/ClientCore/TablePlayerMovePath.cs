/*
 * Move path row: MapIndex gives m_ID, then Parse fills the path name, the float move time and the
 * note, in call order.
 */
namespace ClientCore
{
	public class TablePlayerMovePath : TableInterface
	{
		public 		int m_ID;
		public 		string m_PathName;
		public 		float m_MoveTime;
		public 		string m_Note;

		public TablePlayerMovePath()
		{
		}
										
		public override void MapData(ISerializer s)
		{
			m_ID = MapIndex(s);
			s.Parse(ref m_PathName);
			s.Parse(ref m_MoveTime);
			s.Parse(ref m_Note);
		}
	}
}
