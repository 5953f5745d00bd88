/// <summary>
/// Three cooldown categories, 0 to 2, used as the first key of every ICooldownManager call.
/// </summary>
public enum CooldownType
{
    PUBLIC = 0,
    WatchVideo = 1,  
    Interstitial = 2,  
}
