/*
 * Dialog line row: MapData takes the id from MapIndex, then reads three int arrays, the content
 * and talk strings, and five int ids, in a fixed sequence.
 */
namespace ClientCore {
	public class TableCharactersDialog : TableInterface
	{
		public int m_ID;
		public int[] m_Type;
		public int[] m_TypeExpress;
		public int[] m_Side;
		public string m_Content;
		public string m_talk;
		public int m_TalkActorID;
		public int m_2DActionID;
		public int m_2DBubbleID;
		public int m_3DActionID;
		public int m_TaskTipPicID;

      public TableCharactersDialog()
        {
        }
        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
            // The ref argument's declared type selects the Parse overload, so changing an array
            // field to a scalar switches the reader used for that column.
            s.Parse(ref m_Type);
            s.Parse(ref m_TypeExpress);
            s.Parse(ref m_Side);
            s.Parse(ref m_Content);
            s.Parse(ref m_talk);
            s.Parse(ref m_TalkActorID);
            s.Parse(ref m_2DActionID);
            s.Parse(ref m_2DBubbleID);
            s.Parse(ref m_3DActionID);
            s.Parse(ref m_TaskTipPicID);
        }
	}
}
