/*
 * Keeps restaurant profit state in PlayerPrefs and runs the timer between profit claims. Each
 * property reads its key, defaulting to 0 when absent, and writes straight back, so values persist
 * outside GameRecord. AddProfitsTime starts a countdown whose length grows with the number of
 * claims. TimeSpeed subtracts frame time from it and, at or below 0.1 seconds, marks the reward as
 * ready in the Profits window and the main panel. InitState resets the cycle, and ShowProfitReward
 * rolls a random bonus against the RestaurantProfit table and opens the GetProfits popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ProfitManager {

    /// <summary>
    /// Created lazily by the instance getter. The constructor is public, so other instances can
    /// exist, but they all read and write the same PlayerPrefs keys.
    /// </summary>
    static ProfitManager _instance;                                         // 单例

	public ProfitManager() {}

    public static ProfitManager instance
    {
        get
        {
            if(_instance == null) {
                _instance = new ProfitManager();
            }

            return _instance;
        }
    }
    /// <summary>
    /// A missing key reads as 0. The setter writes through PlayerPrefs.SetInt without calling
    /// PlayerPrefs.Save here.
    /// </summary>
    public int profitsCount {
        get{
            return PlayerPrefs.HasKey("profitsCount") ? PlayerPrefs.GetInt("profitsCount") : 0;
        }
        set{
            PlayerPrefs.SetInt("profitsCount", value);
        }
    }
    public int HotDogsProfitsCount {
        get
        {
            return PlayerPrefs.HasKey("HotDogProfitsCount") ? PlayerPrefs.GetInt("HotDogProfitsCount") : 0;
        }
        set{
            PlayerPrefs.SetInt("HotDogProfitsCount", value);
        }
    }

    public int SimpleRestuarantProfitsCount
    {
        get
        {
            return PlayerPrefs.HasKey("SimpleRestuarantProfitsCount") ? PlayerPrefs.GetInt("SimpleRestuarantProfitsCount") : 0;
        }
        set
        {
            PlayerPrefs.SetInt("SimpleRestuarantProfitsCount", value);
        }
    }

    public int FrenchProfitsCount
    {
        get
        {
            return PlayerPrefs.HasKey("FrenchProfitsCount") ? PlayerPrefs.GetInt("FrenchProfitsCount") : 0;
        }
        set
        {
            PlayerPrefs.SetInt("FrenchProfitsCount", value);
        }
    }
    /// <summary>
    /// The stored key differs from the property name. Changing the string would make previously
    /// saved values read as 0.
    /// </summary>
    public int GoldClickProfitCount {
        get{
            return PlayerPrefs.HasKey("GolcClickCount") ? PlayerPrefs.GetInt("GolcClickCount") : 0;
        }
        set{
            PlayerPrefs.SetInt("GolcClickCount", value);
        }
    }
    public int profitsId {
        get{
            return PlayerPrefs.HasKey("profitsId") ? PlayerPrefs.GetInt("profitsId") : 0;
        } 
        set{
            PlayerPrefs.SetInt("profitsId", value);
        }
    }

    /// <summary>
    /// Remaining countdown in seconds. It is persisted as a float, so the remaining time carries
    /// over between sessions.
    /// </summary>
    public float ProfitsTime {
        get{
            return PlayerPrefs.HasKey("ProfitsTime") ? PlayerPrefs.GetFloat("ProfitsTime") : 0;
        }
        set{
            PlayerPrefs.SetFloat("ProfitsTime", value);
        }
    }
    public int ProfitsAni {
        get{
            return PlayerPrefs.HasKey("ProfitsAni") ? PlayerPrefs.GetInt("ProfitsAni") : 0;
        }
        set{
            PlayerPrefs.SetInt("ProfitsAni", value);
        }
    }
    public int SimpleProfitsAni {
        get{
            return PlayerPrefs.HasKey("SimpleProfitsAni") ? PlayerPrefs.GetInt("SimpleProfitsAni") : 0;
        }
        set{
            PlayerPrefs.SetInt("SimpleProfitsAni", value);
        }
    }
    public int FrenchProfitsAni {
        get{
            return PlayerPrefs.HasKey("FrenchProfitsAni") ? PlayerPrefs.GetInt("FrenchProfitsAni") : 0;
        }
        set{
            PlayerPrefs.SetInt("FrenchProfitsAni", value);
        }
    }

    public int isFirstTimeProfit {
        get{
            return PlayerPrefs.HasKey("isFirstTimeProfit") ? PlayerPrefs.GetInt("isFirstTimeProfit") : 0;
        }
        set {
            PlayerPrefs.SetInt("isFirstTimeProfit", value);
        }
    }
	/// <summary>
	/// Picks one of four reward types uniformly. Separately, an accident roll at or below
	/// m_AccidentProbability sets isProByRand, and a second roll then picks items (1) at or below
	/// m_ItemsProbability, or gold (2) otherwise. Example: with 0.2 and 0.5, rolls of 0.1 then 0.7
	/// give isSpecial 2, while a first roll of 0.3 leaves isSpecial 0.
	/// </summary>
	public void ShowProfitReward(int _id,int gold) {
        RewardType[] arr = { RewardType.ZhaDanType,RewardType.RainbowType,RewardType.ZhaYaoType, RewardType.HammerType };
        // Integer Random.Range excludes its upper bound, so rd is always 0 to 3, a valid index
        // into arr.
        int rd = UnityEngine.Random.Range(0, arr.Length);      // 随机 - 随机获得一种奖励
        int isSpecial = 0;      
        bool isProByRand = false;
        // _id must name a row in RestaurantProfitTable.
        ClientCore.TableRestaurantProfit tableRestaurantProfit = ClientCore.TSingleton<ClientCore.TableDB>.Singleton.RestaurantProfitTable[_id];                     // 随机几率表
        float accProbability = UnityEngine.Random.value; // 在[0-1]随机产生一个浮点数
        if(accProbability<=tableRestaurantProfit.m_AccidentProbability)
        {// 发生奇遇事件  
            isProByRand = true;
            float itemsprobability = UnityEngine.Random.value;
            if(itemsprobability<=tableRestaurantProfit.m_ItemsProbability){
                isSpecial = 1;      // 获得道具
            } else {
                isSpecial = 2;      // 获得金币
            }
        }
        // The popup receives gold, the accident flag, the reward type, isSpecial and the currency
        // in this order. The user record is saved right after.
        ClientCore.TSingleton<ClientCore.UIManager>.Singleton.ShowWindow("GetProfits", new object[]{gold,isProByRand,arr[rd],isSpecial,CurrencyType.PROFITS}, ClientCore.UILayer.Popup, null, true);
        ClientCore.TSingleton<ClientCore.GameRecord>.Singleton.SaveUser(true);
    }

    /// <summary>
    /// Does nothing unless IsProfitsTime is set. Example: with 0.15 seconds left and a deltaTime of
    /// 0.1, the remaining time drops to 0.05. That passes the 0.1 threshold and updates whichever
    /// of the Profits window and the main panel exist.
    /// </summary>
    public void TimeSpeed() {
        if(ClientCore.GameRecord.User.IsProfitsTime) {
                        ProfitsTime -= UnityEngine.Time.deltaTime;
            if(ProfitsTime <= 0.1f) {
                UIProfits _win = (ClientCore.TSingleton<ClientCore.UIManager>.Singleton.GetWindow("Profits")) as UIProfits;
                if (_win != null) // 当前窗口存在, 进行刷新
                {               
                    _win.TimeText.text = "null";
                    _win.claimButton.gameObject.SetActive(true);
                    _win.ClooingImage.gameObject.SetActive(false);
                    _win.LockImage.SetActive(false);
                }
                if(MainPanelControl.instance != null) {
                    MainPanelControl.instance.profitsTime.text = "null";
                    MainPanelControl.instance.profitsTime.gameObject.SetActive(false);
                    MainPanelControl.instance.profitsRed.gameObject.SetActive(true);
                    MainPanelControl.instance.whetherShowProfitsRed = true;
                }
                // Zeroing the time and clearing the flag make this branch run once per countdown.
                ProfitsTime = 0;
                ClientCore.GameRecord.User.IsProfitsTime = false;
            }
		}
    }

    /// <summary>
    /// Sets IsProfitsTime with zero time left, so the next TimeSpeed call finishes the countdown at
    /// once. It also resets the claim counter that AddProfitsTime uses.
    /// </summary>
    public void InitState() {
        ProfitsTime = 0;
        ClientCore.GameRecord.User.IsProfitsTime = true;
        ClientCore.GameRecord.User.IntProfitsCount = 0;
        ClientCore.TSingleton<ClientCore.GameRecord>.Singleton.SaveUser(true);
    }
    /// <summary>
    /// Counts a claim and sets the next wait: 5, 10, 15 and 30 minutes for claims 1 to 4, then 60
    /// minutes from the fifth onward. Example: the third call after InitState gives 15 * 60 = 900
    /// seconds.
    /// </summary>
    public void AddProfitsTime () {
        ClientCore.GameRecord.User.IntProfitsCount ++;
        ClientCore.GameRecord.User.IsProfitsTime = true;
        if(ClientCore.GameRecord.User.IntProfitsCount == 1) {
            ProfitsTime = 5 * 60;
        } else if (ClientCore.GameRecord.User.IntProfitsCount == 2) {
            ProfitsTime = 10 * 60;
        } else if(ClientCore.GameRecord.User.IntProfitsCount == 3) {
            ProfitsTime = 15 * 60;
        } else if (ClientCore.GameRecord.User.IntProfitsCount == 4) {
            ProfitsTime = 30 * 60;
        } else if(ClientCore.GameRecord.User.IntProfitsCount >= 5) {
            ProfitsTime = 60 * 60;
        }

        // Hides the ready badge and shows the timer text while the new countdown runs.
        if(MainPanelControl.instance != null) {
            MainPanelControl.instance.profitsRed.gameObject.SetActive(false);
            MainPanelControl.instance.whetherShowProfitsRed = false;
            MainPanelControl.instance.profitsTime.gameObject.SetActive(true);
        }
        ClientCore.TSingleton<ClientCore.GameRecord>.Singleton.SaveUser(true);
    }
}
