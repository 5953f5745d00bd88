/*
 * Row of display strings: MapIndex gives m_ID, then Parse fills twelve strings in declaration
 * order. They are the user picture and name, title, content, two restaurant pictures, and two
 * name, head picture and comment triples, with triple 1 read before triple 2.
 */
namespace ClientCore
{
	public class TableFBUI : TableInterface
	{
		public 		int m_ID;
		public 		string m_UserPic;
		public 		string m_UserName;
		public 		string m_Title;
		public 		string m_Content;
		public 		string m_RestaurantPic1;
		public 		string m_RestaurantPic2;
		public 		string m_Name1;
		public 		string m_HeadPic1;
		public 		string m_Comment1;
		public 		string m_Name2;
		public 		string m_HeadPic2;
		public 		string m_Comment2;

		public TableFBUI()
		{
		}
										
		public override void MapData(ISerializer s)
		{
			m_ID = MapIndex(s);
			s.Parse(ref m_UserPic);
			s.Parse(ref m_UserName);
			s.Parse(ref m_Title);
			s.Parse(ref m_Content);
			s.Parse(ref m_RestaurantPic1);
			s.Parse(ref m_RestaurantPic2);
			s.Parse(ref m_Name1);
			s.Parse(ref m_HeadPic1);
			s.Parse(ref m_Comment1);
			s.Parse(ref m_Name2);
			s.Parse(ref m_HeadPic2);
			s.Parse(ref m_Comment2);
		}
	}
}
