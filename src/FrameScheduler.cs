/*
 * Runs actions a given number of logic frames later; one frame is one update() call (the board's
 * global state calls it once a tick). A delay of zero or less runs the action at once. clear drops
 * everything pending and restarts counting.
 */
using System;
using System.Collections.Generic;

public class FrameScheduler
{
    private static FrameScheduler _instance;

    private int _curFrame = 1;

    private Dictionary<int, List<Action>> _delayList = new Dictionary<int, List<Action>>();

    public static FrameScheduler Instance()
    {
        if (_instance == null)
        {
            _instance = new FrameScheduler();
        }
        return _instance;
    }

    public void add(int frameDelay, Action func)
    {
        if (frameDelay <= 0)
        {
            func();
            return;
        }
        int target = _curFrame + frameDelay;
        List<Action> list;
        if (!_delayList.TryGetValue(target, out list))
        {
            list = new List<Action>();
            _delayList.Add(target, list);
        }
        list.Add(func);
    }

    public void update()
    {
        List<Action> list;
        if (_delayList.TryGetValue(_curFrame, out list))
        {
            for (int i = 0; i < list.Count; i++)
            {
                list[i]();
            }
            _delayList.Remove(_curFrame);
        }
        _curFrame++;
    }

    public void clear()
    {
        _curFrame = 1;
        _delayList = new Dictionary<int, List<Action>>();
    }
}
