// <summary>
/// 界面描述：剧情界面（每一个字体图片都要设置为动态字体，且大小控制低于30，负责会内存爆掉）
/// </summary>
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using ClientCore;
using Loxodon.Framework.Contexts;

/// <summary>
/// Story window with four tab contents: trends/friends, story missions, activity, and an empty
/// profits case. It also holds a food scroll, a daily reward preview and a rewarded-video button.
/// OnCreated wires listeners and builds the food list once. OnShow rebuilds the missions, progress
/// bar and tabs on every open. OnHide then opens follow-up windows depending on _onEnd, _closeInt,
/// _showClickGold and isWatchAd.
/// </summary>
public class UIDrama : BaseWindow
{
    /// <summary>
    /// Inspector-serialized group of references for one task slot. setInfo fills it from a main
    /// story row, or setExtraStoryInfo from an extra story row. setOnclick or setExtraOnclick then
    /// attaches the matching click handler. The handler attached last decides which row a click
    /// completes.
    /// </summary>
    [Serializable]
    public class TaskItem
    {
        public Image Icon;
        public Text Title;
        public Button DoIt;
        public Text Cost;
        public GameObject Item;

        /// <summary>
        /// Its position is the anchor that CostLinepower is moved back to each time a slot is
        /// filled.
        /// </summary>
        public Image gouImage;
        public Text CostLinepower;
        public GameObject progress;
        /// <summary>
        /// Indexed by the section total minus 2 in SetProgress, so entry 0 serves tasks with two
        /// sections, entry 1 tasks with three, and so on.
        /// </summary>
        public Progress[] progressArray;
        private TableStoryPoint info;
        private TableStoryPoint_Extra ExtraInfo;
        private UIDrama parent;
        [HideInInspector]
        public int taskId;

        /// <summary>
        /// Fills the slot from a main story row and keeps UIDrama as parent, so the click handler
        /// can reach its shared state and task methods.
        /// </summary>
        public void setInfo(TableStoryPoint point, UIDrama instance)
        {
            info = point;
            parent = instance;
            Title.text = info.m_StoryName;
            Cost.text = "×" + info.m_UseLinePower.ToString();
            Item.SetActive(true);
            // The cost text is tweened 1.1 units upward when a task is completed, so it is put
            // back on its anchor before the slot is reused.
            CostLinepower.transform.position = gouImage.transform.position;
            //任务的按钮初始是可点击的（任务完成后设成false，再Init时重设为true）
            DoIt.enabled = true;

            // A picture id of 0 leaves the current icon sprite as it is; any other id is looked up
            // in BubblePic to build the sprite path.
            if (point.m_TaskPicID != 0)
            {
                Icon.sprite = instance.LoadSprite("ui/sprites/plot", "03.UI/Sprites/Plot/" + TSingleton<TableDB>.Singleton.BubblePic[point.m_TaskPicID].m_TextureName + ".png");
                // Only this main-story path resizes the icon to the sprite's native size;
                // setExtraStoryInfo does not.
                Icon.SetNativeSize();
            }
            // m_Section holds two values: sections done at index 0 and total sections at index 1.
            SetProgress(point.m_Section);

            // Animator state 1 marks the button as affordable with the current line power, 0 as
            // not. The click handler sets 0 again to play the press-down.
            if (info.m_UseLinePower <= LinePower.instance.linePower)
            {
                DoIt.GetComponent<Animator>().SetInteger("state", 1);
            }
            else
            {
                DoIt.GetComponent<Animator>().SetInteger("state", 0);
            }
            // Resets the slot animator to state 0 each time the slot is refilled.
            Item.GetComponent<Animator>().SetInteger("state", 0);
            // The user record is saved after every slot fill.
            GameRecord.Singleton.SaveUser();
        }
        /// <summary>
        /// 加载剧情的展示图标
        /// </summary>
        /// <param name="point"></param>
        /// <param name="instance"></param>
        public void setExtraStoryInfo(TableStoryPoint_Extra point, UIDrama instance)
        {
            // Same filling steps as setInfo, but from the extra story table and stored in
            // ExtraInfo; info is left untouched.
            ExtraInfo = point;
            parent = instance;
            Title.text = ExtraInfo.m_StoryName;
            Cost.text = "×" + ExtraInfo.m_UseLinePower.ToString();
            Item.SetActive(true);
            CostLinepower.transform.position = gouImage.transform.position;
            DoIt.enabled = true;

            if (point.m_TaskPicID != 0)
            {
                string path = "03.UI/Sprites/Plot/" + TSingleton<TableDB>.Singleton.BubblePic[point.m_TaskPicID].m_TextureName + ".png";
                Icon.sprite = instance.LoadSprite("ui/sprites/plot", path);
            }
            SetProgress(point.m_Section);

            if (ExtraInfo.m_UseLinePower <= LinePower.instance.linePower)
            {
                DoIt.GetComponent<Animator>().SetInteger("state", 1);
            }
            else
            {
                DoIt.GetComponent<Animator>().SetInteger("state", 0);
            }
            Item.GetComponent<Animator>().SetInteger("state", 0);
            GameRecord.Singleton.SaveUser();
        }
        /// <summary>
        /// Replaces any earlier listener so a slot never carries both the main and the extra
        /// handler at once.
        /// </summary>
        public void setExtraOnclick()
        {
            DoIt.onClick.RemoveAllListeners();
            DoIt.onClick.AddListener(() =>
            {
                // Shared window flag; while it is true, every task click is ignored.
                if (parent.cancleClick) {
                    return;
                }

                if (ExtraInfo != null) {
                    StatManager.instance.FirstEvent(StatEvent.FirstClick_Task);
                    StatManager.instance.Event(StatEvent.Click_Task);
                    if (GameRecord.User.OnDay == 7) {
                        StatManager.instance.FirstEvent(StatEvent.Task_SevenDay);
                    }

                    //判断体力是否充足
                    if (LinePower.instance.linePower < ExtraInfo.m_UseLinePower) {
                        //引导点击任务后需要隐藏金币界面
                        if (MainPanelControl.instance != null) 
                        { MainPanelControl.instance.ShowAnimation(); }
                        parent.Close();
                        parent._showClickGold = true;
                    }
                    else {
                        //任务点击后不会弹出评价界面（无论任务是什么）
                        parent.CloseImage.GetComponent<Button>().enabled = false;
                        //按钮下弹
                        DoIt.GetComponent<Animator>().SetInteger("state", 0);
                        //先将所有任务按钮都设置为不可点击状态。
                        for (int i = 0; i < parent.TaskItems.Length; i++) { parent.TaskItems[i].DoIt.enabled = false; }
                        {
                            GameObject linepower = null;
                            // Spawns one flying effect per point of cost, staggered by 0.1 s. For
                            // a cost of 3, the effects start at 0, 0.1 and 0.2 s. Each one flies
                            // for 0.2*3+0.6 = 1.2 s.
                            for (int i = 0; i < ExtraInfo.m_UseLinePower; i++) {
                                float time = 0.1f * i;
                                // A zero-length tween on the button serves only as a timer, with
                                // its delay set afterwards. The captured loop variable i is not
                                // read inside the callback, only time.
                                LeanTween.moveZ(DoIt.gameObject, 0, 0).setOnComplete(() =>
                                {
                                    linepower = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("E_LinePower_Fly",
                                    PREFAB_TYPE.EFFECT, 1) as GameObject;
                                    //动态加载体力消耗提示
                                    linepower.transform.position = MainPanelControl.instance.LinepowerImage.transform.position;
                                    linepower.transform.localScale = new Vector3(0.16f, 0.16f, 0.16f);
                                    Fly(linepower.gameObject, linepower.transform.position, Cost.transform.position, 0.2f * ExtraInfo.m_UseLinePower + 0.6f);
                                }).delay = time;
                            }
                        }
                        // 0 tells OnHide to skip the main panel animation, because the main
                        // panel's follow-up for this close is already handled elsewhere.
                        parent._closeInt = 0;

                        //任务动作是否播放完全
                        if (ExtraInfo.m_UseLinePower > 0) {
                            GSoundManager.instance.PlayAudio(41);
                            LeanTween.scaleZ(DoIt.gameObject, 0, 0.2f * ExtraInfo.m_UseLinePower).setOnComplete(() =>
                            {
                                parent.DoExtraTaskByID(ExtraInfo.m_ID);
                                taskId = ExtraInfo.m_ID;
                            });
                            LeanTween.moveZ(DoIt.gameObject, 0, 0.2f * ExtraInfo.m_UseLinePower + 0.6f).setOnComplete(() =>
                            {
                                DoIt.gameObject.SetActive(false);
                                CostLinepower.gameObject.SetActive(true);
                                CostLinepower.text = "- " + ExtraInfo.m_UseLinePower.ToString();
                                LeanTween.move(CostLinepower.gameObject, new Vector3(CostLinepower.transform.position.x, CostLinepower.transform.position.y + 1.1f, 0f), 0.6f).setOnComplete(() =>
                                {
                                    CostLinepower.gameObject.SetActive(false);
                                    parent.Close();
                                });
                            });
                        }
                        else {
                            // A zero-cost task is applied and the window closes at once, with no
                            // sound and no animation.
                            parent.DoExtraTaskByID(ExtraInfo.m_ID);
                            taskId = ExtraInfo.m_ID;
                            parent.Close();
                        }
                    }
                }
            });
        }
        /// <summary>
        /// Main-story twin of setExtraOnclick; on completion it calls doTaskById instead of
        /// DoExtraTaskByID.
        /// </summary>
        public void setOnclick()
        {
            DoIt.onClick.RemoveAllListeners();
            DoIt.onClick.AddListener(() =>
            {
                if (parent.cancleClick) {
                    return;
                }

                if (info != null) {
                    StatManager.instance.FirstEvent(StatEvent.FirstClick_Task);
                    StatManager.instance.Event(StatEvent.Click_Task);
                    if (GameRecord.User.OnDay == 7) {
                        StatManager.instance.FirstEvent(StatEvent.Task_SevenDay);
                    }

                    //判断体力是否充足
                    //体力不足的时候显示金币购买界面
                    if (LinePower.instance.linePower < info.m_UseLinePower) {
                        //引导点击任务后需要隐藏金币界面
                        if (MainPanelControl.instance != null) 
                        { MainPanelControl.instance.ShowAnimation(); }
                        parent.Close();
                        parent._showClickGold = true;
                    }
                    else {
                        //任务点击后不会弹出评价界面（无论任务是什么）
                        parent.CloseImage.GetComponent<Button>().enabled = false;
                        //按钮下弹
                        DoIt.GetComponent<Animator>().SetInteger("state", 0);
                        //先将所有任务按钮都设置为不可点击状态。
                        for (int i = 0; i < parent.TaskItems.Length; i++) { parent.TaskItems[i].DoIt.enabled = false; }
                        {
                            GameObject linepower = null;
                            for (int i = 0; i < info.m_UseLinePower; i++) {
                                float time = 0.1f * i;
                                LeanTween.moveZ(DoIt.gameObject, 0, 0).setOnComplete(() =>
                                {
                                    linepower = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("E_LinePower_Fly",
                                    PREFAB_TYPE.EFFECT, 1) as GameObject;
                                    //动态加载体力消耗提示
                                    linepower.transform.position = MainPanelControl.instance.LinepowerImage.transform.position;
                                    linepower.transform.localScale = new Vector3(0.16f, 0.16f, 0.16f);
                                    Fly(linepower.gameObject, linepower.transform.position, Cost.transform.position, 0.2f * info.m_UseLinePower + 0.6f);
                                }).delay = time;
                            }
                        }
                        parent._closeInt = 0;

                        //任务动作是否播放完全
                        if (info.m_UseLinePower > 0) {
                            GSoundManager.instance.PlayAudio(41);
                            LeanTween.scaleZ(DoIt.gameObject, 0, 0.2f * info.m_UseLinePower).setOnComplete(() =>
                            {
                                parent.doTaskById(info.m_ID);
                                taskId = info.m_ID;
                            });
                            LeanTween.moveZ(DoIt.gameObject, 0, 0.2f * info.m_UseLinePower + 0.6f).setOnComplete(() =>
                            {
                                DoIt.gameObject.SetActive(false);
                                CostLinepower.gameObject.SetActive(true);
                                CostLinepower.text = "- " + info.m_UseLinePower.ToString();
                                LeanTween.move(CostLinepower.gameObject, new Vector3(CostLinepower.transform.position.x, CostLinepower.transform.position.y + 1.1f, 0f), 0.6f).setOnComplete(() =>
                                {
                                    CostLinepower.gameObject.SetActive(false);
                                    parent.Close();
                                });
                            });
                        }
                        else {
                            parent.doTaskById(info.m_ID);
                            taskId = info.m_ID;
                            parent.Close();
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Moves a pooled effect along one Bézier segment of four points. The first and last points
        /// are the endpoints, and the middle two are offsets around the target by
        /// Constants.gapoffest. The effect goes back to the pool when the tween ends.
        /// </summary>
        void Fly(GameObject obj, Vector3 from, Vector3 to, float time)
        {
            Vector3 v = new Vector3(to.x - Constants.gapoffest, to.y + 3 * Constants.gapoffest, 0);
            Vector3 v2 = new Vector3(to.x + Constants.gapoffest, from.y + Constants.gapoffest, 0);
            Vector3[] pp = new Vector3[] {
            from,
            v,
            v2,
            to
        };

            LTBezierPath path = new LTBezierPath(pp);
            LeanTween.move(obj, path.pts, time).setOnComplete(() =>
            {
                TSingleton<PrefabPoolManager>.Singleton.DespawnObject(obj, PREFAB_TYPE.EFFECT);
            });
        }

        /// <summary>
        /// Shows the section widget only when the array is non-empty and the task has more than one
        /// section. The chosen entry is index total-2, so total must not exceed
        /// progressArray.Length+1. Example: m_Section {2,3} selects entry 1, shows "2/3", and turns
        /// on wancheng[0] and wancheng[1] while turning off the rest.
        /// </summary>
        private void SetProgress(int[] m_Section)
        {
            if (progressArray != null &&
                progressArray.Length > 0 && m_Section[1] > 1)
            {
                progress.SetActive(true);
                for (int i = 0; i < progressArray.Length; i++)
                {
                    // Only the chosen layout's text parent stays visible; the parent object acts
                    // as the root of that layout.
                    if (i == m_Section[1] - 2)
                        progressArray[i].jinduText.transform.parent.gameObject.SetActive(true);
                    else
                        progressArray[i].jinduText.transform.parent.gameObject.SetActive(false);
                }

                progressArray[m_Section[1] - 2].jinduText.text = m_Section[0] + "/" + m_Section[1];

                for (int i = 0; i < progressArray[m_Section[1] - 2].wancheng.Length; i++)
                {
                    if (i >= m_Section[0])
                    {
                        progressArray[m_Section[1] - 2].wancheng[i].SetActive(false);
                    }
                    else
                    {
                        progressArray[m_Section[1] - 2].wancheng[i].SetActive(true);
                    }
                }
            }
            else
            {
                progress.SetActive(false);
            }
        }
    }

    /// <summary>
    /// One progress layout: wancheng holds the per-section done markers, and jinduText shows the
    /// "done/total" count.
    /// </summary>
    [Serializable]
    public struct Progress
    {
        public GameObject[] Kuangs;
        public GameObject[] wancheng;
        public Text jinduText;
    }

    public Text dayText;
    public Image progressImage;
    public Text progressText;
    public Image rewardImage;
    public Image ChapterImage;

    public Button[] TabButton;
    public GameObject bottomObj;
    public GameObject topObj;
    public GameObject[] TabContent;
    /// <summary>
    /// Task slots, filled in order by initMissions; initExtraMissions takes the first slot left
    /// inactive.
    /// </summary>
    public TaskItem[] TaskItems;

    private GameObject ActivityItem;
    public GameObject[] ActivityPrefab;
    public Transform ActivityScroContent;

    public GameObject ActivityRedPot;

    public Sprite[] trendsButtonSprite;
    public Button[] trendsButton;
    public RectTransform[] TrendsContent;

    public GameObject giftFly;
    public GameObject OverWaitObj;
    public Image CloseImage;
    /// <summary>
    /// Checked by the task and tab click handlers before they act.
    /// </summary>
    private bool cancleClick = false;

    /// <summary>
    /// While true, Update calls addProgress every frame to raise the fill toward targetProgress.
    /// </summary>
    private bool beginAdd = false;
    private float targetProgress = 0f;

    /// <summary>
    /// Activity items currently shown; intiParams recreates it on every open.
    /// </summary>
    private List<DramaActivityItem> activityList;
    private const string chapterSpritePath = "Prefabs/Panel/Drama/ChapterSprite/";
    /// <summary>
    /// Resources folder prefix that getSpriteByName prepends to a sprite prefab name.
    /// </summary>
    private const string taskSpritePath = "Prefabs/Panel/Drama/TaskSprite/";

#region ShowDaily
    public Button rewardButton;
    public GameObject showDailyReward;
    public Image showDailyImage;
    public RewardItems[] showDailyItems;
#endregion
    public GameObject WatchVideo;
    public Button watchButton;
    Image watchButtonImage;
    Text watchButtonText;
    public Sprite[] _videoSprite;
    /// <summary>
    /// 第一次登陆FB奖励
    /// </summary>
    public Image fbGoldImage;
#region Food
    public GameObject dramaObj;
    /// <summary>
    /// Food ids offered in the scroll, in display order. CreateFood skips ids missing from
    /// FoodsTable, but still sizes the content from this full count.
    /// </summary>
    List<int> showfoodsid = new List<int>() { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 15, 35, 36, 37, 38, 39 };
    List<Fooditem> _ItemList;
    public GameObject foodItems;
    public GameObject content;
    RectTransform foodcontent;
    GridLayoutGroup contentGridGroup;
    public ScrollRect foodScroll;
#endregion
    public FriendList friendList;
    /// <summary>
    /// Optional callback passed as the second OnShow parameter and invoked in OnHide.
    /// </summary>
    Action _onEnd;

#region Common

    /// <summary>
    /// Runs once. It caches the watch button's image and text, adds the tab listeners, and builds
    /// the food items along with the content width.
    /// </summary>
    protected override void OnCreated()
    {
        base.OnCreated();
        watchButtonImage = watchButton.GetComponent<Image>();
        watchButtonText = watchButton.GetComponentInChildren<Text>();
        initButtonEvent();

        foodcontent = content.GetComponent<RectTransform>();
        contentGridGroup = content.GetComponent<GridLayoutGroup>();
        CreateFood();
    }
    protected override void OnInited()
    {
        base.OnInited();
        InitShowDaily();
    }
    /// <summary>
    /// Decides OnHide's main panel follow-up when no _onEnd is set. 0 does nothing, 1 plays
    /// ShowAnimation, and 2 also calls ShowWindow. OnShow sets it to 1, task clicks and the
    /// activity entry set 0, Watch sets 1, and CloseWindow sets 2.
    /// </summary>
    int _closeInt;
    protected override void OnShow(params object[] param)
    {
        base.OnShow(param);
        _closeInt = 1;
        _onEnd = null;
        _onEnd = null;
        // A second parameter, when present, must be an Action or the cast throws.
        if (param != null && param.Length > 1) {
            _onEnd = (Action)param[1];
        }

        // Preloads the BackSide ad so UpdateVideoButton can offer it.
        AdManager.instance.LoadAd(AdSite.BackSide);

        if (!GameRecord.User.IsFirstLoginFB) {
            fbGoldImage.gameObject.SetActive(false);
        }

        // InitReward hides dramaObj at the end of its animation, so each open turns it back on.
        dramaObj.gameObject.SetActive(true);
        Button closeButton = CloseImage.GetComponent<Button>();
        // A task click disables the close button; it is enabled again here.
        closeButton.enabled = true;

        //主要的操作入口
        intiParams();
        initCommon();

        // Tab 1 is always selected first, so the mission slots and extra slot are filled even when
        // the activity tab is shown next.
        selectTab(1);
        //如果是从主界面有活动传值进来的，那么就打开活动界面
        if (param != null && param.Length > 1) {
            _closeInt = 0;
            _onEnd = (Action)param[1];
            selectTab(2);
        }

        ShowFood();

        initTrendsButton();

        if (!PlayerData.instance.IsFinishGuide) {
            Table<TableNewbieGuide> GuideTable = TSingleton<TableDB>.Singleton.NewbieGuideTable;
            if (GuideTable.ContainsRow(PlayerData.instance.GuideId)) {
                TableNewbieGuide newbieGuide = TSingleton<TableDB>.Singleton.NewbieGuideTable[PlayerData.instance.GuideId];
                if (newbieGuide != null && GuideManager.instance.curGuideCfg.m_Scene == 2
                    && GuideManager.instance.curGuideCfg.m_GuideType == 1) {
                    StartCoroutine(GuideManager.instance.WaitShowGuide(0.5f));//提示的显示
                }
            }
        }

        // TabButton index matches the tab index, so this hides the activity tab button while 36 or
        // fewer story points are finished.
        if (GameRecord.User.finishPoint.Count <= 36) {
            TabButton[2].gameObject.SetActive(false);
        }

        MainPanelControl.instance.DramaRed.gameObject.SetActive(false);
        MainPanelControl.instance.whetherShowDramaRed = false;

        // The video button stays hidden until UpdateVideoButton runs, which happens within a
        // second of frames in Update.
        WatchVideo.SetActive(false);
        isWatchAd = false;

        _isDayReward = false;
    }

    /// <summary>
    /// Instantiates one item for each listed id found in FoodsTable; show is true while the food is
    /// not yet in UnlockFoods.
    /// </summary>
    void CreateFood() {
        _ItemList = new List<Fooditem>();
        for (int i = 0; i < showfoodsid.Count; i++) {
            if (TSingleton<TableDB>.Singleton.FoodsTable.ContainsRow(showfoodsid[i])) {
                TableFoods foods = TSingleton<TableDB>.Singleton.FoodsTable[showfoodsid[i]];
                bool show = true;
                for (int j = 0; j < GameRecord.User.UnlockFoods.Count; j++) {
                    if (GameRecord.User.UnlockFoods[j] == foods.m_ID) {
                        show = false;
                        break;
                    }
                }
                GameObject _item = Instantiate(foodItems);
                _item.transform.SetParent(content.transform, false);
                _item.GetComponent<Fooditem>().InitFooditem(foods, show);
                _ItemList.Add(_item.GetComponent<Fooditem>());
            }
        }
        int UnitCount = 0;//一个单位内的Item数量
        // Two items share a unit, and an odd count gets an extra unit. With 17 ids, the integer
        // division gives 8, plus 1 gives 9 units. The width is then spacing.x*10 + 251*9.
        if (showfoodsid.Count % 2 == 0) {
            UnitCount = (int)Mathf.Ceil(showfoodsid.Count / 2);
        } else {
            UnitCount = (int)Mathf.Ceil(showfoodsid.Count / 2) + 1;//items个数为单数+1，保证能够移动到最末单元
        }
        //251 = 250 + 1(250:itemWidth，可调)
        foodcontent.sizeDelta = new Vector2(contentGridGroup.spacing.x * (UnitCount + 1) + 251 * UnitCount, foodcontent.sizeDelta.y);
    }
    /// <summary>
    /// Runs on every open. It only switches items whose food has been unlocked since then to the
    /// unlocked state, and never switches any back.
    /// </summary>
    void ShowFood() {
        for (int i = 0; i < _ItemList.Count; i++) {
            if (GameRecord.User.UnlockFoods.Contains(_ItemList[i].foodid)) {
                _ItemList[i].InitFooditem(TSingleton<TableDB>.Singleton.FoodsTable[_ItemList[i].foodid], false);
            }
        }
    }
    /// <summary>
    /// 刷新首次解锁的食材
    /// </summary>
    /// <param name="id"></param>
    public void ChangeScrollPosWithID(int id) {
        // Turns the gap between the item's centre and the viewport's centre, both measured in the
        // scroll view's space, into a change of normalized position. Example: content 2000 wide
        // and viewport 800 leave 1200 to scroll. An item 300 right of centre gives dir.x = -300
        // and normal.x = -0.25, so x rises by 0.25 before clamping.
        RectTransform viewRect = foodScroll.gameObject.GetComponent<RectTransform>();
        RectTransform contentRect = content.GetComponent<RectTransform>();
        RectTransform itemRect = GetFooditemObjByFoodID(id).GetComponent<RectTransform>();
        Vector3 itemWorldPoint = GetWorldPointInWidget(viewRect, GetWidgetWorldPoint(itemRect));
        Vector3 viewWorldPoint = GetWorldPointInWidget(viewRect, GetWidgetWorldPoint(foodScroll.viewport));
        Vector3 dir = viewWorldPoint - itemWorldPoint;
        dir.z = 0;
        Vector2 normal = new Vector2(dir.x / (contentRect.rect.width - foodScroll.viewport.rect.width), dir.y / (contentRect.rect.height - foodScroll.viewport.rect.height));
        normal = foodScroll.normalizedPosition - normal;
        normal.x = Mathf.Clamp01(normal.x);
        normal.y = Mathf.Clamp01(normal.y);

        // The scroll glides to the clamped position over 1 second through DOTween.
        DOTween.To(() => foodScroll.normalizedPosition, x => foodScroll.normalizedPosition = x, normal, 1f);
    }
    /// <summary>
    /// 计算物体的世界坐标
    /// </summary>
    Vector3 GetWidgetWorldPoint(RectTransform target) {
        // Shifts from the pivot to the rect's centre. For a pivot x of 0 and a width of 250, this
        // adds 125 to x before converting to world space.
        var pivotOffset = new Vector3((0.5f - target.pivot.x) * target.rect.size.x,
            (0.5f - target.pivot.y) * target.rect.size.y, 0f);
        var localPosition = target.localPosition + pivotOffset;
        return target.parent.TransformPoint(localPosition);
    }
    /// <summary>
    /// 计算物体在父级RenctTransform中的坐标
    /// </summary>
    Vector3 GetWorldPointInWidget(RectTransform target, Vector3 worldPoint) {
        return target.InverseTransformPoint(worldPoint);
    }

    /// <summary>
    /// Falls back to the content object itself when no item has the id, so ChangeScrollPosWithID
    /// still gets a RectTransform.
    /// </summary>
    GameObject GetFooditemObjByFoodID(int foodid) {
        GameObject obj = content;
        for (int i = 0; i < _ItemList.Count; i++) {
            if (_ItemList[i].foodid == foodid) {
                obj = _ItemList[i].gameObject;
                break;
            }
        }
        return obj;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Clears the sprite references held in the array when the window is destroyed.
        Array.Clear(trendsButtonSprite, 0, trendsButtonSprite.Length);
    }

    //在每帧变化的时候需要检查进度条的进度
    void Update()
    {
        // The whole per-frame update is skipped while the window is hidden.
        if (!visible) {
            return;
        }

        if (beginAdd)
        {
            addProgress();
        }
        // While the daily panel is accepting input, any mouse press closes it.
        if (_isShowDaily) {
            if (Input.GetMouseButtonDown(0)) {
                CloseDaily();//点击屏幕关闭DailyPanel
            }
        }
        // Throttles UpdateVideoButton to about once per second of frame time.
        _updateVideoTimer += Time.deltaTime;
        if (_updateVideoTimer >= 1) {
            UpdateVideoButton();
            _updateVideoTimer = 0;
        }
    }

    /// <summary>
    /// On reward success, isWatchAd and _closeInt 1 are set before Close, so OnHide plays the main
    /// panel animation and opens GetProfits.
    /// </summary>
    public void Watch() {
        AdShowCallback adCallBack = new AdShowCallback();
        adCallBack.onRewardSuccess = (str) =>
        {
            isWatchAd = true;
            _closeInt = 1;
            Close();
        };
        AdManager.instance.ShowAd(AdSite.BackSide, adCallBack);
    }
    float _updateVideoTimer;
    void UpdateVideoButton() {
        // The button is shown only when a Task video is available, the user level is above the
        // BackSide adLevel, and the daily count allows it. During cooldown it shows the remaining
        // time with sprite 1 and its click is disabled.
        if (AdManager.instance.HasVideo(RewardVideoSource.Task.ToString())
            && GameRecord.User.level > TSingleton<TableDB>.Singleton.AdTable[(int)AdSite.BackSide].adLevel) {
            if (AdManager.instance.IsEnoughCount(AdSite.BackSide)) {
                    WatchVideo.SetActive(true);
                if (AdManager.instance.IsAdCooldown(AdSite.BackSide)) {
                    //按钮置灰
                    int leftTime = AdManager.instance.GetCooldownLeftTime(AdSite.BackSide);
                    watchButtonText.text = SystemTime.GetTimeMinFormat(leftTime);
                    watchButtonImage.sprite = _videoSprite[1];
                    watchButton.enabled = false;
                } else {
                    watchButtonText.text = "Get";
                    watchButtonImage.sprite = _videoSprite[0];
                    watchButton.enabled = true;
                    WatchVideo.SetActive(true);
                }
            } else {
                    WatchVideo.SetActive(false);
            }
        } else {
                WatchVideo.SetActive(false);
        }
    }

    bool isWatchAd;

    /// <summary>
    /// The close button path; 2 makes OnHide also call the main panel's ShowWindow.
    /// </summary>
    public void CloseWindow() {
        _closeInt = 2;
        Close();
    }
    /// <summary>
    /// Builds the daily reward preview for the chapter of progressPlot. Each reward kind has a
    /// fixed slot from 0 to 6, and only non-zero rewards are shown.
    /// </summary>
    void InitShowDaily() {
       
        // Once the drama is finished, the reward button is disabled and the preview is left as it
        // is.
        if (PlayerData.instance.IsFinishDrama) {
            rewardButton.enabled = false;
            return;
        }


        //显示Daily奖励列表
        if (TSingleton<TableDB>.Singleton.StoryPointTable.ContainsRow(GameRecord.User.progressPlot)) {
            int visableItems = 0;
            float[] listLocalPosX = new float[] { -60, -120, -175, -228, -280, -340, -365 };
            int chapter = TSingleton<TableDB>.Singleton.StoryPointTable[GameRecord.User.progressPlot].m_Chapter;
            if (TSingleton<TableDB>.Singleton.DailyRewardTable.ContainsRow(chapter)) {
                TableDailyReward dailyReward = TSingleton<TableDB>.Singleton.DailyRewardTable[chapter];
                for (int i = 0; i < showDailyItems.Length; i++) {
                    showDailyItems[i].itemsObj.SetActive(false);
                }
                if (dailyReward.m_GoldAward > 0) {
                    showDailyItems[0].itemsObj.SetActive(true);
                    showDailyItems[0].itemsText.text = dailyReward.m_GoldAward.ToString();
                    visableItems++;
                }
                if (dailyReward.m_ChuiZiAward > 0) {
                    showDailyItems[1].itemsObj.SetActive(true);
                    showDailyItems[1].itemsText.text = dailyReward.m_ChuiZiAward.ToString();
                    visableItems++;
                }
                if (dailyReward.m_ZhaDanAward > 0) {
                    showDailyItems[2].itemsObj.SetActive(true);
                    showDailyItems[2].itemsText.text = dailyReward.m_ZhaDanAward.ToString();
                    visableItems++;
                }
                if (dailyReward.m_CaiHongAward > 0) {
                    showDailyItems[3].itemsObj.SetActive(true);
                    showDailyItems[3].itemsText.text = dailyReward.m_CaiHongAward.ToString();
                    visableItems++;
                }
                if (dailyReward.m_ZhaYaoAward > 0) {
                    showDailyItems[4].itemsObj.SetActive(true);
                    showDailyItems[4].itemsText.text = dailyReward.m_ZhaYaoAward.ToString();
                    visableItems++;
                }
                if (dailyReward.m_InfiniteStrength > 0) {
                    showDailyItems[5].itemsObj.SetActive(true);
                    showDailyItems[5].itemsText.text = dailyReward.m_InfiniteStrength + "min";
                    visableItems++;
                }
                if (dailyReward.m_BigHammerAward > 0) {
                    showDailyItems[6].itemsObj.SetActive(true);
                    showDailyItems[6].itemsText.text = dailyReward.m_BigHammerAward.ToString();
                    visableItems++;
                }
                // Width grows by 110 per visible reward plus 100, and x comes from the table by
                // count. For 3 rewards that gives a width of 430 and x of -175.
                showDailyImage.rectTransform.sizeDelta = new Vector2(110 * visableItems + 100, showDailyImage.rectTransform.sizeDelta.y);

                if (visableItems > 0) {
                    showDailyImage.rectTransform.localPosition = new Vector3(listLocalPosX[visableItems - 1],
                        showDailyImage.rectTransform.localPosition.y, showDailyImage.rectTransform.localPosition.z);
                }
            }
        } 
    }
    //显示Daily奖励
    public void ShowDaily() {
        // The coroutine is kept so CloseDaily can stop its pending auto-hide.
        _dailyCoroutine = StartCoroutine(waitForShow());
    }
    private void CloseDaily() {
        showDailyReward.gameObject.SetActive(false);
        rewardButton.enabled = true;
        _isShowDaily = false;
        if (_dailyCoroutine != null) {
            StopCoroutine(_dailyCoroutine);
        }
    }
    bool _isShowDaily;
    Coroutine _dailyCoroutine;
    /// <summary>
    /// Waits 0.1 s before Update may close the panel on a press, so the press that opened it is not
    /// read as a close. The panel then hides itself after another 2.5 s if nobody clicks.
    /// </summary>
    private IEnumerator waitForShow() {
        rewardButton.enabled = false;
        showDailyReward.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        _isShowDaily = true;//这帧后等待Mouse点击
        yield return new WaitForSeconds(2.5f);//动画前半部分显示时间
        showDailyReward.gameObject.SetActive(false);//使动画消失
        rewardButton.enabled = true;
        _isShowDaily = false;
    }
#endregion

#region Activity

    private void intiParams()
    {
        activityList = new List<DramaActivityItem>();
    }

#endregion

    #region FacebookFriends

    /// <summary>
    /// Resets the trends area to tab 0's look and hides all contents while disabling both buttons.
    /// Logged in, it shows content 0 and wires the buttons; otherwise it shows content 2.
    /// </summary>
    private void initTrendsButton()
    {
        trendsButton[0].GetComponent<Image>().sprite = trendsButtonSprite[0];
        trendsButton[1].GetComponent<Image>().sprite = trendsButtonSprite[1];

        trendsButton[0].transform.SetSiblingIndex(1);
        trendsButton[1].transform.SetSiblingIndex(0);

        for (int i = 0; i < TrendsContent.Length; i++)
        {
            TrendsContent[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < trendsButton.Length; i++)
        {
            trendsButton[i].enabled = false;
        }

        if (isFBLoggedIn)
        {
            TrendsContent[2].gameObject.SetActive(false);
            TrendsContent[0].gameObject.SetActive(true);
            for (int i = 0; i < trendsButton.Length; i++)
            {
                // The copy gives each listener its own index, since a lambda capturing i would
                // read the loop variable's final value.
                int temp = i;
                trendsButton[i].enabled = true;
                trendsButton[i].onClick.RemoveAllListeners();
                trendsButton[i].onClick.AddListener(() =>
                {
                    SelectTrends(temp);
                });
            }
        }
        else
        {
            TrendsContent[2].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// fb标签
    /// </summary>
    public void LoginFB()
    {
        Debug.Log("登陆fb");
        // Swaps the application container's ILoginService registration for a FacebookLogin flagged
        // as started from the game.
        var context = Context.GetApplicationContext();
        context.GetContainer().Unregister<ILoginService>();
        FacebookLogin fLogin = new FacebookLogin();
        fLogin.loginFromGame = true;
        context.GetContainer().Register<ILoginService>(fLogin);
        fLogin.Login();
        // The callback is assigned after Login() has been called; when it runs, it rebuilds the
        // trends buttons and requests the friend list.
        fLogin.onLoggedInFromGame = OnFBLoggedInFromGame;
    }

    void OnFBLoggedInFromGame()
    {
        initTrendsButton();
        friendList.RequestFriends();
    }

    /// <summary>
    /// Hides all contents, shows the chosen one, and swaps sprites and sibling order. The selected
    /// button gets sibling index 1, so it is drawn above the other.
    /// </summary>
    private void SelectTrends(int _tab)
    {
        for (int i = 0; i < TrendsContent.Length; i++)
        {
            TrendsContent[i].gameObject.SetActive(false);
        }

        if (_tab == 0)
        {
            trendsButton[0].GetComponent<Image>().sprite = trendsButtonSprite[0];
            trendsButton[1].GetComponent<Image>().sprite = trendsButtonSprite[1];
            trendsButton[0].transform.SetSiblingIndex(1);
            trendsButton[1].transform.SetSiblingIndex(0);
        }
        if (_tab == 1)
        {
            trendsButton[0].GetComponent<Image>().sprite = trendsButtonSprite[1];
            trendsButton[1].GetComponent<Image>().sprite = trendsButtonSprite[0];
            trendsButton[0].transform.SetSiblingIndex(0);
            trendsButton[1].transform.SetSiblingIndex(1);
        }

        TrendsContent[_tab].gameObject.SetActive(true);
    }
    #endregion

    /// <summary>
    /// Called only from OnCreated; listeners are added without removing old ones, so running it
    /// again would stack duplicates.
    /// </summary>
    private void initButtonEvent()
    {
        for (int i = 0; i < TabButton.Length; i++)
        {
            int temp = i;
            TabButton[i].onClick.AddListener(() =>
            {
                if (!cancleClick)
                    selectTab(temp);
            });
        }

        //此处应该随着剧情的推进刷新
        TaskItems[0].setOnclick();
    }

#region User Progress Tab
    /// <summary>
    /// An empty currentPoint gets id 1 added. Because plotIDs is the same list, the saved record is
    /// changed too.
    /// </summary>
    private void initCommon()
    {
        List<int> plotIDs = GameRecord.User.currentPoint;
        if (plotIDs.Count == 0)
        {
            plotIDs.Add(1);
        }

        int chapter = TSingleton<TableDB>.Singleton.StoryPointTable[plotIDs[0]].m_Chapter;

        // The day label shows the chapter number of the first current point, e.g. "Day3".
        dayText.text = string.Format("Day{0}", chapter);

        setChapterPic("Chapter1");

        setProgress();
    }

    /// <summary>
    /// Sets IsFinishDrama only when the first current main row and the first extra row both have 0
    /// as their first unlock id.
    /// </summary>
    private void initMissions()
    {

        if (TSingleton<TableDB>.Singleton.StoryPointTable[GameRecord.User.currentPoint[0]].m_UnlockId[0] == 0 &&
            GameRecord.User.currentPointExtra.Count > 0 && TSingleton<TableDB>.Singleton.StoryPointExtraTable[GameRecord.User.currentPointExtra[0]].m_UnlockId[0] == 0)
        {
            PlayerData.instance.IsFinishDrama = true;
            OverWaitObj.SetActive(true);
        }
        else
        {
            PlayerData.instance.IsFinishDrama = false;
            OverWaitObj.SetActive(false);
        }

        if (PlayerData.instance.IsFinishDrama)
        {
            for (int i = 0; i < TaskItems.Length; i++)
            {
                TaskItems[i].Item.SetActive(false);
            }
        }

        // Drops already finished ids from the current list before the slots are filled.
        foreach (int id in GameRecord.User.finishPoint)
        {
            if (GameRecord.User.currentPoint.Contains(id))
            {
                GameRecord.User.currentPoint.Remove(id);
            }
        }

        // Every slot is hidden first. Slot i is shown again only through setInfo, when
        // currentPoint[i] exists in the table and still unlocks something.
        for (int i = 0; i < TaskItems.Length; i++)
        {
            TaskItems[i].Item.SetActive(false);
            TaskItems[i].gouImage.gameObject.SetActive(false);
            TaskItems[i].DoIt.gameObject.SetActive(true);
            if (i < GameRecord.User.currentPoint.Count &&
                TSingleton<TableDB>.Singleton.StoryPointTable.ContainsRow(GameRecord.User.currentPoint[i])
                && TSingleton<TableDB>.Singleton.StoryPointTable[GameRecord.User.currentPoint[i]].m_UnlockId[0] != 0)
            {
                TaskItems[i].setInfo(TSingleton<TableDB>.Singleton.StoryPointTable[GameRecord.User.currentPoint[i]], this);
                TaskItems[i].setOnclick();
            }
        }
    }

    /// <summary>
    /// Runs after initMissions and places at most one extra task, in the first slot left inactive.
    /// It returns early while progressPlot is below 179, and seeds the extra list with id 1.
    /// </summary>
    private void initExtraMissions()
    {
        if (GameRecord.User.progressPlot < 179)
            return;
        if (GameRecord.User.currentPointExtra.Count == 0)
        {
            GameRecord.User.currentPointExtra.Add(1);
        }

        // A first extra row whose first unlock id is 0 ends the extra chain, so no extra slot is
        // shown.
        if (TSingleton<TableDB>.Singleton.StoryPointExtraTable[GameRecord.User.currentPointExtra[0]].m_UnlockId[0] == 0)
        {
            return;
        }

        for (int i = 0; i < TaskItems.Length; i++)
        {
            if (!TaskItems[i].Item.activeSelf)
            {
                TaskItems[i].Item.SetActive(true);
                //初始激活事件触发按钮
                TaskItems[i].DoIt.gameObject.SetActive(true);
                if (TSingleton<TableDB>.Singleton.StoryPointExtraTable.ContainsRow(GameRecord.User.currentPointExtra[0]))
                {
                    TaskItems[i].setExtraStoryInfo(TSingleton<TableDB>.Singleton.StoryPointExtraTable[GameRecord.User.currentPointExtra[0]], this);
                    TaskItems[i].setExtraOnclick();
                }
                break;
            }
        }
    }

    /// <summary>
    /// Deactivates listed items before clearing the list; the GameObjects themselves are kept for
    /// reuse.
    /// </summary>
    private void clearActivityList()
    {
        if (activityList != null && activityList.Count > 0)
        {
            for (int i = 0; i < activityList.Count; i++)
            {
                DramaActivityItem temp = activityList[i];
                temp.gameObject.SetActive(false);
            }

            activityList.Clear();
        }
    }

    /// <summary>
    /// Clears the activity red dot flag and marker, then rebuilds the list; only the gourmet
    /// activity is created, and only when it is open.
    /// </summary>
    private void initActivity()
    {
        PlayerData.instance.ActivityRed = false;
        ActivityRedPot.SetActive(false);

        clearActivityList();

        if (PlayerData.instance.IsFoodActiveOpen)
        {
            createActivity(ACTIVITY_TYPE.GOURMET, 0);
        }
    }

    /// <summary>
    /// Reuses the scene object at ActivityPrefab[activityId] instead of instantiating a new one.
    /// </summary>
    private void createActivity(ACTIVITY_TYPE type, int activityId)
    {

        ActivityPrefab[activityId].SetActive(true);
        DramaActivityItem item = ActivityPrefab[activityId].GetComponent<DramaActivityItem>();
        item.setInfo(type);
        activityList.Add(item);
    }

    /// <summary>
    /// Sums m_SingleProgress of finished points in the chapter of currentPoint[0] and treats the
    /// result as a percentage. Example: stored 40 and sum 60 show 40%, save 60, and after 0.5 s
    /// fill toward 0.6.
    /// </summary>
    private void setProgress()
    {
        int tempProgress = GameRecord.User.currentProgress;

        if (GameRecord.User.currentPoint.Count > 0)
        {
            int id = GameRecord.User.currentPoint[0];

            int chapterId = TSingleton<TableDB>.Singleton.StoryPointTable[id].m_Chapter;

            int allProgress = 0;

            for (int j = 0; j < GameRecord.User.finishPoint.Count; j++)
            {
                if (TSingleton<TableDB>.Singleton.StoryPointTable[GameRecord.User.finishPoint[j]].m_Chapter
                    == chapterId)
                {
                    allProgress += TSingleton<TableDB>.Singleton.StoryPointTable[GameRecord.User.finishPoint[j]].m_SingleProgress;
                }
            }

            // A stored value above the chapter's sum means the chapter changed, so the bar
            // restarts from 0.
            if (tempProgress > allProgress)
            {
                tempProgress = 0;
                GameRecord.User.currentProgress = 0;
            }

            progressImage.fillAmount = tempProgress / 100f;
            progressText.text = tempProgress + "%";
            if (tempProgress < allProgress)
            {
                targetProgress = allProgress / 100f;
                GameRecord.User.currentProgress = allProgress;
                StartCoroutine(startProgressTween());
            }
        }
    }

    /// <summary>
    /// 完成剧情任务，扣除体力并解锁后续任务
    /// </summary>
    private void doTaskById(int id)
    {
        if (TSingleton<TableDB>.Singleton.StoryPointTable.ContainsRow(id))
        {
            TableStoryPoint point = TSingleton<TableDB>.Singleton.StoryPointTable[id];
            // Line power is spent here, when the click tween completes, not at the moment of the
            // click.
            LinePower.instance.UseLinePower(point.m_UseLinePower);
            GameRecord.User.progressPlot = point.m_ID;
            GameRecord.User.currentPoint.Remove(point.m_ID);
            if (!GameRecord.User.finishPoint.Contains(point.m_ID))
            {
                GameRecord.User.finishPoint.Add(point.m_ID);
            }

            bool canUnlock = true;
            int[] unlockIds = point.m_UnlockId;
            // For each unlocked id, a row whose own first unlock id is 0 ends the chain. Its id
            // goes to IntFinishDrama, and the drama counts as finished if the extra chain has
            // ended too. The id joins currentPoint only when all its premise ids are finished.
            for (int i = 0; i < unlockIds.Length; i++)
            {
                if (TSingleton<TableDB>.Singleton.StoryPointTable[unlockIds[i]].m_UnlockId[0] == 0)
                {
                    if (GameRecord.User.currentPointExtra.Count > 0 &&
                        TSingleton<TableDB>.Singleton.StoryPointExtraTable[GameRecord.User.currentPointExtra[0]].m_UnlockId[0] == 0)
                    {
                        PlayerData.instance.IsFinishDrama = true;
                    }
                    PlayerData.instance.IntFinishDrama = unlockIds[i];
                }

                int[] premiseIds = TSingleton<TableDB>.Singleton.StoryPointTable[unlockIds[i]].m_PremisId;
                for (int j = 0; j < premiseIds.Length; j++)
                {
                    if (!GameRecord.User.finishPoint.Contains(premiseIds[j]))
                    {
                        canUnlock = false;
                    }
                }

                if (canUnlock && !GameRecord.User.currentPoint.Contains(unlockIds[i]))
                {
                    GameRecord.User.currentPoint.Add(unlockIds[i]);
                }
                // Reset so one id's missing premise does not block the next id.
                canUnlock = true;
            }

            // Loads the story character animation and dialog of the task just completed.
            MapObjectManager.instance.LoadStoryPersonWithStoryID(TSingleton<TableDB>.Singleton.StoryPointTable[GameRecord.User.progressPlot].m_AniName,
                TSingleton<TableDB>.Singleton.StoryPointTable[GameRecord.User.progressPlot].m_DialogId);
        }
    }

    /// <summary>
    /// 完成额外剧情任务，扣除体力并解锁后续额外任务
    /// </summary>
    private void DoExtraTaskByID(int id)
    {
        if (TSingleton<TableDB>.Singleton.StoryPointExtraTable.ContainsRow(id))
        {
            TableStoryPoint_Extra point = TSingleton<TableDB>.Singleton.StoryPointExtraTable[id];
            LinePower.instance.UseLinePower(point.m_UseLinePower);
            // Mirror of doTaskById over the extra tables and lists. The end check reads
            // currentPoint[0], so the main list must not be empty here.
            GameRecord.User.ExtraprogressPlot = point.m_ID;
            GameRecord.User.currentPointExtra.Remove(point.m_ID);
            if (!GameRecord.User.finishExtraPoint.Contains(point.m_ID))
            {
                GameRecord.User.finishExtraPoint.Add(point.m_ID);
            }

            bool canUnlock = true;
            int[] unlockIds = point.m_UnlockId;
            for (int i = 0; i < unlockIds.Length; i++)
            {
                if (TSingleton<TableDB>.Singleton.StoryPointExtraTable[unlockIds[i]].m_UnlockId[0] == 0 &&
                    TSingleton<TableDB>.Singleton.StoryPointTable[GameRecord.User.currentPoint[0]].m_UnlockId[0] == 0)
                {
                    PlayerData.instance.IsFinishDrama = true;
                }

                int[] premiseIds = TSingleton<TableDB>.Singleton.StoryPointExtraTable[unlockIds[i]].m_PremisId;
                for (int j = 0; j < premiseIds.Length; j++)
                {
                    if (!GameRecord.User.finishExtraPoint.Contains(premiseIds[j]))
                    {
                        canUnlock = false;
                    }
                }

                if (canUnlock && !GameRecord.User.currentPointExtra.Contains(unlockIds[i]))
                {
                    GameRecord.User.currentPointExtra.Add(unlockIds[i]);
                }
                canUnlock = true;
            }

            MapObjectManager.instance.LoadStoryPersonWithStoryID(TSingleton<TableDB>.Singleton.StoryPointExtraTable[GameRecord.User.ExtraprogressPlot].m_AniName,
                TSingleton<TableDB>.Singleton.StoryPointExtraTable[GameRecord.User.ExtraprogressPlot].m_DialogId);
        }
    }

    /// <summary>
    /// Hides the slots and waits 0.85 s. Then the gift flies from rewardImage to the origin and
    /// scales to 3 over 1 s. dramaObj hides 0.1 s into that, and at about 1.85 s the window closes
    /// and the reward popup opens.
    /// </summary>
    public void InitReward(int dayId)
    {
        _dayId = dayId;//加载的奖励数据ID

        for (int i = 0; i < TaskItems.Length; i++)
        {
            TaskItems[i].Item.SetActive(false);
        }

        //不变透明度，坐标移动到Z轴0
        LeanTween.moveZ(giftFly, 0, 0.85f).setOnComplete(()=> {
            //卡住0.1秒，开始炸开动画
            LeanTween.moveZ(giftFly, 0, 0.1f).setOnComplete(() =>
            {
                //炸开动画结束，主UI界面消失
                dramaObj.gameObject.SetActive(false);
            });

            giftFly.gameObject.SetActive(true);
            giftFly.transform.position = rewardImage.transform.position;
            RewardFly(giftFly, rewardImage.transform.position, Vector3.zero);

            LeanTween.scale(giftFly, new Vector3(3, 3, 3), 1f).setOnComplete(() =>
            {
                giftFly.gameObject.SetActive(false);
                //引导 领取任务奖励
                _isDayReward = true;
                Close();
                //实现奖励时界面消失（主要）
                showReward();
            });
        });
    }
    int _dayId;
    bool _isDayReward;
    bool _showClickGold;
    /// <summary>
    /// 实现奖励时界面消失（主界面显示过程）
    /// </summary>
    private void showReward()
    {
        if (_dayId == 0) {
            Debug.Log("Open  _dayId: " + _dayId);
        }
        // The reward row is looked up by the day id stored by InitReward.
        TableDailyReward rewards = TSingleton<TableDB>.Singleton.DailyRewardTable[_dayId];
        UIGetReward gold = (UIGetReward)TSingleton<UIManager>.Singleton.ShowWindow("GetReward",
            new object[] { CurrencyType.DRAMA }, UILayer.Popup, null, true);
        // All seven daily amounts are copied before InitReward, because the popup builds its
        // display from them.
        if (gold != null) {
            gold.goldCount = rewards.m_GoldAward;
            gold.hammerCount = rewards.m_ChuiZiAward;
            gold.zhadanCount = rewards.m_ZhaDanAward;
            gold.zhayaoCount = rewards.m_ZhaYaoAward;
            gold.rainbowCount = rewards.m_CaiHongAward;
            gold.strengthTime = rewards.m_InfiniteStrength;
            gold.bighammerCount = rewards.m_BigHammerAward;
            gold.InitReward();
        }
    }
    void RewardFly(GameObject obj, Vector3 from, Vector3 to)
    {
        // Both middle points sit gapoffest below the start, giving a dip before the 0.8 s eased
        // move to the target.
        Vector3 v = new Vector3(to.x, from.y - Constants.gapoffest, 0);
        Vector3 v2 = new Vector3(from.x, from.y - Constants.gapoffest, 0);
        Vector3[] pp = new Vector3[] {
            from,
            v,
            v2,
            to
      };

        LTBezierPath path = new LTBezierPath(pp);
        float time = 0.8f;
        LeanTween.move(obj, path.pts, time).setEase(LeanTweenType.easeInQuad);
    }

    private IEnumerator startProgressTween()
    {
        // Delays the fill animation by 0.5 s after the window opens.
        yield return new WaitForSeconds(0.5f);
        beginAdd = true;
    }

    Sprite getSpriteByName(string name)
    {
        string url = string.Format("{0}{1}", taskSpritePath, name);
        // Loads a prefab from taskSpritePath and returns the sprite of its Image component.
        GameObject temp = Resources.Load(url, typeof(GameObject)) as GameObject;
        return temp.GetComponent<Image>().sprite;
    }

    void setChapterPic(string name)
    {
        // The chapter picture comes from the m_photo of the row after progressPlot, so row
        // progressPlot+1 must exist.
        ChapterImage.sprite = TSingleton<RTexture>.Singleton.LoadCharacterSprite("03.UI/Prefabs/Map/CharacterExpress/",
            TSingleton<TableDB>.Singleton.StoryPointTable[GameRecord.User.progressPlot + 1].m_photo + ".prefab");
    }

    void addProgress()
    {
        // Adds 0.005 per frame, so going from 0.4 to 0.6 takes 40 frames. The text already shows
        // the saved target value.
        if (progressImage.fillAmount < targetProgress)
        {
            progressImage.fillAmount += 0.005f;
            progressText.text = GameRecord.User.currentProgress + "%";
        }
        else
        {
            beginAdd = false;
        }
    }
#endregion

    void hideContents()
    {
        for (int i = 0; i < TabContent.Length; i++)
        {
            TabContent[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Moves every tab button under bottomObj, then the chosen one under topObj. RequestFriends is
    /// called once per tab button inside the loop.
    /// </summary>
    void selectTab(int _tab)
    {
        for (int i = 0; i < TabButton.Length; i++)
        {
            friendList.RequestFriends();
            TabButton[i].transform.SetParent(bottomObj.transform);
        }
        TabButton[_tab].transform.SetParent(topObj.transform);
        changeContent(_tab);
    }

    void changeContent(int _tab)
    {
        hideContents();
        // Case 3 only hides all contents; tab 1 refills the missions and the extra slot on every
        // selection.
        switch (_tab)
        {
            case 0://Trend
                TabContent[0].SetActive(true);
                break;
            case 1://missions
                TabContent[1].SetActive(true);
                initMissions();
                initExtraMissions();
                break;
            case 2://Activity
                TabContent[2].SetActive(true);
                initActivity();
                break;
            case 3://profits
                break;
        }
    }

    void checkActivity()
    {
        ActivityRedPot.SetActive(PlayerData.instance.ActivityRed);
    }

    protected override void OnHide()
    {
        base.OnHide();
        // A caller's _onEnd runs first and replaces the main panel animation and ShowWindow
        // follow-up.
        if (_onEnd != null) {
            _onEnd();
        }

        if (_closeInt >= 1 && _onEnd == null && MainPanelControl.instance != null) {
            MainPanelControl.instance.ShowAnimation();
            if (_closeInt == 2) {
                MainPanelControl.instance.ShowWindow();
            }
        }

        //在切换剧情任务场景的时候关闭判定
        if (_showClickGold) {
            TSingleton<UIManager>.Singleton.ShowWindow("ClickGold", new UnityEngine.Object[0], UILayer.Popup, null, false);
            _showClickGold = false;
        }

        // After a rewarded video, opens GetProfits with the gold amount of the PLOT_SHOW activity
        // row.
        if (isWatchAd) {
            TSingleton<UIManager>.Singleton.ShowWindow("GetProfits",
                new object[] { TSingleton<TableDB>.Singleton.ActivityTable[(int)ActivityTableID.PLOT_SHOW].m_GoldAward,
                false, RewardType.None, 0, CurrencyType.PROFITS }, UILayer.Popup, null, true);
            isWatchAd = false;
        }
    }
}
