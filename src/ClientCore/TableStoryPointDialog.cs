/*
 * Story dialog row: MapIndex supplies m_ID, then Parse fills the dialog id queue and the note, in
 * that order.
 */
namespace ClientCore
{
	public class TableStoryPointDialog : TableInterface
	{
		public 		int m_ID;
		public 		int[] m_DialogQueue;
		public 		string m_Note;

		public TableStoryPointDialog()
		{
		}
										
		public override void MapData(ISerializer s)
		{
			m_ID = MapIndex(s);
			s.Parse(ref m_DialogQueue);
			s.Parse(ref m_Note);
		}
	}
}
