/*
 * Drives the in-level item bar, whose three slots line up by index with opening_goods and items.
 * Start resolves each slot's item ID from the goods table and the level number, and initItem shows
 * the slots unlocked at that level. onItemClick acts only while the main state machine is idle and
 * no lock is set. It builds the matching item object and lifts the slot above a mask. Each item
 * object gets onUseItmeOver as its callback, which spends one item through ItemManager and
 * refreshes the counts read from GameRecord.User.
 */
using UnityEngine;
using ClientCore;
using ClientCore.MatchGame.Util;

public class GameItemManager: MonoBehaviour{
    private bool isEnable = true;
    private bool isItemSelect;
    public StartItems[] items;
    public UnityEngine.UI.Image[] AnImage;
    private int mLevel;
    /// <summary>
    /// Goods IDs for the three slots, in slot order.
    /// </summary>
    private int[] opening_goods = {1004, 1005, 1010};
    /// <summary>
    /// Item IDs per slot, filled in Start from each goods row's m_ItemID. useItem only handles 6, 7
    /// and 12.
    /// </summary>
    private int[] opening_item;
    /// <summary>
    /// Stays -1 until a slot is picked.
    /// </summary>
    private int select_index = -1;
    public static GameItemManager instance;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Unlocks the grid, cancels any pending item object, resets moved pieces, and then refreshes
    /// the count labels.
    /// </summary>
    private void cancelUseItem()
    {
        isItemSelect = false;
        ClientCore.GridManager.Instance().itemLock = false;
        if (ClientCore.GridManager.Instance().gameItem != null)
        {
            ClientCore.GridManager.Instance().gameItem.onItemCanceled();
            ClientCore.GridManager.Instance().gameItem = null;
        }

        MoveHelper.resetPiece();
        InitItemState();
    }

    /// <summary>
    /// A slot is unlocked when mLevel reaches its item row's m_ItemLockedLevel. For example, level
    /// 12 against a locked level of 15 hides the icon and shows AnImage instead. This needs
    /// opening_item, which Start fills.
    /// </summary>
    public void initItem()
    {
        for (var i = 0; i < opening_item.Length; ++i)
        {
            if (mLevel >= TSingleton<TableDB>.Singleton.ItemTable[opening_item[i]].m_ItemLockedLevel)
            {
                items[i].itemImage.gameObject.SetActive(true);
                items[i].itemImage.sprite =
                    TSingleton<RTexture>.Singleton.LoadSprite(
                        TSingleton<TableDB>.Singleton.ItemTable[opening_item[i]].m_ItemImage);
                AnImage[i].gameObject.SetActive(false);
            }
            else
            {
                items[i].itemImage.gameObject.SetActive(false);
                AnImage[i].gameObject.SetActive(true);
            }
        }

        InitItemState();
    }

    /// <summary>
    /// Each slot shows its count when above zero and the add image otherwise. All check marks are
    /// hidden.
    /// </summary>
    private void InitItemState()
    {
        for (var i = 0; i < items.Length; i++)
        {
            items[i].gouImage.gameObject.SetActive(false);
        }
        items[0].numText.text = GameRecord.User.itemChuiziCount.ToString();
        if (GameRecord.User.itemChuiziCount > 0)
        {
            items[0].numText.gameObject.SetActive(true);
            items[0].addImage.gameObject.SetActive(false);
        }
        else
        {
            items[0].numText.gameObject.SetActive(false);
            items[0].addImage.gameObject.SetActive(true);
        }

        items[1].numText.text = GameRecord.User.itemSwitchCount.ToString();
        if (GameRecord.User.itemSwitchCount > 0)
        {
            items[1].numText.gameObject.SetActive(true);
            items[1].addImage.gameObject.SetActive(false);
        }
        else
        {
            items[1].numText.gameObject.SetActive(false);
            items[1].addImage.gameObject.SetActive(true);
        }

        items[2].numText.text = GameRecord.User.itemBigHammerCount.ToString();
        if (GameRecord.User.itemBigHammerCount > 0)
        {
            items[2].numText.gameObject.SetActive(true);
            items[2].addImage.gameObject.SetActive(false);
        }
        else
        {
            items[2].numText.gameObject.SetActive(false);
            items[2].addImage.gameObject.SetActive(true);
        }
    }

    //0小锤子 1换位置 2.大锤子
    public void onItemClick(int index)
    {
        // Clicks are ignored unless the FSM is idle, drop and touch are unlocked, and the target
        // is not yet finished.
        if ((GridManager.Instance().main.GetFSM().CurrentState() as MainState_Idle) != null &&
            !GridManager.Instance().dropLock && !GridManager.Instance().touchLock &&
            !GridManager.Instance().targetManager.isFinishTarget)
        {
            // If an item is already picked, it is cancelled first and its slot is moved back under
            // propsItems.
            var isCurItemUsed = isItemSelect;
            if (isCurItemUsed)
            {
                cancelUseItem();
                GamePanelControl.instance.hammerFree.sortingOrder = 2;
                GamePanelControl.instance.itemsMask.gameObject.SetActive(false);
                items[select_index].transform.SetParent(GamePanelControl.instance.propsItems.transform);
            }

            if (isEnable && TSingleton<TableDB>.Singleton.ItemTable[opening_item[index]].m_ItemLockedLevel <= mLevel)
            {
                if (items[index].numText.text.Length > 0)
                {
                    //**********如果不是之前选择的状态
                    if (!isCurItemUsed || select_index != index)
                    {
                        items[index].addImage.gameObject.SetActive(false);
                        items[index].gouImage.gameObject.SetActive(true);
                        items[index].numText.gameObject.SetActive(false);
                        useItem(index);
                        var curGuideCfg = GuideManager.instance.curGuideCfg;
                        //引导时不能在此暂停
                        if (curGuideCfg == null || curGuideCfg.m_ID != 18)
                        {
                            // Lifts the slot above the mask. The item classes undo this after use.
                            GamePanelControl.instance.hammerFree.sortingOrder = -1;
                            GamePanelControl.instance.itemsMask.gameObject.SetActive(true);
                            items[index].transform.SetParent(GamePanelControl.instance.transform);
                            items[index].transform.SetAsLastSibling();
                        }
                    }
                }
                else
                {
                    select_index = index;
                }
            }
        }
    }

    /// <summary>
    /// Runs as the item object's callback. It spends one of the selected slot's item, then resets
    /// each slot's scale, check mark and count label.
    /// </summary>
    private void onUseItmeOver()
    {
        ClientCore.TSingleton<ItemManager>.Singleton.useItem(opening_item[select_index], 1);
        isItemSelect = false;
        for (var i = 0; i < items.Length; ++i)
        {
            items[i].itemImage.transform.localScale = new Vector3(1f, 1f, 1f);
            items[i].gouImage.gameObject.SetActive(false);
            items[i].numText.gameObject.SetActive(true);
        }
        InitItemState();
    }


    /// <summary>
    /// mLevel comes from the level config name read as an integer. opening_item must be built
    /// before cancelUseItem and initItem, because both of those read it.
    /// </summary>
    private void Start()
    {
        mLevel = StringUtils.StringToInt(ClientCore.GridManager.Instance().getLevelConfig().levelname);
        opening_item = new int[opening_goods.Length];
        for (var i = 0; i < opening_goods.Length; i++)
        {
            opening_item[i] = TSingleton<TableDB>.Singleton.GoodsTable[opening_goods[i]].m_ItemID;
        }
        cancelUseItem();
        initItem();
    }

    /// <summary>
    /// Creates a new item object for each selection and calls its onClickItem. isItemSelect becomes
    /// true even for an ID the switch does not handle.
    /// </summary>
    private void useItem(int index)
    {
        select_index = index;
        isItemSelect = true;
        switch (opening_item[select_index])
        {
            case 6:
                new ClientCore.MatchGame.Item.Eraser(() => onUseItmeOver()).onClickItem();
                break;
            case 7:
                new ClientCore.MatchGame.Item.Switch(() => onUseItmeOver()).onClickItem();
                break;
            case 12:
                new ClientCore.MatchGame.Item.BigHammer(() => onUseItmeOver()).onClickItem();
                break;
        }
    }
}
