/*
 * Tracks named cooldowns as absolute end times on Unity's Time.time clock, keyed by the cooldown
 * type joined to a key with an underscore. SetCooldown stores the current time plus the duration,
 * IsCoolingDown compares that against the current time and drops entries it finds expired, and the
 * type-only overloads address a single entry per type.
 */
using System.Collections.Generic;
using UnityEngine;

public class CooldownManager : ICooldownManager
{
    static CooldownManager _instance = null;
    public static CooldownManager instance
    {
        get
        {
            // Created lazily on first access and reused after that.
            _instance = _instance == null ? new CooldownManager() : _instance;
            return _instance;
        }
    }

    readonly Dictionary<string, float> _cooldownGroups = new Dictionary<string, float>();

    /// <summary>
    /// Returns the stored end time truncated to int, not the seconds left: set at Time.time 100.7
    /// for 30 gives 130. An expired entry stays until IsCoolingDown removes it, so this can return
    /// a time already past.
    /// </summary>
    public int GetCooldownTime(CooldownType type, string key)
    {
        string group = type + "_" + key;
        if (_cooldownGroups.ContainsKey(group))
        {
            return (int)_cooldownGroups[group];
        }
        return 0;
    }

    public bool IsCoolingDown(CooldownType type, string key)
    {
        string group = type + "_" + key;
        if (!_cooldownGroups.ContainsKey(group))
        {
            return false;
        }
        float coolEndTime = _cooldownGroups[group];
        if (coolEndTime > Time.time)
        {
            return true;
        }
        _cooldownGroups.Remove(group);
        return false;
    }

    public void RemoveCooldown(CooldownType type, string key)
    {
        string group = type + "_" + key;
        _cooldownGroups.Remove(group);
    }

    public void SetCooldown(CooldownType type, string key, int time)
    {
        // A zero duration returns early and leaves any existing cooldown for the group untouched.
        if (time == 0)
        {
            return;
        }
        string group = type + "_" + key;
        float endTime = time + Time.time;
        if (_cooldownGroups.ContainsKey(group))
        {
            _cooldownGroups[group] = endTime;
        }
        else
        {
            _cooldownGroups.Add(group, endTime);
        }
    }

    public void SetCooldown(CooldownType type, int time)
    {
        SetCooldown(type, string.Empty, time);
    }

    public bool IsCoolingDown(CooldownType type)
    {
        return IsCoolingDown(type, string.Empty);
    }
}
