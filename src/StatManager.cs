/*
 * Analytics front: passes each report to every backend (AdjustStat, TelleVanStat). FirstEvent
 * reports an event only once per install (remembered in PlayerPrefs). OperateEvent reports a player
 * operation as a Normal_Operate event carrying the operation code. StatLevel writes the finished or
 * failed level's figures to the log.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatManager
{
    public static class StatOPEvent
    {
        public const int logger = 2;
    }

    public static class EventKey
    {
        public const int GUIDE_TAP = 3;
    }

    private static StatManager _instance;

    public static StatManager instance
    {
        get { return _instance ?? (_instance = new StatManager()); }
    }

    private readonly List<IStat> _stats = new List<IStat>();

    private StatManager()
    {
        _stats.Add(new AdjustStat());
        TelleVanStat telleVan = new TelleVanStat();
        telleVan.Init();
        _stats.Add(telleVan);
    }

    public void Event(StatEvent eventType)
    {
        foreach (var stat in _stats) stat.Event(eventType);
    }

    public void Event(StatEvent eventType, Dictionary<StatEventParam, string> attributes)
    {
        foreach (var stat in _stats) stat.Event(eventType, attributes);
    }

    public void Event(StatEvent eventType, Dictionary<StatEventParam, string> attributes, int value)
    {
        foreach (var stat in _stats) stat.Event(eventType, attributes, value);
    }

    public void FirstEvent(StatEvent eventType)
    {
        if (MarkFirst(eventType))
            Event(eventType);
    }

    public void FirstEvent(StatEvent eventType, Dictionary<StatEventParam, string> attributes)
    {
        if (MarkFirst(eventType))
            Event(eventType, attributes);
    }

    private bool MarkFirst(StatEvent eventType)
    {
        string key = "FirstStat_" + eventType;
        if (PlayerPrefs.HasKey(key))
            return false;
        PlayerPrefs.SetInt(key, 1);
        return true;
    }

    public void OperateEvent(int operation)
    {
        var attributes = new Dictionary<StatEventParam, string>();
        attributes.Add(StatEventParam.Operate_Type, operation.ToString());
        Event(StatEvent.Normal_Operate, attributes);
    }

    public void CustomEvent(string eventType, Dictionary<StatEventParam, string> attributes, int value)
    {
        foreach (var stat in _stats) stat.CustomEvent(eventType, attributes, value);
    }

    public void Bonus(double coin, StatBonusSource source)
    {
        foreach (var stat in _stats) stat.Bonus(coin, source);
    }

    public void Bonus(string item, int amount, double price, StatBonusSource source)
    {
        foreach (var stat in _stats) stat.Bonus(item, amount, price, source);
    }

    public void Buy(string item, int amount, double price)
    {
        foreach (var stat in _stats) stat.Buy(item, amount, price);
    }

    public void Use(string item, int amount, double price)
    {
        foreach (var stat in _stats) stat.Use(item, amount, price);
    }

    public void Pay(double cash, StatPaySource source, string item, int amount, double price)
    {
        foreach (var stat in _stats) stat.Pay(cash, source, item, amount, price);
    }

    public void Pay(double cash, StatPaySource source, double coin)
    {
        foreach (var stat in _stats) stat.Pay(cash, source, coin);
    }

    public void StartLevel(string level)
    {
        foreach (var stat in _stats) stat.StartLevel(level);
    }

    public void FinishLevel(string level)
    {
        foreach (var stat in _stats) stat.FinishLevel(level);
    }

    public void FailLevel(string level)
    {
        foreach (var stat in _stats) stat.FailLevel(level);
    }

    public void SetUserLevel(int level)
    {
        foreach (var stat in _stats) stat.SetUserLevel(level);
    }

    public void StatLevel(LevelStat levelStat, bool isWin)
    {
        levelStat.version = VersionManager.instance.localVersionCode;
        levelStat.platform = Application.platform.ToString().ToLower();
        Debug.Log((isWin ? "Level won: " : "Level lost: ") + JsonUtility.ToJson(levelStat));
    }
}
