/*
 * Story point row: MapData takes the id from MapIndex, then the story name, m_UseLinePower, the id
 * arrays, a string array of animation names, the reward id, m_Section and m_TaskPicID.
 */
using SuperMemo;
using UnityEngine;

namespace ClientCore
{
	public class TableStoryPoint_Extra : TableInterface
	{
        public int m_ID;
        public string m_StoryName;
        public int m_UseLinePower;
        public int[] m_PremisId;
        public int[] m_UnlockId;
        public string[] m_AniName;
        public int[] m_DialogId;
        public int m_RewardId;
        public int[] m_Section;
        public int m_TaskPicID;

		public TableStoryPoint_Extra()
		{
		}

		public override void MapData(ISerializer s)
		{
			m_ID = MapIndex(s);
			s.Parse(ref m_StoryName);
			s.Parse(ref m_UseLinePower);
			s.Parse(ref m_PremisId);
            s.Parse(ref m_UnlockId);
            // This is the only string[] column in these rows, so it is read by the string-array
            // overload.
            s.Parse(ref m_AniName);
            s.Parse(ref m_DialogId);
            s.Parse(ref m_RewardId);
            s.Parse(ref m_Section);
            s.Parse(ref m_TaskPicID);
		}
	}
}
