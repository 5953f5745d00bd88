/*
 * Seven stamina-increase sources, numbered implicitly from Level at 0 to AdFree at 6.
 */
using UnityEngine;


public enum IncreaseStaminaSource
{
    Level,
    Recove,
    Spin,
    Buy,
    Send,
    RandomGift,
    AdFree,
}
