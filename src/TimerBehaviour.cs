/*
 * Per-second countdown on a GameObject: StartTimer ticks the remaining whole seconds once a second
 * and calls the end action at zero; a new StartTimer replaces the running countdown.
 */
using System;
using ClientCore;
using UnityEngine;

public class TimerBehaviour : MonoBehaviour
{
    private uint _remaining;
    private float _elapsed;
    private bool _running;
    private Action<uint> _onTick;
    private Action _onEnd;

    public void StartTimer(uint seconds, Action<uint> onTick, Action onEnd = null)
    {
        _remaining = seconds;
        _elapsed = 0f;
        _onTick = onTick;
        _onEnd = onEnd;
        _running = true;
    }

    public void StopTimer()
    {
        _running = false;
        _onTick = null;
        _onEnd = null;
    }

    private void Update()
    {
        if (!_running)
        {
            return;
        }
        _elapsed += Time.deltaTime;
        while (_running && _elapsed >= 1f)
        {
            _elapsed -= 1f;
            if (_remaining > 0)
            {
                _remaining--;
            }
            if (_onTick != null)
            {
                _onTick(_remaining);
            }
            if (_remaining == 0 && _running)
            {
                Action onEnd = _onEnd;
                StopTimer();
                if (onEnd != null)
                {
                    onEnd();
                }
            }
        }
    }
}

/// <summary>
/// Extension forms of TimerManagerEx.GetTimer and SystemTime.GetTimeMinFormat.
/// </summary>
public static class TimerExtensions
{
    public static TimerBehaviour GetTimer(this GameObject target)
    {
        return TimerManagerEx.GetTimer(target);
    }

    public static string GetTimeMinFormat(this uint seconds)
    {
        return SystemTime.GetTimeMinFormat(seconds);
    }
}
