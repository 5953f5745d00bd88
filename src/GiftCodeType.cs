/// <summary>
/// Gold 1, Ap 2 and Level 4 act as bits, and each pair equals their OR. For example GoldAndLevel is
/// 1|4 = 5, and ApAndLevel implicitly follows 5 to become 6, which is 2|4.
/// </summary>
public enum GiftCodeType
{
    None,
    Gold,
    Ap,
    Level = 4,
    GoldAndAp = 3,
    GoldAndLevel = 5,
    ApAndLevel
}
