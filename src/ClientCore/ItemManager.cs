/*
 * A singleton that routes item grants and purchases into GameRecord.Items, saving after each
 * change, and looks up item sprites and limits in the TableDB item table. The public addItem and
 * buyItem overloads unpack loosely typed param arrays according to an origin enum, then forward to
 * private overloads; only an item ID and quantity reach the saved record. The class also holds
 * play state read by other classes. CollectManager compares _collectCount with the number of
 * collect pieces on the board, and the rainbowCount setter publishes a ChangeRainbow message
 * through Messenger.Default.
 */
#region

using System.Collections.Generic;
using UnityEngine;
using SharpCore.Messaging;
#endregion

namespace ClientCore
{
public class ItemManager : TSingleton<ItemManager>
{
    private float _rainbowCount;

    public bool isRainbowOver;

    public List<int> _itemId = new List<int>();

    /// <summary>
    /// CollectManager.isAllConditionPass reads this list's Count and compares it with the collect
    /// pieces currently on the board.
    /// </summary>
    public List<int> _collectCount = new List<int>();

    public int useBombCount;

    public bool isShowFoodGift;

    public bool isSelect;           //使用激活道具后，为false

    public int buybomb;
    public bool isBuyBomb;
    #region 构造函数

    /// <summary>
    /// Private, so the class is reached through TSingleton&lt;ItemManager&gt;.Singleton rather than
    /// by new.
    /// </summary>
    private ItemManager()
    {
    }

    #endregion

    #region Property

    public float rainbowCount
    {
        get
        {
            return this._rainbowCount;
        }

        // Publishes ChangeRainbow with the previous value only when the stored value actually
        // changes. Assigning the same number sends nothing.
        set
        {
            float oldValue = this._rainbowCount;
            this._rainbowCount = value;
            if (oldValue != this._rainbowCount)
            {
                Messenger.Default.Publish("ChangeRainbow", oldValue);
            }
        }
    }

    #endregion // Property

    /// <summary>
    /// param[0] is the item ID and param[1] the quantity, both as boxed ints. An unboxing cast
    /// throws if any other type is passed, and origins outside the switch are ignored.
    /// </summary>
    public void addItem(ITEM_ADD_ORIGIN_TYPE type, params object[] param)
    {
        switch (type)
        {
            case ITEM_ADD_ORIGIN_TYPE.ITEM_MANAGER:
            {
                this.addItem((int) param[0], (int) param[1], "item_manager_get_small_stamina");
                return;
            }
            case ITEM_ADD_ORIGIN_TYPE.GAME_OVER_WIN:
            {
                this.addItem((int) param[0], (int) param[1], "game_over_win_get_item");
                return;
            }
        }
    }

    /// <summary>
    /// Adds to GameRecord.Items and saves at once, so each grant is persisted on its own.
    /// </summary>
    private void addItem(int ID, int quantity, string origin)
    {
        GameRecord.Items.addItem(ID, quantity);
        TSingleton<GameRecord>.Singleton.SaveItem();
    }

    /// <summary>
    /// The param layout depends on the origin. Shop, pet food and stamina item buys pass ID,
    /// quantity and a TableGoods at index 2. SHOP_SILVER passes an amount and goods at index 1,
    /// while SHOP_DIAMOND and STAMINA_RECHARGE pass a single amount.
    /// </summary>
    public void buyItem(ITEM_BUY_ORIGIN_TYPE type, params object[] param)
    {
        switch (type)
        {
            case ITEM_BUY_ORIGIN_TYPE.SHOP_ITEM:
            {
                TableGoods goods = (TableGoods) param[2];
                this.buyItem((int) param[0], (int) param[1], 0, 0, 0);
                return;
            }
            case ITEM_BUY_ORIGIN_TYPE.SHOP_PET_FOOD:
            {
                TableGoods goods2 = (TableGoods) param[2];
                this.buyItem((int) param[0], (int) param[1], 0, 0, 0);
                return;
            }
            case ITEM_BUY_ORIGIN_TYPE.SHOP_SILVER:
            {
                TableGoods goods3 = (TableGoods) param[1];
                this.buyItem(0, 0, 0, (int) param[0], 0);
                return;
            }
            case ITEM_BUY_ORIGIN_TYPE.SHOP_DIAMOND:
            {
                this.buyItem(0, 0, (int) param[0], 0, 0);
                return;
            }
            case ITEM_BUY_ORIGIN_TYPE.STAMINA_ITEM_BUY_MIDDLE:
            {
                TableGoods goods4 = (TableGoods) param[2];
                this.buyItem((int) param[0], (int) param[1], 0, 0, 0);
                return;
            }
            case ITEM_BUY_ORIGIN_TYPE.STAMINA_ITEM_BUY_BIG:
            {
                TableGoods goods5 = (TableGoods) param[2];
                this.buyItem((int) param[0], (int) param[1], 0, 0, 0);
                return;
            }
            case ITEM_BUY_ORIGIN_TYPE.STAMINA_RECHARGE:
            {
                this.buyItem(0, 0, 0, 0, (int) param[0]);
                return;
            }
        }
    }

    /// <summary>
    /// Writes to the record only when ID and quantity are both non-zero. For example, the
    /// SHOP_DIAMOND route arrives with ID 0 and makes no record change here.
    /// </summary>
    private void buyItem(int ID = 0, int quantity = 0, int diamond = 0, int silver = 0, int stamina = 0)
    {
        if ((ID != 0) && (quantity != 0))
        {
            GameRecord.Items.addItem(ID, quantity);
            TSingleton<GameRecord>.Singleton.SaveItem();
        }
    }

    /// <summary>
    /// Loads the item's image name with "_0" appended. An ID missing from the table is logged, and
    /// the row lookup then proceeds regardless.
    /// </summary>
    public static Sprite getItemGraySprite(int id)
    {
        if (!TSingleton<TableDB>.Singleton.ItemTable.ContainsRow(id))
        {
            string[] textArray1 = new string[] { "getItemSprite error ItemID:", id.ToString() };
            ToolsFunctions.LogError(StringUtils.LinkText(textArray1));
        }
        return TSingleton<RTexture>.Singleton.LoadSprite(TSingleton<TableDB>.Singleton.ItemTable[id].m_ItemImage + "_0");
    }

    /// <summary>
    /// Reads the row directly, without the ContainsRow check the sprite helpers do first.
    /// </summary>
    public int getItemMaxQuantity(int id)
    {
        return TSingleton<TableDB>.Singleton.ItemTable[id].m_ItemMaxQuantity;
    }

    /// <summary>
    /// Same lookup as getItemGraySprite, but with the plain image name.
    /// </summary>
    public static Sprite getItemSprite(int id)
    {
        if (!TSingleton<TableDB>.Singleton.ItemTable.ContainsRow(id))
        {
            string[] textArray1 = new string[] { "getItemSprite error ItemID:", id.ToString() };
            ToolsFunctions.LogError(StringUtils.LinkText(textArray1));
        }
        return TSingleton<RTexture>.Singleton.LoadSprite(TSingleton<TableDB>.Singleton.ItemTable[id].m_ItemImage);
    }

    /// <summary>
    /// Delegates to GameRecord.Items to build its time-limit index.
    /// </summary>
    public void Init()
    {
        GameRecord.Items.generateTimeLimitIndex();
    }

    /// <summary>
    /// Returns true for every ID, so useItem always takes the use path.
    /// </summary>
    public static bool unlockedItem(int id)
    {
        return true;
    }

    /// <summary>
    /// Saves only when GameRecord.Items.useItem reports success, so a refused use leaves nothing
    /// new to persist.
    /// </summary>
    public void useItem(int id, int quantity)
    {
        if (unlockedItem(id))
        {
            if (GameRecord.Items.useItem(id, quantity))
            {
                TSingleton<GameRecord>.Singleton.SaveItem();
            }
        }
        else
        {
            string[] textArray1 = new string[] { "UseItem error not enough level, ItemManager.cs ItemID:", id.ToString() };
            ToolsFunctions.LogError(StringUtils.LinkText(textArray1));
        }
    }
}
}
