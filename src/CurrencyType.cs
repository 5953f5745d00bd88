/// <summary>
/// Tags for where a currency change comes from, such as shop, gifts, login, video and debug. Values
/// are implicit from SHOP at 0 in declaration order, so only appending keeps stored numbers valid.
/// </summary>
public enum CurrencyType
{
    SHOP,
    HOLIDAYGIFT,
    BEGINNERGIFT,
    PIGGYGIFT,
    DRAMA,
    GAMEVICTORY,
    PROFITS,
    GIFTBOX,
    DAILYLOGIN,
    BUYSTEP,
    BUYBOMB,
    GIFTCODE,
    GOURMETFESTIVAL,
    HOLDBAR,
    JUICEFESTIVAL,
    UPDATEGAME,
    SPECIALOFFER,
    LUCKGUY,
    PHYSICA,
    WACTCHVIDEO,
    RANDOMGIFT,
    UPDATESTORY,
    RecoverForStory,
    LoginFB,
    Rate,
    Debug
}
