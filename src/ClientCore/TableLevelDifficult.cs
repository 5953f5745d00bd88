// Auto To Generate for TAppTable<TableLevelDifficult, xxxx.xxx>,file:xxxx.xxx.assetbyte
// Created:2016-11-30 23:03:33
namespace ClientCore
{
	/// <summary>
	/// Holds one row of the level difficulty table. MapData reads the index, then the name, the
	/// integer and the float, in an order that must match the serialized data.
	/// </summary>
	public class TableLevelDifficult: TableInterface
	{
		// ID
		public int m_ID;
		// 每波怪难度
		public string m_Name;
		// 每波怪所加的血量
		public int m_Num;
		// 每波怪的速度增量
		public float m_floatNum;
		
		public TableLevelDifficult() : base()
		{}

		public override void MapData(ISerializer s)
		{
			m_ID = MapIndex(s);
			s.Parse(ref m_Name);
			s.Parse(ref m_Num);
			s.Parse(ref m_floatNum);
		}
	}
}
