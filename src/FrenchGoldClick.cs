/*
 * Shows a clickable gold pickup for the French restaurant's profits. Each frame it plays animator
 * state 4 while no profit timer runs, no film plays and the plot has reached the node in
 * RestaurantProfitTable row 3, and it destroys itself once the timer runs or a film plays. A click
 * is ignored while the Profits window is open; otherwise it removes the pickup, flags a claim and
 * hides the window. Hiding then opens the GetProfits popup and adds one to ProfitManager's click
 * tally, restarting the profit timer when the tally reaches profitsId.
 */
using ClientCore;
using UnityEngine;
using UnityEngine.UI;
public class FrenchGoldClick : BaseWindow
{
    public GameObject GoldBtn;
    /// <summary>
    /// Only a click sets this, so hiding the window by any other route grants nothing.
    /// </summary>
    bool isGetProfits = false;
    private Animator GoldAni;
    private void Awake()
    {
        GoldAni = transform.GetComponent<Animator>();
    }
    // Update is called once per frame
    void Update()
    {
#region 添加简易咖啡餐厅
        if (!GameRecord.User.IsProfitsTime && GameRecord.User.progressPlot >= TSingleton<TableDB>.Singleton.RestaurantProfitTable[3].m_PlotNode  && !TSingleton<GoodsManager>.Singleton.isPlayFilm)
        {
            GoldAni.SetInteger("state", 4);
        }
        else if (GameRecord.User.IsProfitsTime || TSingleton<GoodsManager>.Singleton.isPlayFilm)
        {
                Destroy(gameObject);
        }
#endregion
    }
    private void OnMouseDown()
    {
        UIProfits profits = (UIProfits)TSingleton<UIManager>.Singleton.GetWindow("Profits");
        if (profits != null && profits.isOnshow)
        {
            return;
        }
            Destroy(gameObject);
            isGetProfits = true;
            Close();
            OnHide();
        
    }
    protected override void OnHide()
    {
        base.OnHide();

# region 添加简易咖啡餐厅的收益

            if (isGetProfits)
            {
                TSingleton<UIManager>.Singleton.ShowWindow("GetProfits", new object[] { ProfitManager.instance.FrenchProfitsCount, false, RewardType.None, 0, CurrencyType.PROFITS }, UILayer.Popup, null, true);
                ProfitManager.instance.GoldClickProfitCount ++;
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
#endregion
    }
}
