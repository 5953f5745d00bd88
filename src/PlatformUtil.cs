/*
 * Holds sound ducking modes with explicit values 0 to 3, additive or subtractive sound pocket
 * types, and reward item kinds. In RewardType, None follows HammerType implicitly and so is 4.
 */
using UnityEngine;
public enum SoundDuckingSetting
{
    DoNotDuck = 0,
    OnlyDuckSFX = 1,
    OnlyDuckMusic = 2,
    DuckAll = 3
}
public enum SoundPocketType
{
    Additive,
    Subtractive,
}
public enum RewardType
{
    ZhaDanType = 0,
    ZhaYaoType = 1,
    RainbowType = 2,
    HammerType = 3,
    None,
}
