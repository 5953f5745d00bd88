/*
 * Defines rows read from data tables and the machinery that fills them. Each row class derives
 * from TableInterface and lists its columns in MapData, which pulls values one at a time from an
 * ISerializer. MapIndex reads the row key first and passes the current row id to the serializer.
 * The base constructor runs MapData once with a shared reset serializer before any real data is
 * read. StoryPointManager takes a story row's dialog and animation lists and steps through them
 * together as completion callbacks arrive, while SystemData holds serializable settings with their
 * defaults.
 */
using System.Collections.Generic;

using System;



namespace ClientCore

{
	// AUTO GENERATE : C#_FileReadCode.ttinclude => TablePropertyPart.FileRead<tab:GameConfig>()
	public class TableGameConfig : TableInterface
	{
		public int m_ID;
		public int m_InitStamina;
		public int m_MaxStamina;
		public int m_StaminaPiece;
		public int m_UseStamina;
		public int m_StaminaRecoverTime;
		public int[] m_Money;
		public int m_MaxGiveMeStamina;
		public int m_MaxGiftStamina;
		public int m_GameBeginTime;
		public int m_MaxPetTouchTime;
		public int m_ObtainPetFoodAwardID;
		public float m_LastMapReduceHeight;
		public int[] m_GiftLimitTime;

		/// <summary>
		/// Key of the config row, 1; SROptions reads the same row through the literal 1.
		/// </summary>
		public const int GAME_CONFIG_DEFAULT_ID = 1;

		public override void MapData(ISerializer s)
		{
			// MapIndex must come first: it reads the key column and calls SetCurrentID before the
			// other columns are read. Parse takes no column name, so the order of these calls
			// decides which column lands in which field.
			m_ID = MapIndex(s);
			s.Parse(ref m_InitStamina);
			s.Parse(ref m_MaxStamina);
			s.Parse(ref m_StaminaPiece);
			s.Parse(ref m_UseStamina);
			s.Parse(ref m_StaminaRecoverTime);
			s.Parse(ref m_Money);
			s.Parse(ref m_MaxGiveMeStamina);
			s.Parse(ref m_MaxGiftStamina);
			s.Parse(ref m_GameBeginTime);
			s.Parse(ref m_MaxPetTouchTime);
			s.Parse(ref m_ObtainPetFoodAwardID);
			s.Parse(ref m_LastMapReduceHeight);
			s.Parse(ref m_GiftLimitTime);


		}
	}

	// AUTO GENERATE : C#_FileReadCode.ttinclude => TablePropertyPart.FileRead<tab:StoryPoint>()
	public class TableStoryPoint : TableInterface
	{
		public int m_ID;
		public string m_StoryName;
		public int m_UseLinePower;
		public int[] m_PremisId;
		public int[] m_UnlockId;
		public string[] m_AniName;
		public int[] m_DialogId;
		public int m_RewardId;
		public int m_Chapter;
		public int[] m_Section;
		public int m_SingleProgress;

		public string m_photo;

		//播片
		public string m_SectionName;
		public string m_SectionPic;
		public int m_TaskPicID;

		public override void MapData(ISerializer s)
		{
			// Same pattern as the config row: key first, then the columns in call order, with the
			// three playback columns read last.
			m_ID = MapIndex(s);
			s.Parse(ref m_StoryName);
			s.Parse(ref m_UseLinePower);
			s.Parse(ref m_PremisId);
			s.Parse(ref m_UnlockId);
			s.Parse(ref m_AniName);
			s.Parse(ref m_DialogId);
			s.Parse(ref m_RewardId);
			s.Parse(ref m_Chapter);
			s.Parse(ref m_Section);
			s.Parse(ref m_SingleProgress);
			s.Parse(ref m_photo);

			//播片
			s.Parse(ref m_SectionName);
			s.Parse(ref m_SectionPic);
			s.Parse(ref m_TaskPicID);
		}
	}

	/// <summary>
	/// 控制当前剧情播放
	/// </summary>
	public class StoryPointManager
	{
		// 对话id
		int[] dialogId;
		// 动画id
		string[] aniId;
		// 当前播放动画
		int index = 0;
		// 对话播放完毕
		bool dialogEnd = false;
		// 动画播放完毕
		bool aniEnd = false;

		public StoryPointManager() {}

		/// <summary>
		/// Loads the dialog and animation lists of the given story row and rewinds to entry 0 with
		/// both completion flags cleared; an id missing from the table leaves the previous state as
		/// it was.
		/// </summary>
		public void initStoryPoint(int storyPointId)
		{
			if(TSingleton<TableDB>.Singleton.StoryPointTable.ContainsRow(storyPointId))
			{
				TableStoryPoint table = TSingleton<TableDB>.Singleton.StoryPointTable[storyPointId];
				dialogId = table.m_DialogId;
				aniId = table.m_AniName;
				index = 0;
				dialogEnd = false;
				aniEnd = false;
			}
		}

		/// <summary>
		/// 开始播放
		/// </summary>
		void playStory()
		{
			// dialogId and aniId are parallel lists, so entry index pairs one dialog with one
			// animation.
			playDialog(dialogId[index]);
			playAni(aniId[index]);
		}

		/// <summary>
		/// 播放指定对话
		/// </summary>
		/// <param name="id"></param>
		void playDialog(int id)
		{
			// A dialog id of 0 marks a step with no dialog, so no window opens.
			if(id != 0)
			{
				TSingleton<UIManager>.Singleton.ShowWindow("DialogBox",new object[] { id },UILayer.Notice);
			}
		}

		/// <summary>
		/// 播放指定动画
		/// </summary>
		/// <param name="prefab"></param>
		void playAni(string prefab)
		{
			if(!prefab.Equals("N")) {
			}
		}

		/// <summary>
		/// 剧情检查
		/// </summary>
		/// <param name="type">回调类型</param>
		public void StoryCheck(int type)
		{
			// Type 1 reports that the dialog finished and type 2 that the animation finished; any
			// other value sets no flag but still reaches the check below.
			if(type == 1) {
				dialogEnd = true;
			}
			if(type == 2) {
				aniEnd = true;
			}
			// 两个回调都结束后，就开始下一段剧情
			if(!dialogEnd || !aniEnd)
				return;
			// Both flags are cleared before advancing, so the next step again waits for both
			// callbacks.
			dialogEnd = false;
			aniEnd = false;
			index += 1;
			// Stops at the shorter list: with 3 dialogs and 2 animations Min gives 2, so the first
			// pair of callbacks plays entry 1, and after the second pair index is 2 and nothing
			// more plays.
			if(index < Math.Min(dialogId.Length, aniId.Length))
				playStory();
		}
	}

	/// <summary>
	/// 系统设定数据
	/// </summary>
	[System.Serializable]
	public class SystemData
	{
		public bool bMusicToggle;
		public bool bEffectMusicToggle;
		public bool bNotifyToggle;
		public int lastNotifyEnergyTime;
		public int lastNotifyHomelandTime;
		public int lastOnEndTime;

		public List<int> comic = new List<int>();
		public List<int> stats = new List<int>();

		public SystemData()
		{
			// Field initializers have already created comic and stats when this body runs, so
			// Clear can empty them.
			Clear();
		}

		/// <summary>
		/// Restores defaults: all three toggles on, the three time fields 0, and both lists emptied
		/// in place rather than replaced.
		/// </summary>
		public void Clear()
		{
			bMusicToggle = true;
			bEffectMusicToggle = true;
			bNotifyToggle = true;
			lastNotifyEnergyTime = 0;
			lastNotifyHomelandTime = 0;
			lastOnEndTime = 0;
			comic.Clear();
			stats.Clear();
		}
	}

	/// <summary>
	/// 归零元素，用于刷新某些初始值为0的字段
	/// </summary>
	public class ClearSerializer : ISerializer
	{
		/// <summary>
		/// Signed integer columns reset to -1 and unsigned ones to their maximum value, floats to 0
		/// and strings to null.
		/// </summary>
		public override ISerializer Parse(ref int value)
		{
			value = -1;
			return this;
		}//Parse
		public override ISerializer Parse(ref long value)
		{
			value = -1;
			return this;
		}//Parse
		public override ISerializer Parse(ref float value)
		{
			value = 0f;
			return this;
		}//Parse
		public override ISerializer Parse(ref string value)
		{
			value = null;
			return this;
		}//Parse
		public override ISerializer Parse(ref uint value)
		{
			value = uint.MaxValue;
			return this;
		}// Parse
		public override ISerializer Parse(ref ulong value)
		{
			value = ulong.MaxValue;
			return this;
		}// Parse


		/// <summary>
		/// Array overloads return without touching the field, so an array keeps whatever value it
		/// had.
		/// </summary>
		public override ISerializer Parse(ref int[] value)
		{
			return this;
		}	// Parse
		public override ISerializer Parse(ref float[] value)
		{
			return this;
		}	// Parse
		public override ISerializer Parse(ref string[] value)
		{
			return this;
		}	// Parse

		/// <summary>
		/// The column-check, row-id and skip hooks have no effect while resetting.
		/// </summary>
		public override void SetCheckColumn(bool isCheck)
		{
		}// SetCheckColumnIndex

		public override void SetCurrentID(int id)
		{
		}// SetCurrentID

		public override void SkipField()
		{
		}// SkipField
	}// ClearSerializer

	/// <summary>
	/// 表格中的每一行接口
	/// </summary>
	public abstract class ISerializer
	{
		/// <summary>
		/// Each overload fills the referenced field and returns a serializer, which allows chained
		/// calls; ClearSerializer returns itself.
		/// </summary>
		public abstract ISerializer Parse(ref int value);
		public abstract ISerializer Parse(ref long value);
		public abstract ISerializer Parse(ref float value);
		public abstract ISerializer Parse(ref string value);
		public abstract ISerializer Parse(ref uint value);
		public abstract ISerializer Parse(ref ulong value);
		public abstract ISerializer Parse(ref int[] value);
		public abstract ISerializer Parse(ref float[] value);
		public abstract ISerializer Parse(ref string[] value);

		public abstract void SetCheckColumn(bool isCheck);
		public abstract void SetCurrentID(int id);
		public abstract void SkipField();
	}// ISerializer



	/// <summary>
	/// 表格
	/// </summary>
	public abstract class TableInterface
	{
		/// <summary>
		/// Row key, written only through MapIndex.
		/// </summary>
		private int m_Index;

		public abstract void MapData(ISerializer s);

		/// <summary>
		/// C# runs a derived class's field initializers before this base constructor, so the
		/// virtual MapData call here overwrites them with whatever TableRow.g_ClearSerializer
		/// writes; with a ClearSerializer, m_Index and m_ID both become -1.
		/// </summary>
		public TableInterface()
		{
			//利用ClearSerializer对、m_Index赋值。
			MapData(TableRow.g_ClearSerializer);
		}

		public int GetIndex()
		{
			return m_Index;
		}//GetIndex

		public int MapIndex(ISerializer s)
		{
			// Every MapData shown calls this first, so the serializer has the row id before any
			// other column is read.
			s.Parse(ref m_Index);
			s.SetCurrentID(m_Index);
			return m_Index;
		}
	}
}
