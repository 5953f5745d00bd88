namespace ClientCore
{
    /// <summary>
    /// Where ItemManager.buyItem is called from.
    /// </summary>
    public enum ITEM_BUY_ORIGIN_TYPE
    {
        SHOP_ITEM,
        SHOP_PET_FOOD,
        SHOP_SILVER,
        SHOP_DIAMOND,
        STAMINA_ITEM_BUY_MIDDLE,
        STAMINA_ITEM_BUY_BIG,
        STAMINA_RECHARGE,
    }
}
