namespace ClientCore
{
    /// <summary>
    /// Where ItemManager.addItem is called from.
    /// </summary>
    public enum ITEM_ADD_ORIGIN_TYPE
    {
        ITEM_MANAGER,
        GAME_OVER_WIN,
    }
}
