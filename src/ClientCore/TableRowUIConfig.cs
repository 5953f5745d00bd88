/*
 * UI panel configuration row: MapData reads the id, name, path, an int array of scene types, the
 * preload flag, m_LoadedDisplay and layer, strictly in that order.
 */
using SuperMemo;
using UnityEngine;
using ClientCore;

namespace ClientCore
{
    //=============================================================================
    // 配置数据表
    //=============================================================================
    public class TableRowUIConfig : TableInterface
    {
        public int m_ID;
        public string m_Name;
        public string m_Path;
        public int[] m_SceneType;
        public int m_IsPreLoad;

        // 0：预设体 1：插值动画 2：3d特效 3：2d动画
        public int m_LoadedDisplay;
        /// <summary>
        /// Parsed as the final column, so a column appended to this table has to be read after it.
        /// </summary>
        public int layer;

        public TableRowUIConfig()
        {
        }
        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
            s.Parse(ref m_Name);
            s.Parse(ref m_Path);
            s.Parse(ref m_SceneType);
            s.Parse(ref m_IsPreLoad);
            s.Parse(ref m_LoadedDisplay);
            s.Parse(ref layer);
        }
    }
}
