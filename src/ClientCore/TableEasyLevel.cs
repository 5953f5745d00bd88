/*
 * One row of the easy-level config table.
 */
using ClientCore;
using LitJson;

namespace ClientCore
{
	public class TableEasyLevel : TableInterface
	{

		public int m_AwardID;

		public int m_BossLevel;

		public int m_BossShowLevel;

		public string m_Desc;

		public int m_ID;

		public int m_InitLevel;

		public int m_LevelCount;

		public string m_LockedImage;

		public string m_UnLockImage;

		/// <summary>
		/// Fields are read in column order, which differs from declaration order: description and
		/// images first, then level numbers and award ids.
		/// </summary>
		public override void MapData(ISerializer s)
		{
			m_ID = MapIndex(s);
			s.Parse(ref m_Desc);
			s.Parse(ref m_UnLockImage);
			s.Parse(ref m_LockedImage);
			s.Parse(ref m_InitLevel);
			s.Parse(ref m_LevelCount);
			s.Parse(ref m_AwardID);
			s.Parse(ref m_BossLevel);
			s.Parse(ref m_BossShowLevel);
		}
	}
}
