/*
 * Collection-box row: an id from MapIndex, then two strings, read as m_CollectingItem and then
 * m_bg.
 */
using ClientCore;

namespace ClientCore {
    public class TableCollectingBox : TableInterface
    {
        public int m_ID;
        public string m_CollectingItem;
        public string m_bg;

        public TableCollectingBox()
        {
        }

        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
            s.Parse(ref m_CollectingItem);
            s.Parse(ref m_bg);
        }
    }
}
