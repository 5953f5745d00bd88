/*
 * One table row holding an index, a note string and a float parameter, filled by MapData from a
 * serializer.
 */
namespace ClientCore
{
    public class TableLevelEffect : TableInterface
    {
        public int m_ID;
        public string m_note;
        public float m_param;

        public override void MapData(ISerializer s)
        {
            // The index comes from MapIndex first, then the note and the parameter are parsed in
            // this fixed order, which must match the order of the data.
            m_ID = MapIndex(s);
            s.Parse(ref m_note);
            s.Parse(ref m_param);
        }
    }
}
