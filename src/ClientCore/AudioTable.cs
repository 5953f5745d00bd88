/*
 * Row types for the audio tables; each MapData takes the ID from MapIndex and then parses the
 * remaining columns from the ISerializer in a fixed order. That order follows the serialized data,
 * not the order in which the fields are declared, so moving a Parse call assigns columns to the
 * wrong fields. AudioMain looks rows up by ID through TableDB.
 */
using ClientCore;
using UnityEngine;

namespace ClientCore
{
    public class TableAudioAction : TableInterface
    {
        public int m_action;
        public int m_defineID;
        public int m_delay;
        public int m_ID;

        public TableAudioAction()
        {
        }

        /// <summary>
        /// Columns are read as action, delay, then define ID.
        /// </summary>
        public override void MapData(ISerializer s)
        {
            m_ID = this.MapIndex(s);
            s.Parse(ref this.m_action);
            s.Parse(ref this.m_delay);
            s.Parse(ref this.m_defineID);
        }
    }

    public class TableAudioDefine : TableInterface
    {
        public int m_bus;
        public string m_busDepict;
        public string m_defineDepict;
        public int m_fadeIn;
        public int m_fadeOut;
        /// <summary>
        /// m_file and m_type are read as two consecutive array columns.
        /// </summary>
        public int[] m_file;
        public int m_global;
        public int m_globalDepict;
        public int m_ID;
        public float m_pitchMax;
        public float m_pitchMin;
        public string m_rule;
        public int[] m_type;
        public float m_volume;
        public float m_volumeMax;
        public float m_volumeMin;

        public TableAudioDefine()
        {
        }

        /// <summary>
        /// Fifteen columns follow the ID; the maximum of pitch and of volume is read before its
        /// minimum.
        /// </summary>
        public override void MapData(ISerializer s)
        {
            m_ID = this.MapIndex(s);
            s.Parse(ref this.m_defineDepict);
            s.Parse(ref this.m_bus);
            s.Parse(ref this.m_busDepict);
            s.Parse(ref this.m_fadeIn);
            s.Parse(ref this.m_fadeOut);
            s.Parse(ref this.m_file);
            s.Parse(ref this.m_type);
            s.Parse(ref this.m_global);
            s.Parse(ref this.m_globalDepict);
            s.Parse(ref this.m_rule);
            s.Parse(ref this.m_volume);
            s.Parse(ref this.m_pitchMax);
            s.Parse(ref this.m_pitchMin);
            s.Parse(ref this.m_volumeMax);
            s.Parse(ref this.m_volumeMin);
        }
    }

    public class TableAudioEvent : TableInterface
    {
        public int[] m_action;
        public int m_busFadeIn;
        public int m_busFadeOut;
        public int m_busGroup;
        public int m_busReturn;
        public string m_eventDepict;
        public int m_ID;

        public TableAudioEvent()
        {
        }

        public override void MapData(ISerializer s)
        {
            m_ID = this.MapIndex(s);
            s.Parse(ref this.m_busFadeIn);
            s.Parse(ref this.m_busFadeOut);
            s.Parse(ref this.m_busGroup);
            s.Parse(ref this.m_busReturn);
            s.Parse(ref this.m_eventDepict);
            s.Parse(ref this.m_action);
        }
    }

    public class TableAudioFile : TableInterface
    {
        /// <summary>
        /// AudioMain.fileInit appends this name to its file name list.
        /// </summary>
        public string m_audioName;
        public int m_ID;

        public TableAudioFile()
        {
        }

        public override void MapData(ISerializer s)
        {
            m_ID = this.MapIndex(s);
            s.Parse(ref this.m_audioName);
        }
    }

    public class TableAudioGlobal : TableInterface
    {
        public int m_ID;
        /// <summary>
        /// AudioMain.globalInit copies this into AudioManager.Limited, which is counted down in
        /// milliseconds.
        /// </summary>
        public int m_Millisecond;

        public TableAudioGlobal()
        {
        }

        public override void MapData(ISerializer s)
        {
            m_ID = this.MapIndex(s);
            s.Parse(ref this.m_Millisecond);
        }
    }
}
