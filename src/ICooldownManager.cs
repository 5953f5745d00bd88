/// <summary>
/// Cooldowns are keyed by both a CooldownType and a string; SetCooldown stores an int time that
/// GetCooldownTime and IsCoolingDown read back.
/// </summary>
public interface ICooldownManager
{
    int GetCooldownTime(CooldownType type, string key);
    bool IsCoolingDown(CooldownType type, string key);
    void SetCooldown(CooldownType type, string key, int time);
}
