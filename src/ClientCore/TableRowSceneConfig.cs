/*
 * Holds one row of the scene config table. MapData reads the index, then the scene type, then the
 * name, which differs from the field declaration order and must follow the serialized data.
 */
using UnityEngine;

namespace ClientCore
{
    /// <summary>
    ///  场景配置表，记录各个场景的名字和类型
    /// </summary>
    public class TableRowSceneConfig : TableInterface
    {
        //指针
        public int m_ID;
        public string m_SceneName;
        public int m_SceneType;

        public TableRowSceneConfig()
            : base()
        { }

        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
            s.Parse(ref m_SceneType);
            s.Parse(ref m_SceneName);
        }
    }
}
