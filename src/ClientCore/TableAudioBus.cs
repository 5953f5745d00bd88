/*
 * One row of the audio bus table, holding an ID, the per-bus volume values and a description, all
 * filled by MapData.
 */
namespace ClientCore {
    /// <summary>
    /// 中文表名
    /// 对应 TableAudioBus
    /// </summary>
    public class TableAudioBus : TableInterface {
        public TableAudioBus() {
        }

        /// <summary>
        /// 对象ID
        /// </summary>
        public int m_ID;
        public float[] m_busTable;
        /// <summary>
        /// 注释
        /// </summary>
        public string m_busDepict;
		 

        //映射函数
        public override void MapData(ISerializer s) // tolua_export
        {
            // Reads follow the serialized column order, index first, then the bus array, then the
            // description; reordering these calls would misread the row.
            m_ID = MapIndex(s);
            s.Parse(ref m_busTable);
            s.Parse(ref m_busDepict);
        }

    }
}
