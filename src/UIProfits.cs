/*
 * Profits window showing the total and per-restaurant profit counts, a lock state and the profit
 * countdown. OnShow fills the texts from ProfitManager and picks the claim button or the waiting
 * image from IsProfitsTime. It then unlocks the first profitsId restaurant entries. Restaurant
 * buttons jump the scene camera to a restaurant once the plot allows. Closing records whether the
 * player claimed or just closed, and OnHide acts on it. A claim opens the GetProfits popup and
 * restarts the profit timer. Both claim and close return to the main panel.
 */
using System.Collections.Generic;
using ClientCore;
using UnityEngine;
using UnityEngine.UI;
using CinemaDirector;
using Selderix.Audio;
public class UIProfits : BaseWindow
{
    public GameObject LockImage;
    public Text GoldText;//显示获得金币数目
    public Text HotDogText;//显示获得金币数目
    public Text SimpleRestaurantText;//显示获得金币数目
    public Text FrenchRestaurantText;//显示获得金币数目
    public Text TimeText;//时间倒计时
    public Button claimButton; //领取按钮

#region simple profits graphic
    public Image ClooingImage;
    public Image[] restaurantLock;
    public Image texiaoImage;
    int HotDogID;
    int SimpleRestaurantID;
    int FrenchRestaurantID;

    Camera mainCamera;
    public Image[] LockFrame;
    public GameObject[] showGoldText;
#endregion

    /// <summary>
    /// Read by FrenchGoldClick, which ignores gold clicks while this is true.
    /// </summary>
    public bool isOnshow;
    private bool isHideLock;
    /// <summary>
    /// How the window was closed: 1 after a claim, 2 for a plain close; OnHide branches on it.
    /// </summary>
    private int _chooseCount;
    private const float checekTime = 1f;
    private List<SimpleResAiAction> SimpleResAiAction = new List<SimpleResAiAction>();
    /// <summary>
    /// Starts equal to checekTime, so the first Update with the timer running refreshes the text at
    /// once.
    /// </summary>
    private float _updeteTime = 1f;

    protected override void OnCreated()
    {
        base.OnCreated();
        mainCamera = GameObject.FindGameObjectWithTag("SceneCamera").GetComponent<Camera>();
    }

    protected override void OnShow(params object[] param)
    {
        base.OnShow(param);
        isHideLock = false;
        LockImage.SetActive(true);
        if (param.Length > 0)
        {
            // param[0], when present, must be a bool; true hides the lock image.
            isHideLock = (bool)param[0];
            if(isHideLock)
            {
                LockImage.SetActive(false);
            }
        }
        
#region simple profits graphic
        // Map object ids for the camera jumps; each pairs with RestaurantProfitTable row 1, 2 or 3
        // in the click handlers.
        HotDogID = 73;
        SimpleRestaurantID = 115;
        FrenchRestaurantID = 189;
        isOnshow = true;
        GoldText.text = ProfitManager.instance.profitsCount.ToString();
        HotDogText.text = ProfitManager.instance.HotDogsProfitsCount.ToString();
        SimpleRestaurantText.text = ProfitManager.instance.SimpleRestuarantProfitsCount.ToString();
        FrenchRestaurantText.text = ProfitManager.instance.FrenchProfitsCount.ToString();
        // Defaults to a plain close, so only ReceiveProfits makes hiding pay out.
        _chooseCount = 2;
        if (GameRecord.User.IsProfitsTime)
        {
            claimButton.gameObject.SetActive(false);
            ClooingImage.gameObject.SetActive(true);
        }
        else
        {
            ClooingImage.gameObject.SetActive(false);
            claimButton.gameObject.SetActive(true);
                // With no timer running the lock image is hidden whatever param[0] said.
                LockImage.SetActive(false);
        }
#endregion

        if (MainPanelControl.instance != null)
        {
            MainPanelControl.instance.profitsRed.gameObject.SetActive(false);
# region simple profits graphic
            TimeText.text = MainPanelControl.instance.profitsTime.text;
#endregion
        }

        if (!PlayerData.instance.IsFinishGuide && TSingleton<TableDB>.Singleton.NewbieGuideTable.ContainsRow(PlayerData.instance.GuideId))
        {
            TableNewbieGuide _tableNewbieGuide = TSingleton<TableDB>.Singleton.NewbieGuideTable[PlayerData.instance.GuideId];
            if (_tableNewbieGuide != null)
            {
                // Guide step for scene 2, type 1 is shown half a second after the window opens.
                if (GuideManager.instance.curGuideCfg.m_Scene == 2 && GuideManager.instance.curGuideCfg.m_GuideType == 1)
                {
                    StartCoroutine(GuideManager.instance.WaitShowGuide(0.5f));
                }
            }
        }

#region simple profits graphic
        ShowRestaurant();
#endregion
    }
#region simple profits graphic

    public void HotDogClick()
    {
        SetCameraPos(1, HotDogID);
    }
    public void SimpleRestuarantClick()
    {
        SetCameraPos(2, SimpleRestaurantID);
    }
    public void FrenchRestuarantClick()
    {
        SetCameraPos(3, FrenchRestaurantID);
    }
    void SetCameraPos(int RestaurantProfitTableID, int ResID)
    {
        // The camera moves only once the plot reaches that row's node, and it takes the object's
        // full position, height included.
        if ( GameRecord.User.progressPlot >= TSingleton<TableDB>.Singleton.RestaurantProfitTable[RestaurantProfitTableID].m_PlotNode)
        {
            Transform cameraMoveToTransform = MapObjectManager.instance.GetMapObject(ResID).transform;
            mainCamera.transform.position = cameraMoveToTransform.transform.position;
        }
    }

    void Update()
    {
        if (!visible) return;
        // Turns 1.5 degrees per frame, so the speed follows the frame rate.
        texiaoImage.transform.Rotate(Vector3.back * 1.5f);
        if (GameRecord.User.IsProfitsTime)
        {
            _updeteTime += Time.deltaTime;
            // Refreshes the countdown at most once per second while the timer runs.
            if (_updeteTime >= checekTime)
            {
                TimeText.text = MainPanelControl.instance.profitsTime.text;
                _updeteTime = 0f;
            }
        }
    }

    void ShowRestaurant()
    {      
        for (int i = 0; i < restaurantLock.Length; i++)
        {
            restaurantLock[i].gameObject.SetActive(true);
        }

        for(int i = 0; i < showGoldText.Length;i ++)
        {
            showGoldText[i].gameObject.SetActive(false);
        }

        // Unlocks the first profitsId entries; for example profitsId 2 unlocks entries 0 and 1.
        // LockFrame, showGoldText and restaurantLock need at least profitsId elements each.
        for (int i = 0; i < ProfitManager.instance.profitsId; i++)
        {
            LockFrame[i].gameObject.SetActive(false);
            showGoldText[i].gameObject.SetActive(true);
            restaurantLock[i].gameObject.SetActive(false);
        }
    }
#endregion

#region simple profits graphic
    public void ReceiveProfits()
    {
        _chooseCount = 1;
        Close();
    }
#endregion

    //关闭
    protected override void OnHide()
    {
        base.OnHide();
        isOnshow = false;

# region simple profits graphic

            if (_chooseCount == 1)
            {
                // Pays out the total profitsCount, where FrenchGoldClick pays only the French
                // share.
                TSingleton<UIManager>.Singleton.ShowWindow("GetProfits", new object[] { ProfitManager.instance.profitsCount, false, RewardType.None, 0, CurrencyType.PROFITS }, UILayer.Popup, null, true);
                // Setting the tally straight to profitsId makes the check below pass, so one claim
                // here restarts the profit timer that FrenchGoldClick reaches only after profitsId
                // clicks.
                ProfitManager.instance.GoldClickProfitCount = ProfitManager.instance.profitsId;
                if (ProfitManager.instance.GoldClickProfitCount == ProfitManager.instance.profitsId)
                {
                    ProfitManager.instance.AddProfitsTime();
                    ProfitManager.instance.GoldClickProfitCount = 0;
                    if (MainPanelControl.instance != null)
                    {
                        MainPanelControl.instance.CheckPlot();
                    }
                }
            }
            // Claim and close both reopen MainPanel; a plain close also calls
            // MainPanelControl.ShowWindow.
            if (_chooseCount > 0)
            {
                TSingleton<UIManager>.Singleton.ShowWindow("MainPanel", null, UILayer.Popup, null, false);
            }

            if (_chooseCount == 2)
            {
                if (MainPanelControl.instance != null)
                {
                    MainPanelControl.instance.ShowWindow();
                }
            }
#endregion
    }
    #region simple profits graphic
    public void CloseWindow()
    {
        _chooseCount = 2;
        Close();
    }
#endregion
}
