/// <summary>
/// Defines the analytics vocabulary: bonus sources, event identifiers, parameter keys attached to
/// events, and payment store sources. StatBonusSource and StatPaySource use explicit numbers (1 to
/// 5, and 25 and 26), so their values do not depend on declaration order. StatEvent mixes implicit
/// and explicit numbering and reserves a numeric range for leftover-move events, while
/// StatEventParam is numbered implicitly from 0.
/// </summary>
public enum StatBonusSource
{
    /// <summary>系统发放的补偿</summary>
    System = 1,
    /// <summary>关卡通关奖励</summary>
    PassLevel = 2,
    /// <summary>轮盘奖励</summary>
    RotaryReward = 3,
    /// <summary>每日登陆奖励</summary>
    DailyLogin = 4,
    /// <summary>活动奖励</summary>
    Activity = 5
}

/// <summary>
/// Entries up to Add_Gold are numbered implicitly, so First_Open is 0, Level_Clear is 7 and
/// Add_Gold is 45. The explicit values that follow stay fixed even if earlier entries move.
/// </summary>
public enum StatEvent
{
    First_Open,
    GameLaunch,
    FirstClick_Start,
    Login_Status,
    LoadLevel,
    Level_Start,
    Level_Quit,
    Level_Clear,
    Level_Clear1,
    Level_Clear30,
    Level_Clear55,
    Level_Clear80,
    Level_UseItem,
    InLevel,
    FirstStart_Loading,
    Start_Loading,
    FirstEnd_Loading,
    End_Loading,
    Purchase_Completed,
    FirstPurchase_Completed,
    SecondPurchase,
    FirstClick_Task,
    Click_Task,
    Task_SevenDay,
    SignIn_SevenDay,
    SignIn_Day,
    FirstBuy_Heart,
    Buy_Heart,
    Left_Moves,
    Left_Targets,
    LeftCoin,
    Normal_Operate,
    Show_Video,
    Reward_Video,
    LoadVideo_Result,
    FB_Share,
    FB_Login,
    Custom_Push,
    Click_NewVersion,
    No_NewVersion,
    ShowGift_Count,
    BuyGift_Count,
    ClickGift_Count,
    BuyGift_Test,
    Use_Gold,
    /// <summary>
    /// Values 46 to 49 are free, so up to four new implicit entries fit here. A fifth would reach
    /// 50 and share LeftMoves_Level's value, which C# allows without error.
    /// </summary>
    Add_Gold,
    /// <summary>
    /// LeftMoves_Level (50) and LeftMoves_End (151) bound a range in which only the two ends are
    /// named. Any value between them can only be produced by casting an integer to StatEvent.
    /// </summary>
    LeftMoves_Level = 50,
    /// <summary>
    /// 50 + 101 gives 151, so SendLife at 152 follows directly after the range.
    /// </summary>
    LeftMoves_End = LeftMoves_Level + 101,
    /// <summary>
    /// SendLife 152 through Register_FB 156 are literal values; each entry after them is its
    /// predecessor plus one.
    /// </summary>
    SendLife = 152,
    RequestLife = 153,
    SendTakeLife = 154,
    Quit_Game = 155,
    Register_FB = 156,
    /// <summary>
    /// The +1 chain makes Register_D 157, Register 158, Register_All 159 and Bootstarp 160.
    /// Inserting a new link mid-chain renumbers every entry after it.
    /// </summary>
    Register_D = Register_FB + 1,
    Register = Register_D + 1,
    Register_All = Register + 1,
    Bootstarp = Register_All + 1,
    LoadMapFromCG = Bootstarp + 1,
    EndLoadFromCG = LoadMapFromCG + 1,
    RquestVideo = EndLoadFromCG + 1,
    VideoLoaded = RquestVideo + 1,
    VideoLoadFailed = VideoLoaded + 1,
    ClickRate = VideoLoadFailed + 1,
    CompleteGuide = ClickRate + 1,
    RequestInterstitial = CompleteGuide + 1,
    InterstitialLoaded = RequestInterstitial + 1,
    InterstitialLoadFailed = InterstitialLoaded + 1,
    CallInterstitial = InterstitialLoadFailed + 1,
    ValidCallInterstitial = CallInterstitial + 1,
    InvalidCallInterstitial = ValidCallInterstitial + 1,
    ShowInterstitial = InvalidCallInterstitial + 1,
    OpenShop = ShowInterstitial + 1,
    Buy = OpenShop + 1,
    OpenActivity = Buy + 1,
    GetActivityReward = OpenActivity + 1,
    ClickVideo = GetActivityReward + 1,
    OpenHolidayPackage = ClickVideo + 1,
    BuyHolidayPackage = OpenHolidayPackage + 1,
    BuyHolidayPackageFailed = BuyHolidayPackage + 1,
    OpenSpecialPackage = BuyHolidayPackageFailed + 1,
    BuySpecialPackage = OpenSpecialPackage + 1,
    BuySpecialPackageFailed = BuySpecialPackage + 1,
    OpenGoldPackage = BuySpecialPackageFailed + 1,
    BuyGoldPackage = OpenGoldPackage + 1,
    BuyGoldPackageFailed = BuyGoldPackage + 1,
    OpenNewUserPackage = BuyGoldPackageFailed + 1,
    BuyNewUserPackage = OpenNewUserPackage + 1,
    BuyNewUserPackageFailed = BuyNewUserPackage + 1,
    Naming = BuyNewUserPackageFailed + 1,
    OpenPiggyGift = Naming + 1,
    BuyPiggyGift = OpenPiggyGift + 1,
    ShowAddStepSaleOff = BuyPiggyGift + 1,
    BuyAddStepSaleOff = ShowAddStepSaleOff + 1,
    ShowBuyRemoveAds = BuyAddStepSaleOff + 1,
    ClickBuyRemoveAds = ShowBuyRemoveAds + 1,
    ShowRemoveAds = ClickBuyRemoveAds + 1,
    /// <summary>
    /// The chain ends here at 200, so an entry appended as RemoveAdsClick + 1 would take 201.
    /// </summary>
    RemoveAdsClick = ShowRemoveAds + 1,
}
/// <summary>
/// Parameter keys numbered implicitly from Default at 0 to Click_Count at 17. The blank line does
/// not affect numbering, so Video_Type is 10.
/// </summary>
public enum StatEventParam
{
    Default,
    Level,
    Purchase_Count,
    Purchase_Money,
    Buy_Count,
    Day_Count,
    Operate_Type,
    Item_Id,
    Result_Type,
    Share_Success,

    Video_Type,
    Gold_Source,
    FirstOpen_Time,
    TransactionId,
    BootstrapTime,
    Guide_ID,
    Package_Count,
    Click_Count
}
/// <summary>
/// Only two store values, fixed at 25 and 26 rather than starting at 0; AppleStore gets 26
/// explicitly, not by counting on from GooglePlay.
/// </summary>
public enum StatPaySource
{
    /// <summary>购买的地点</summary>
    GooglePlay = 25,
    AppleStore = 26,
}
