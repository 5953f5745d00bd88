/*
 * Random action row: MapIndex gives m_ID, then Parse fills the fields in declaration order. These
 * include the int arrays m_ActionIDs and m_SaySomethingID, m_Chance, m_SpeakChance and the story
 * point start and end pair.
 */
namespace ClientCore
{
	public class TableRandomAction : TableInterface
	{
		public 		int m_ID;
		public 		int[] m_ActionIDs;
		public 		string m_Transform;
		public 		int m_Action;
		public 		string m_ActionName;
		public 		int m_Chance;
		public 		int[] m_SaySomethingID;
		public 		int m_SpeakChance;
		public 		int m_StoryPointIDStart;
		public 		int m_StoryPointIDEnd;
		public 		int m_Restaurant;

		public TableRandomAction()
		{
		}
										
		public override void MapData(ISerializer s)
		{
			m_ID = MapIndex(s);
			s.Parse(ref m_ActionIDs);
			s.Parse(ref m_Transform);
			s.Parse(ref m_Action);
			s.Parse(ref m_ActionName);
			s.Parse(ref m_Chance);
			s.Parse(ref m_SaySomethingID);
			s.Parse(ref m_SpeakChance);
			s.Parse(ref m_StoryPointIDStart);
			s.Parse(ref m_StoryPointIDEnd);
			s.Parse(ref m_Restaurant);
		}
	}
}
