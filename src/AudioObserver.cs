/*
 * Observer that copies one bus volume onto its AudioManager whenever AudioSubject notifies it.
 */
using ClientCore;

/// <summary>
/// 观察者类
/// </summary>
class AudioObserver : Observer
{
    public AudioObserver()
    {
    }

    public AudioObserver(AudioManager audioManager)
    {
        this.audioManager = audioManager;
    }

    /// <summary>
    /// 响应更新方法
    /// </summary>
    public override void Update()
    {
        AudioBusGroups tempBusGr = TSingleton<AudioBusGroups>.Singleton;
        // Bus numbers are 1-based: bus 1 reads index 0 of the current volumes, while bus 0 or a
        // bus beyond the array throws.
        audioManager.BusVolume = tempBusGr.BusVolumeGroupNow[audioManager.Bus - 1];
    }

    private AudioManager audioManager; // 管理音频声音

    public AudioManager AudioManager
    {
        get { return audioManager; }
        set { audioManager = value; }
    }
}
