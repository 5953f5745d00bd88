/*
 * Analytics front: passes each report to every backend (AdjustStat, TelleVanStat). FirstEvent
 * reports an event only once per install (remembered in PlayerPrefs). OperateEvent reports a player
 * operation as a Normal_Operate event carrying the operation code. StatLevel sends the finished or
 * failed level's figures to the stats server (/levelstat/<json>). A failing backend is logged and
 * never stops the game.
 */
using System;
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

    /// <summary>
    /// The constructor runs on first use, so both backends are made and TelleVanStat.Init runs
    /// then, not at start-up. If the constructor throws, _instance stays null and the next use
    /// tries again, making a fresh AdjustStat as well.
    /// </summary>
    public static StatManager instance
    {
        get { return _instance ?? (_instance = new StatManager()); }
    }

    /// <summary>
    /// Reports reach the backends in this list's order: AdjustStat first, then TelleVanStat.
    /// </summary>
    private readonly List<IStat> _stats = new List<IStat>();

    private StatManager()
    {
        _stats.Add(new AdjustStat());
        TelleVanStat telleVan = new TelleVanStat();
        telleVan.Init();
        _stats.Add(telleVan);
    }

    /// <summary>
    /// Each backend gets its own try, so one that throws is logged and the backends after it still
    /// get the report. Exceptions from the constructor are not caught here.
    /// </summary>
    private void Each(Action<IStat> report)
    {
        foreach (var stat in _stats)
        {
            try { report(stat); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    public void Event(StatEvent eventType)
    {
        Each(stat => stat.Event(eventType));
    }

    public void Event(StatEvent eventType, Dictionary<StatEventParam, string> attributes)
    {
        Each(stat => stat.Event(eventType, attributes));
    }

    public void Event(StatEvent eventType, Dictionary<StatEventParam, string> attributes, int value)
    {
        Each(stat => stat.Event(eventType, attributes, value));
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

    /// <summary>
    /// The key depends only on the event type, and both FirstEvent overloads share it, so whichever
    /// runs first reports and every later call of either does nothing. The mark is written before
    /// any report is sent, so a report that throws in every backend is not tried again.
    /// </summary>
    private bool MarkFirst(StatEvent eventType)
    {
        string key = "FirstStat_" + eventType;
        if (PlayerPrefs.HasKey(key))
            return false;
        PlayerPrefs.SetInt(key, 1);
        return true;
    }

    /// <summary>
    /// Operation 7 gives a Normal_Operate event whose only attribute is Operate_Type = "7".
    /// </summary>
    public void OperateEvent(int operation)
    {
        var attributes = new Dictionary<StatEventParam, string>();
        attributes.Add(StatEventParam.Operate_Type, operation.ToString());
        Event(StatEvent.Normal_Operate, attributes);
    }

    public void CustomEvent(string eventType, Dictionary<StatEventParam, string> attributes, int value)
    {
        Each(stat => stat.CustomEvent(eventType, attributes, value));
    }

    public void Bonus(double coin, StatBonusSource source)
    {
        Each(stat => stat.Bonus(coin, source));
    }

    public void Bonus(string item, int amount, double price, StatBonusSource source)
    {
        Each(stat => stat.Bonus(item, amount, price, source));
    }

    public void Buy(string item, int amount, double price)
    {
        Each(stat => stat.Buy(item, amount, price));
    }

    public void Use(string item, int amount, double price)
    {
        Each(stat => stat.Use(item, amount, price));
    }

    public void Pay(double cash, StatPaySource source, string item, int amount, double price)
    {
        Each(stat => stat.Pay(cash, source, item, amount, price));
    }

    public void Pay(double cash, StatPaySource source, double coin)
    {
        Each(stat => stat.Pay(cash, source, coin));
    }

    public void StartLevel(string level)
    {
        Each(stat => stat.StartLevel(level));
    }

    public void FinishLevel(string level)
    {
        Each(stat => stat.FinishLevel(level));
    }

    public void FailLevel(string level)
    {
        Each(stat => stat.FailLevel(level));
    }

    public void SetUserLevel(int level)
    {
        Each(stat => stat.SetUserLevel(level));
    }

    /// <summary>
    /// Fills the given levelStat in place, then sends it as a GET with no callback, so the reply is
    /// ignored. This does not go through Each, so an exception here reaches the caller.
    /// </summary>
    public void StatLevel(LevelStat levelStat, bool isWin)
    {
        // The first use of VersionManager.instance runs its constructor, which in a release build
        // waits up to five seconds for the server's version record.
        levelStat.version = VersionManager.instance.localVersionCode;
        levelStat.platform = Application.platform.ToString().ToLower();
        // One call stands for one attempt: a win gives passed_count 1 and failed_count 0, and a
        // loss gives the reverse.
        levelStat.passed_count = isWin ? 1 : 0;
        levelStat.failed_count = isWin ? 0 : 1;
        levelStat.gold = ClientCore.GameRecord.User.silver;
        levelStat.lastLeftTargetsPercent = PlayerData.instance.lastLeftTargetsPercent;
        // The JSON text goes into the address path after the levelstat segment, not into a body.
        new BestHTTP.HTTPRequest(new Uri(ServerConfig.instance.GetUrl("levelstat") + "/" + JsonUtility.ToJson(levelStat))).Send();
    }
}
