/*
 * Maps one Characters row: MapIndex supplies m_ID, then m_CharacterType and m_CharacterName are
 * parsed in that order.
 */
namespace ClientCore
{
    public class TableCharacters : TableInterface
    {
        public int m_ID;

        public int m_CharacterType;

        public string m_CharacterName;

        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);

            s.Parse(ref m_CharacterType);
            s.Parse(ref m_CharacterName);

        }

    }
}
