/*
 * Row with m_ID from MapIndex and one parsed integer, m_story, declared outside the ClientCore
 * namespace.
 */
using ClientCore;
public class TableStoryRedress  :TableInterface
{
    public 		int m_ID;
	public 		int m_story;

    public TableStoryRedress()
	{
	}
									
	public override void MapData(ISerializer s) 
	{
	 	m_ID = MapIndex(s);
		s.Parse(ref m_story);
	} 
}
