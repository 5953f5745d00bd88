/*
 * Lets the player pick one of up to three variants unlocked by a map item. The variants are the
 * m_UnlockContent of ItemsTable row rewardId. OnShow reads param[0] to choose a mode: free
 * first-time creation with an end callback, or a hold gauge that opens the choices once progress
 * reaches 1. Init fills the slots. btnFirst/btnSecond/btnThird call ChooseState, which rebuilds
 * the map model in place as a preview and flashes it. OnChange commits the choice (checking price
 * and ownership outside first-creation mode), while OnSure rebuilds the model for the variant
 * recorded in LargeMapData. Both end with MoveEnd's close animation. rewardId, chooseItem,
 * chooseItemId, curItem and modelObj are shared across these calls, so Init must run before any
 * selection.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using ClientCore;
using System.Collections.Generic;
using System;
using SharpCore;
public class UIHoldBar : BaseWindow
{
    public Image imgHold;
    /// <summary>
    /// The fill mirrors the hold progress passed in param[1].
    /// </summary>
    public Image ArrowDi;
    public GameObject btnContainer;
    public GameObject closeButton;
    public GameObject chooseButton;
    /// <summary>
    /// Slot roots. Init enables one per unlock entry, so each slot array needs at least that many
    /// elements.
    /// </summary>
    public GameObject[] itemObj;
    public Image[] itemsImage;
    public Image[] XianshiImage;
    public Image[] GoldImage;
    public Text[] furnNameText;
    public Text[] purchasedText;
    public Text[] GoldCountText;

    /// <summary>
    /// The model built by ChooseState or OnSure. When curItem is null it is replaced in place, and
    /// CreateNew and OnChange act on it.
    /// </summary>
    GameObject modelObj;
    /// <summary>
    /// The ItemsTable key whose m_UnlockContent lists the variants on offer.
    /// </summary>
    int rewardId;
    /// <summary>
    /// chooseItem is the slot index 0–2; chooseItemId is the item id held in that slot.
    /// </summary>
    int chooseItem;
    int chooseItemId;
    /// <summary>
    /// Map object whose parent receives rebuilt models; when it is null, modelObj's parent is used
    /// instead.
    /// </summary>
    Transform curItem;
    /// <summary>
    /// Taken from param[1] in first-creation mode and run at the end of CreateNew.
    /// </summary>
    Action _onPlayEnd;

    /// <summary>
    /// When true, choices are free, labelled "Free", and nothing is charged.
    /// </summary>
    bool isFirstCreate = false;
    public static UIHoldBar instance;
    /// <summary>
    /// TimerHeap handle for the flash timer. It is deleted before re-adding, in MoveEnd and in
    /// OnDestroy, so only one flash timer stays live.
    /// </summary>
    uint timerId;
    void Awake()
    {
        instance = this;
    }

    protected override void OnShow(params object[] param)
    {
        base.OnShow(param);
        isFirstCreate = false;
        closeButton.gameObject.SetActive(true);
        chooseButton.gameObject.SetActive(true);
        if (MapCamera.current != null)
        {
            MapCamera.current.operable = true;
        }
        // With fewer than two params nothing past the button reset happens. First-creation expects
        // [true, Action]. Hold mode expects [false, float, Vector3] plus an int id and a
        // Transform, which are read only once progress reaches 1.
        if (param.Length > 1)
        {
            if ((bool)param[0])
            {
                _onPlayEnd = (Action)param[1];
                imgHold.gameObject.SetActive(false);
                btnContainer.SetActive(true);
                closeButton.gameObject.SetActive(false);
                chooseButton.gameObject.SetActive(false);
                isFirstCreate = (bool)param[0];
                // The reward comes from the current story point, and the map object id is rewardId
                // + 100. This matches hold mode's param[3] - 100, so 172 maps to object 272.
                rewardId = TSingleton<TableDB>.Singleton.StoryPointTable[GameRecord.User.progressPlot].m_RewardId;

                curItem = MapObjectManager.instance.GetMapObject(rewardId + 100).transform;

                Init();
            }
            else
            {
                isFirstCreate = (bool)param[0];
                float process = (float)param[1];
                // -1 hides the gauge and values between -1 and 1 show it. Values below -1 leave
                // its visibility unchanged but still set position and fill.
                if (process == -1)
                {
                    imgHold.gameObject.SetActive(false);
                }
                if (process > -1 && process < 1)
                {
                    imgHold.gameObject.SetActive(true);
                }
                if (process >= 1)
                {
                    // Clamping to 1 shows a full fill once the choices open.
                    process = 1;
                    imgHold.gameObject.SetActive(false);
                    btnContainer.SetActive(true);

                    rewardId = (int)param[3] - 100;
                    curItem = (Transform)param[4];
                    Init();
                }
                Vector3 pos = (Vector3)param[2];
                imgHold.transform.localPosition = pos;
                ArrowDi.fillAmount = process;
            }
        }
    }

    void Start()
    {
    }

    void Init()
    {
        // Every selection starts at slot 0. All slots are hidden first so that rows with fewer
        // variants do not leave stale slots showing.
        chooseItem = 0;
        for (int i = 0; i < itemObj.Length; i++)
        {
            itemObj[i].SetActive(false);
        }   
        
        var _itemData = TSingleton<TableDB>.Singleton.ItemsTable[rewardId];
        for (int i = 0; i < _itemData.m_UnlockContent.Length; i++)
        {
            itemObj[i].SetActive(true);

            itemsImage[i].sprite = TSingleton<RTexture>.Singleton.LoadItemsSprite(TSingleton<TableDB>.Singleton.ItemsTable[_itemData.m_UnlockContent[i]].m_PictureName);
            itemsImage[i].SetNativeSize();
            GoldCountText[i].text = TSingleton<TableDB>.Singleton.ItemsTable[_itemData.m_UnlockContent[i]].m_BuyPrice.ToString();
            furnNameText[i].text = TSingleton<TableDB>.Singleton.ItemsTable[_itemData.m_UnlockContent[i]].m_ItemName;
            // Markers and price icons stay hidden until ChooseState marks a slot.
            XianshiImage[i].gameObject.SetActive(false);
            GoldImage[i].gameObject.SetActive(false);
        }

        chooseItemId = TSingleton<TableDB>.Singleton.ItemsTable[rewardId].m_UnlockContent[chooseItem];
    }

    public void OnChange()
    {
        if (isFirstCreate)
        {
            CreateNew();
        }
        else
        {
            // The buy is blocked only when the item is both unaffordable and not yet owned. In
            // that case TiShiFanKui opens with TiShiType 3, and the early return skips the close
            // animation.
            if (!CurrencyManager.instance.enoughSliver(TSingleton<TableDB>.Singleton.ItemsTable[chooseItemId].m_BuyPrice) && !GameRecord.User.HaveBuyID.Contains(chooseItemId))
            {
                TSingleton<GoodsManager>.Singleton.TiShiType = 3;
                TSingleton<UIManager>.Singleton.ShowWindow("TiShiFanKui", new object[0], UILayer.Popup, null, false);
                return;
            }
            // Every sibling variant is removed from LargeMapData so only the chosen one stays
            // recorded for this item.
            for (int i = 0; i < TSingleton<TableDB>.Singleton.ItemsTable[rewardId].m_UnlockContent.Length; i++)
            {
                if (GameRecord.User.LargeMapData.Contains(TSingleton<TableDB>.Singleton.ItemsTable[rewardId].m_UnlockContent[i]))
                {
                    GameRecord.User.LargeMapData.Remove(TSingleton<TableDB>.Singleton.ItemsTable[rewardId].m_UnlockContent[i]);
                }
            }
            chooseItemId = TSingleton<TableDB>.Singleton.ItemsTable[rewardId].m_UnlockContent[chooseItem];
            if (!GameRecord.User.LargeMapData.Contains(chooseItemId))
            {
                GameRecord.User.LargeMapData.Add(chooseItemId);
            }
            // Silver is charged only on the first purchase; switching back to an owned variant is
            // free.
            if (!GameRecord.User.HaveBuyID.Contains(chooseItemId))
            {
                GameRecord.User.HaveBuyID.Add(chooseItemId);
                CurrencyManager.instance.UseSilver(TSingleton<TableDB>.Singleton.ItemsTable[chooseItemId].m_BuyPrice, CurrencyType.HOLDBAR);
            }
            TSingleton<GameRecord>.Singleton.SaveUser(true);
        }

        // Reward 172 plays a clip through PlayInstruments on the current model unless isPlayFilm
        // is set.
        if (rewardId == 172 && !TSingleton<GoodsManager>.Singleton.isPlayFilm)
        {
            modelObj.GetComponent<PlayInstruments>().ShowPlayCG(chooseItemId);
        }
        
        StartCoroutine(MoveEnd());
    }

    public void OnSure()
    {
        if (isFirstCreate)
        {
            CreateNew();
        }
        else {
            // Nothing is bought or saved here. The model is rebuilt from whichever sibling
            // LargeMapData already holds, which undoes an unconfirmed preview.
            for (int i = 0; i < TSingleton<TableDB>.Singleton.ItemsTable[rewardId].m_UnlockContent.Length; i++)
            {
                if (GameRecord.User.LargeMapData.Contains(TSingleton<TableDB>.Singleton.ItemsTable[rewardId].m_UnlockContent[i]))
                {
                    if (curItem != null)
                    {
                        MapObjectManager.instance.RemoveObject(curItem.GetComponent<MapItemObject>(), false);
                        modelObj = MapObjectManager.instance.BuildModel(TSingleton<TableDB>.Singleton.ItemsTable[TSingleton<TableDB>.Singleton.ItemsTable[rewardId].m_UnlockContent[i]].m_ModleName, curItem.parent);
                        modelObj.name = TSingleton<TableDB>.Singleton.ItemsTable[TSingleton<TableDB>.Singleton.ItemsTable[rewardId].m_UnlockContent[i]].m_ModleName;
                        // Model names drop their last character, the same way ChooseState names
                        // them.
                        modelObj.name = modelObj.name.Substring(0, modelObj.name.Length - 1);
                    }
                    else {
                        MapObjectManager.instance.RemoveObject(modelObj.GetComponent<MapItemObject>(), false);
                        modelObj = MapObjectManager.instance.BuildModel(TSingleton<TableDB>.Singleton.ItemsTable[TSingleton<TableDB>.Singleton.ItemsTable[rewardId].m_UnlockContent[i]].m_ModleName, modelObj.transform.parent);
                        modelObj.name = TSingleton<TableDB>.Singleton.ItemsTable[TSingleton<TableDB>.Singleton.ItemsTable[rewardId].m_UnlockContent[i]].m_ModleName;
                        modelObj.name = modelObj.name.Substring(0, modelObj.name.Length - 1);
                    }
                }
            }
        }

        StartCoroutine(MoveEnd());
    }

    IEnumerator MoveEnd()
    {
        // Stops any pending flash. After the 0.4 s animator transition, it shows the hold gauge
        // again and hides the choice buttons.
        TimerHeap.DelTimer(timerId);
        transform.GetComponent<Animator>().SetInteger("state", 1);
        yield return new WaitForSeconds(0.4f);
        imgHold.gameObject.SetActive(true);
        btnContainer.SetActive(false);
    }

    void CreateNew()
    {
        // Records the chosen variant the same way OnChange does, but with no price check, no
        // silver charge and no SaveUser call.
        for (int i = 0; i < TSingleton<TableDB>.Singleton.ItemsTable[rewardId].m_UnlockContent.Length; i++)
        {
            if (GameRecord.User.LargeMapData.Contains(TSingleton<TableDB>.Singleton.ItemsTable[rewardId].m_UnlockContent[i]))
            {
                GameRecord.User.LargeMapData.Remove(TSingleton<TableDB>.Singleton.ItemsTable[rewardId].m_UnlockContent[i]);
            }
        }

        chooseItemId = TSingleton<TableDB>.Singleton.ItemsTable[rewardId].m_UnlockContent[chooseItem];
        if (!GameRecord.User.LargeMapData.Contains(chooseItemId))
        {
            GameRecord.User.LargeMapData.Add(chooseItemId);
        }
        if (modelObj.GetComponentInChildren<Animator>() != null)
        {
            modelObj.GetComponentInChildren<Animator>().enabled = true;
        }

        // Matches are collected first and removed afterwards, because changing a collection inside
        // its own foreach throws for the standard collections. Entries are matched when their
        // first unlock entry equals the chosen item's first.
        List<int> _temp = new List<int>();
        foreach (int k in GameRecord.User.NormalLargeMapData)
        {
            if (TSingleton<TableDB>.Singleton.ItemsTable[chooseItemId].m_UnlockContent[0] == TSingleton<TableDB>.Singleton.NormalItemTable[k].m_UnlockContent[0])
            {
                _temp.Add(k);
            }
        }
        foreach (int k in _temp)
        {
            GameRecord.User.NormalLargeMapData.Remove(k);
        }
        if (!GameRecord.User.HaveBuyID.Contains(chooseItemId))
        {
            GameRecord.User.HaveBuyID.Add(chooseItemId);
        }
        // The callback runs after all record changes, and only in first-creation mode.
        if (_onPlayEnd != null)
        {
            _onPlayEnd();
        }
    }

    public void btnFirst()
    {
        chooseItem = 0;
        ChooseState();
    }

    public void btnSecond()
    {
        chooseItem = 1;
        ChooseState();
    }

    public void btnThird()
    {
        chooseItem = 2;
        ChooseState();
    }

    void ChooseState()
    {
        chooseItemId = TSingleton<TableDB>.Singleton.ItemsTable[rewardId].m_UnlockContent[chooseItem];
        // This loop assumes each marker, label and price array holds at least three entries.
        for (int i = 0; i < 3; i++)
        {
            XianshiImage[i].gameObject.SetActive(false);
            purchasedText[i].gameObject.SetActive(false);
            GoldImage[i].gameObject.SetActive(false);
           
        }
        XianshiImage[chooseItem].gameObject.SetActive(true);
        // In paid mode the slot shows either "Purchased" or its price icon. In first-creation mode
        // it always reads "Free" and the confirm button appears.
        if (!isFirstCreate)
        {
            if (GameRecord.User.HaveBuyID.Contains(chooseItemId))
            {
                purchasedText[chooseItem].gameObject.SetActive(true);
                purchasedText[chooseItem].text = "Purchased";
            }
            else {
                GoldImage[chooseItem].gameObject.SetActive(true);
            }
        }
        else {
            chooseButton.gameObject.SetActive(true);
            purchasedText[chooseItem].gameObject.SetActive(true);
            purchasedText[chooseItem].text = "Free";
        }

        // The preview replaces the current model under the same parent, so the map shows the
        // candidate before it is committed.
        if (curItem != null)
        {
            MapObjectManager.instance.RemoveObject(curItem.GetComponent<MapItemObject>(), false);
            modelObj = MapObjectManager.instance.BuildModel(TSingleton<TableDB>.Singleton.ItemsTable[chooseItemId].m_ModleName, curItem.parent);
        }
        else
        {
            MapObjectManager.instance.RemoveObject(modelObj.GetComponent<MapItemObject>(), false);
            modelObj = MapObjectManager.instance.BuildModel(TSingleton<TableDB>.Singleton.ItemsTable[chooseItemId].m_ModleName, modelObj.transform.parent);
        }
        modelObj.name = TSingleton<TableDB>.Singleton.ItemsTable[chooseItemId].m_ModleName;
        modelObj.name = modelObj.name.Substring(0, modelObj.name.Length - 1);
        TimerHeap.DelTimer(timerId);
        // Every second-long tick pulses each SpriteRenderer of the current model between 0.8 grey
        // and white twice, using four 0.25 s color tweens.
        timerId = TimerHeap.AddTimer(0, 1000, () =>
        {
            SpriteRenderer[] _p = modelObj.GetComponentsInChildren<SpriteRenderer>();
            for (int i = 0; i < _p.Length;i++)
            {
                // Copying into a local gives each closure its own renderer instead of a shared
                // loop variable.
                SpriteRenderer item = _p[i];
                LeanTween.color(item.gameObject, new Color(0.8f, 0.8f, 0.8f), 0.25f).setOnComplete(() =>
                {
                    LeanTween.color(item.gameObject, new Color(1, 1, 1), 0.25f).setOnComplete(()=> {
                        LeanTween.color(item.gameObject, new Color(0.8f, 0.8f, 0.8f), 0.25f).setOnComplete(()=> {
                            LeanTween.color(item.gameObject, new Color(1, 1, 1), 0.25f);
                        });
                    });
                });
            }
        });
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Removing the timer stops its callback from touching models after the window is gone.
        TimerHeap.DelTimer(timerId);
        for (int i = 0; i < itemsImage.Length; i++)
        {
            itemsImage[i] = null;
        }
        for (int i = 0; i < XianshiImage.Length; i++)
        {
            XianshiImage[i] = null;
        }
        imgHold = null;
        ArrowDi = null;
    }


}
