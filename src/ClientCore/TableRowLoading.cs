/*
 * Loading-screen row: MapData fills the id from MapIndex, then the sprite name, animation name, a
 * float array of animation position, and text.
 */
namespace ClientCore 
{
    public class TableRowLoading : TableInterface
    {

        public string m_AniName;
	    public float[] m_AniPosition;
	    public int m_ID;
	    public string m_SpriteName;
	    public string m_Text;

        public TableRowLoading()
        {
        }

        /// <summary>
        /// 映射数据
        /// </summary>
        /// <param name="s"></param>
        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
            // The read order differs from the field declaration order, and the sprite name comes
            // right after the id.
            s.Parse(ref m_SpriteName);
            s.Parse(ref m_AniName);
            s.Parse(ref m_AniPosition);
            s.Parse(ref m_Text);
        }
    }
}
