/*
 * Plain per-level statistics record: pass and fail counts, moves and targets left, purchase counts
 * and client details, with no behaviour.
 */
using System;
using System.Runtime.CompilerServices;
/// <summary>
/// Serializable lets serializers write all its public fields.
/// </summary>
[Serializable]
public class LevelStat
{
    public int level;
    public string fb_id;
    public int failed_count;
    public int passed_count;
    public int left_moves;
    public int require_targets;
    public int lastLeftTargetsPercent;
    public int total_left_targets;
    public int left_targets1;
    public int left_targets2;
    public int left_targets3;
    public int left_targets4;
    public int activeType;
    public int gold;
    public int buy_five_moves;
    public int buy_1001;
    public int buy_1002;
    public int buy_1003;
    public int buy_hammer1;
    public int buy_hammer2;
    public int version;
    public string platform;
    public string country;
}
