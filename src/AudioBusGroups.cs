/*
 * Holds per-bus volumes for the audio system as two arrays, the current set and the previous one,
 * filled from rows of the audio bus table. The constructor loads row 1 into both arrays.
 * busGroupTableNow switches to another row, first copying the current values into the previous
 * set. AudioObserver reads the current array when notified, indexing it by an audio manager's bus
 * number minus one.
 */
using UnityEngine;

using ClientCore;

public class AudioBusGroups : TSingleton<AudioBusGroups> {
    private AudioBusGroups() {
        BusTable = null;
        // Both arrays are sized from row 1, so every later row can have no more entries than row
        // 1; if row 1 is missing, both arrays are left null.
        if (!ClientCore.TSingleton<ClientCore.TableDB>.Singleton.AudioBusTable.ContainsRow(1))
        {
            ClientCore.ToolsFunctions.LogError("Init Scene Error! AudioBusTable id error! AudioBusTable id is["
                + 1 + "]");
            return;
        }

        //默认GameGroup
        BusTable = ClientCore.TSingleton<ClientCore.TableDB>.Singleton.AudioBusTable[1];

        int tempLen = BusTable.m_busTable.Length;
        bus_volume_group_past = new float[tempLen];
        bus_volume_group_now = new float[tempLen];
        for (int i = 0; i < tempLen; i++) {
            bus_volume_group_now[i] = BusTable.m_busTable[i];
            bus_volume_group_past[i] = BusTable.m_busTable[i];
        }
    }

    /// <summary>
    /// Shifts now into past before overwriting: switching from a row of [1, 0.5] to one of [0.2,
    /// 0.5] leaves past [1, 0.5] and now [0.2, 0.5]. On an unknown ID it logs and returns with
    /// BusTable null and both arrays unchanged.
    /// </summary>
    public void busGroupTableNow(int busGroupID)
    {
        BusTable = null;
        if (!ClientCore.TSingleton<ClientCore.TableDB>.Singleton.AudioBusTable.ContainsRow(busGroupID))
        {
            ClientCore.ToolsFunctions.LogError("Init Scene Error! AudioBusTable id error! AudioBusTable id is["
                + busGroupID + "]");
            return;
        }

        BusTable = ClientCore.TSingleton<ClientCore.TableDB>.Singleton.AudioBusTable[busGroupID];
       
        int tempLen = BusTable.m_busTable.Length;
        for (int i = 0; i < tempLen; i++) {
            bus_volume_group_past[i] = bus_volume_group_now[i];
            bus_volume_group_now[i] = BusTable.m_busTable[i];
        }
    }

    private float bus_delay_now, bus_delay_past;
    private int bus_group, bus_return;
    private float[] bus_volume_group_now, bus_volume_group_past;

    public float BusDelayNow
    {
        get { return bus_delay_now; }
        set { bus_delay_now = value; }
    }

    public float BusDelayPast
    {
        get { return bus_delay_past; }
        set { bus_delay_past = value; }
    }

    public int BusGroup
    {
        get { return bus_group; }
        set { bus_group = value; }
    }

    public int BusReturn
    {
        get { return bus_return; }
        set { bus_return = value; }
    }

    public float[] BusVolumeGroupNow
    {
        get { return bus_volume_group_now; }
        set { bus_volume_group_now = value; }
    }

    public float[] BusVolumeGroupPast
    {
        get { return bus_volume_group_past; }
        set { bus_volume_group_past = value; }
    }

    private ClientCore.TableAudioBus BusTable { get; set; }
}
