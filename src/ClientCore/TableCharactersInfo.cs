/*
 * Character row: MapData takes the id from MapIndex, then reads the character type, resource type,
 * resource name and note.
 */
namespace ClientCore {
	public class TableCharactersInfo : TableInterface 
	{
		public int m_ID;
		public int m_CharacterType;
		public int m_ResourceType;
		public string m_ResourceName;
		public string m_CharacterNote;

        public TableCharactersInfo()
        {

        }
        public override void MapData(ISerializer s)
        {
            // MapIndex is called before any Parse call, as in every row type here.
            m_ID = MapIndex(s);
            s.Parse(ref m_CharacterType);
            s.Parse(ref m_ResourceType);        
            s.Parse(ref m_ResourceName);       
            s.Parse(ref m_CharacterNote);
        }     
	}
}
