/*
 * Runs actions after a given number of scheduler frames, where one frame is one Update call. Add
 * takes a plain action, or an action with an object or int argument, wraps it in a pooled
 * FrameTrigger, and files it under the absolute frame it should run on. Update runs and frees the
 * triggers for the current frame, then moves the frame counter on. Clear drops everything pending
 * and restarts counting.
 */
using System;
using System.Collections.Generic;
using SharpCore.Log;
using SharpCore.Collections;
/// <summary>
/// 按照逻辑帧进行调用延时用
/// </summary>
public class FrameSchedulerEx
{
    private static FrameSchedulerEx _instance;

    /// <summary>
    /// Triggers are pooled and cleared when they are freed, so a trigger must not be used after
    /// Update has run it.
    /// </summary>
    private readonly ObjectPool<FrameTrigger> _frameTriggerPool = new ObjectPool<FrameTrigger>(10, x => new FrameTrigger(), null, x => x.Clear(), false);

    /// <summary>
    /// 当前帧数
    /// </summary>
    private int _curFrameID = 1;

    /// <summary>
    /// 要执行的方法列表 列表值为函数 字典键值为要执行的帧数
    /// </summary>
    private Dictionary<int, List<FrameTrigger>> _delayList = new Dictionary<int, List<FrameTrigger>>();

    /// <summary>
    /// Exceeding this only logs a warning; the action is still scheduled.
    /// </summary>
    private static int MAX_DELAY = 1024;

    public void Add(int frameDelay, Action func)
    {
        var new_action = _frameTriggerPool.Acquire();
        new_action.onTrigger = func;
        Add(frameDelay, new_action);
    }

    public void Add(int frameDelay, object arg, Action<object> func)
    {
        var new_action = _frameTriggerPool.Acquire();
        new_action.objValue = arg;
        new_action.onTriggerObject = func;
        Add(frameDelay, new_action);
    }

    public void Add(int frameDelay, int arg, Action<int> func)
    {
        var new_action = _frameTriggerPool.Acquire();
        new_action.intVal = arg;
        new_action.onTriggerInt = func;
        Add(frameDelay, new_action);
    }

    public void Add(int frameDelayed, FrameTrigger func)
    {
        // A delay of zero or less runs the action at once rather than scheduling it.
        if (frameDelayed <= 0)
        {
            func.Trigger();
            return;
        }
        else if (frameDelayed >= MAX_DELAY)
        {
            if (log.IsWarnEnabled)
            {
                log.Warn("Error!Frame delayed is over " + MAX_DELAY);
            }
        }
        // Example: at frame 100 a delay of 36 files the trigger under 136, and it runs in the
        // Update that sees frame 136.
        int targert_frame = _curFrameID + frameDelayed;

        if (!_delayList.ContainsKey(targert_frame))
        {
            List<FrameTrigger> events = new List<FrameTrigger> { func };
            _delayList.Add(targert_frame, events);
        }
        else
        {
            _delayList[targert_frame].Add(func);
        }
    }

    /// <summary>
    /// 清除当前执行方法列表 一般在重新开始游戏时调用
    /// </summary>
    public void Clear()
    {
        this._curFrameID = 1;
        // Pending triggers are dropped without running.
        _delayList = new Dictionary<int, List<FrameTrigger>>();
    }

    /// <summary>
    /// 获取单例
    /// </summary>
    public static FrameSchedulerEx Instance()
    {
        if (_instance == null)
        {
            _instance = new FrameSchedulerEx();
        }
        return _instance;
    }

    /// <summary>
    /// 每帧调用
    /// </summary>
    public void Update()
    {
        List<FrameTrigger> triggers;
        if (_delayList.TryGetValue(_curFrameID, out triggers))
        {
            _delayList.Remove(_curFrameID);
            // Any new Add uses a delay of at least 1, so it targets a later frame and never grows
            // the list being walked here.
            for (int i = 0; i < triggers.Count; i++)
            {
                FrameTrigger frameObj = triggers[i];
                frameObj.Trigger();
                _frameTriggerPool.Free(frameObj);
            }
        }
        _curFrameID++;
    }

    static readonly ILog log = LogManager.GetLogger("FrameSchedulerEx");
}
