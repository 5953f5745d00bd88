/*
 * One analytics backend (AdjustStat, TelleVanStat); StatManager passes every report to each.
 */
using System.Collections.Generic;

public interface IStat
{
    void Init();
    /// <summary>
    /// The Event overloads build on each other: first an event alone, then with attributes keyed by
    /// StatEventParam, then also with an int value.
    /// </summary>
    void Event(StatEvent eventType);
    void Event(StatEvent eventType, Dictionary<StatEventParam, string> attributes);
    void Event(StatEvent eventType, Dictionary<StatEventParam, string> attributes, int value);
    /// <summary>
    /// Unlike Event, names the event by a free string rather than a StatEvent value.
    /// </summary>
    void CustomEvent(string eventType, Dictionary<StatEventParam, string> attributes, int value);
    void Bonus(double coin, StatBonusSource source);
    void Bonus(string item, int amount, double price, StatBonusSource source);
    void Buy(string item, int amount, double price);
    void Use(string item, int amount, double price);
    /// <summary>
    /// One Pay form records cash spent on an item with its amount and price; the other records cash
    /// spent on a sum of coin.
    /// </summary>
    void Pay(double cash, StatPaySource source, string item, int amount, double price);
    void Pay(double cash, StatPaySource source, double coin);
    void StartLevel(string level);
    void FinishLevel(string level);
    void FailLevel(string level);
    void SetUserLevel(int level);
    void OnApplicationPause(bool pauseStatus);
}
