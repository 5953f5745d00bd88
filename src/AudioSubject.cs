/*
 * Observer pattern for audio: Subject keeps a list of AudioObserver objects, and NotifyBus calls
 * Update on each, so every attached AudioManager takes its bus volume from AudioBusGroups.
 * AudioSubject is the shared instance, created lazily by GetInstance, and it also stores a sound
 * effect name.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
///Subject 被观察者,
/// </summary>
abstract class Subject
{
    /// <summary>
    /// 观察者列表
    /// </summary>
    private IList<AudioObserver> observers = new List<AudioObserver>(); 

    protected Subject()
    {
    }

    /// <summary>
    /// 增加观察者
    /// </summary>
    /// <param name="observer"></param>
    public void Attach(AudioObserver observer)
    {
        // Duplicates are allowed, so attaching the same observer twice makes it update twice;
        // Detach removes only the first match.
        observers.Add(observer);
    }


    /// <summary>
    /// 减少观察者
    /// </summary>
    /// <param name="observer"></param>
    public void Detach(AudioObserver observer)
    {
        observers.Remove(observer);
    }

    /// <summary>
    /// 获得观察者列表
    /// </summary>
    /// <returns></returns>
    public IList<AudioObserver> getObservers()
    {
        // Returns the live list, not a copy, and AudioGlobal loops over it directly.
        return observers;
    }

    /// <summary>
    /// 背景通知观察者
    /// </summary>
    public void NotifyBus()
    {
        // An Attach or Detach made from inside an Update during this loop makes the enumerator
        // throw.
        foreach (AudioObserver obj in observers)
        {
            obj.Update();
        }
    }
}
/// <summary>
/// 声音通知观察者
/// </summary>
class AudioSubject : Subject
{
    //单态实例
    private static AudioSubject audioSubject;

    private static object _lock = new object();

    private string sfx_name = string.Empty;

    public AudioSubject()
    {
    }

    /// <summary>
    /// 单态初始化
    /// </summary>
    public static AudioSubject GetInstance()
    {
        // Double-checked locking: the outer check skips the lock once the instance exists, and the
        // inner check stops two threads from both creating one.
        if (audioSubject == null)
        {
            lock (_lock)
            {
                if (audioSubject == null)
                {
                    audioSubject = new AudioSubject();
                }
            }
        }
        return audioSubject;
    }

    public string SfxName
    {
        get { return sfx_name; }
        set { sfx_name = value; }
    }
}
