/*
 * Speech-bubble picture row: MapData takes the id from MapIndex, then reads m_TextureName, the int
 * m_BoolInBubble and m_Explain, in that order.
 */
using UnityEngine;
using ClientCore;


namespace ClientCore
{
	public class Table2DBubblePic : TableInterface
	{
		public int m_ID;
		public string m_TextureName;
		public int m_BoolInBubble;
		public string m_Explain;
	
        public Table2DBubblePic()
        {
        }
        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
            s.Parse(ref m_TextureName);
            s.Parse(ref m_BoolInBubble);
            s.Parse(ref m_Explain);
        }
	}
}
