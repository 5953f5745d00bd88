/*
 * Drives one character's idle behaviour outside cutscenes by setting the Animator integer
 * "MariaInt", turning the body, and letting the character speak through MariaAiTalk. When
 * MariaInRestaurantNow is 1, StartAI loops random animations and dialogue in place. Otherwise,
 * from plot progress 14 on, OnEnable builds a waypoint path from the AllWayPointIDs entries whose
 * table rows match the current restaurant and unlocked plot. It then hooks every waypoint's event
 * to WaitDoAction, which pauses navMove and runs a weighted random action. StartAI and StopAI are
 * registered with FilmInvolvedAICtrl so films can start and stop this routine, and StopAI also
 * disables the component.
 */
using System.Collections;
using System.Collections.Generic;
using ClientCore;
using SWS;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;

/// <summary>
/// 电影中麻吉的AI控制
/// </summary>
public class MariaAiAction : MonoBehaviour
{
    [HideInInspector]
    public Animator anim;
    NavMeshAgent nav;                           //寻路
    navMove navmove;                            //寻路移动
    MariaAiTalk mariaTalk;                      //麻吉对话
    ItemList itemlist;                          //寻找东西
    public GameObject CleanEffect;              //打扫效果
    private GameObject cleanEffect;             //打扫效果
    /// <summary>
    /// Target yaw in degrees. Update turns toward it only while CanRotate is true, and StartRotate
    /// keeps CanRotate true for 0.3 s.
    /// </summary>
    private float rotateNum = 0;                //转动的角度
    private bool CanRotate = false;             //可以转动
    /// <summary>
    /// Root object of the path that CreatePath generates, kept so StopAI can destroy it.
    /// </summary>
    private GameObject TempObject;              //临时物体
    
    public List<PointID> AllWayPointIDs;        //AI的所有路径点
    private List<PointID> WayPointIDs;          //动画章节中麻吉要在页面中做动作的路径点数组
    /// <summary>
    /// Maps a waypoint's world x/z position to the RandomAction row IDs allowed there.
    /// DoRandomAction finds the current waypoint by the same x/z pair.
    /// </summary>
    private Dictionary<Vector2, int[]> WayPointEventIDs;

    private GameObject book;                    //看书

    /*热狗摊*/
    public int[] HotDogDialogs;                 //热狗摊对话id
    public List<int> HotdogAnimIDs;             //热狗摊动画id

    /***************Inspector控制的变量****************/
    public float DoRandomActionNum = 0.5f;      //AI随机决定做动画的百分比值
    public float RotateSpeed = 10f;              //AI转动的速度   
    public float StartAiMoveWaitTime = 10f;     //延迟开始ai路线的时间
    public float IdleTime = 10f;               //动作完成后空闲的时间
    /*************************************************/

    private void Awake()
    {
        anim = GetComponent<Animator>();
        nav = GetComponent<NavMeshAgent>();
        navmove = GetComponent<navMove>();
        mariaTalk = GetComponent<MariaAiTalk>();
        itemlist = GetComponent<ItemList>();
        WayPointIDs = new List<PointID>();
        WayPointEventIDs = new Dictionary<Vector2, int[]>();
        InitAnims();

        // FilmInvolvedAICtrl.instance is read only after 0.2 s. If it is still null then, no
        // StartAI/StopAI hooks are registered for this character.
        StartCoroutine(Wait(0.2f, () =>
         {

             if (FilmInvolvedAICtrl.instance != null)
             {
                 FilmInvolvedAICtrl.instance.AddEvent(new System.Action(StartAI), new System.Action(StopAI));
             }
         }));

    }

    private void OnEnable()
    {
        // This must run before the loop below: in the nav branch, CreatePath replaces
        // pathContainer, so the event list has to be sized from the new path.
        ResetAiMove();
        navmove.events.Clear();
        for (int i = 0; i < navmove.pathContainer.waypoints.Length; i++)
        {
            navmove.events.Add(new UnityEvent());
        }
        InitWayPointIDsDic();

    }

    /// <summary>
    /// Replaces each waypoint event's listeners with WaitDoAction. It runs 0.5 s after ResetAiMove.
    /// If the event list is shorter than the waypoint array, the index error is caught and only
    /// logged.
    /// </summary>
    private void AddEvents()
    {
        for (int i = 0; i < navmove.pathContainer.waypoints.Length; i++)
        {
            try
            {
                var _event = navmove.events[i];
                _event.RemoveAllListeners();
                _event.AddListener(WaitDoAction);
            }
            catch
            {
                print("事件添加失败");
            }
        }
    }

    private void StartAI()
    {
        try
        {
            SetAIInRes();
        }
        catch (System.Exception e)
        {
            print("MariaAI开始方法错误！");
            Debug.LogException(e, this);
        }
    }

    /// <summary>
    /// Tears down every AI activity: pending coroutines (including the hot-dog loop), the cleaning
    /// effect and held items. It then returns control to splineMove, destroys the generated path
    /// and disables this component, so Update stops turning the body.
    /// </summary>
    private void StopAI()
    {
        StopAllCoroutines();
        if (cleanEffect != null)
        {
            cleanEffect.SetActive(false);
        }
        itemlist.HideAll();
        navmove.StopAllCoroutines();
        anim.SetInteger("MariaInt", 40);
        GetComponent<splineMove>().enabled = true;
        // Pause is called only while the NavMeshAgent is active and enabled, which is checked
        // before the agent is switched off on the next line.
        if (nav.isActiveAndEnabled)
        {
            navmove.Pause(0f);
        }
        nav.enabled = false;
        navmove.enabled = false;
        Destroy(TempObject);
        enabled = false;
    }

    /// <summary>
    /// In the hot-dog case, the animation loop begins 4 s later. Otherwise the agent starts moving
    /// after StartAiMoveWaitTime seconds, but only when the current path has at least one waypoint.
    /// </summary>
    private void SetAIInRes()
    {
        if (PlayerData.instance.MariaInRestaurantNow == 1)    //热狗摊
        {
            StartCoroutine(Wait(4f, () =>
            {
                StartCoroutine(HotdogDoAction());
            }));
        }
        else
        {
            if (navmove.pathContainer.waypoints.Length > 0)
            {
                StartCoroutine(Wait(StartAiMoveWaitTime, () =>                       //延迟-开始路线
                {
                    nav.enabled = true;
                    navmove.StartMove();
                }));

            }
        }
    }

    private void Start()
    {
        StartRotate(225f);
    }

    /// <summary>
    /// Each frame, turns the body toward the agent's next steering corner, unless that corner is
    /// within 0.1 units. Slerp with RotateSpeed * deltaTime eases the turn instead of snapping.
    /// </summary>
    private void extraRotation()
    {
        if (Vector3.Distance(nav.steeringTarget, transform.position) >= 0.1f)
        {
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(nav.steeringTarget - transform.position), RotateSpeed * Time.deltaTime);
        }
    }

    private void Update()
    {
        extraRotation();
        // Runs after extraRotation, so for the 0.3 s window set by StartRotate the fixed yaw wins
        // over facing the path.
        if (CanRotate)
        {
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, rotateNum, 0), RotateSpeed * Time.deltaTime);
        }
    }

    /// <summary>
    /// 随机做动作
    /// </summary>
    public void DoRandomAction()
    {
        // Random.Range(0, 100) returns an integer from 0 to 99. With DoRandomActionNum 0.5 the
        // test passes for 0..50, which is 51 of 100 values. A failed roll, or a waypoint with no
        // table entry, falls back to idle.
        if (Random.Range(0, 100) <= DoRandomActionNum * 100 && WayPointEventIDs != null)
        {
            var id = -1;
            // Builds the lookup key from the x/z of the waypoint navMove is currently at, matching
            // the keys built in InitWayPointIDsDic.
            var p = new Vector2(navmove.pathContainer.waypoints[navmove.currentPoint].position.x, navmove.pathContainer.waypoints[navmove.currentPoint].position.z);
            if (WayPointEventIDs.ContainsKey(p))
            {
                id = RandomOneAction(WayPointEventIDs[p]);
            }
            if (id != -1)
            {
                DoRandomTalk(id);
                var time = SetAction(TSingleton<TableDB>.Singleton.RandomAction[id].m_Action);
                // Holds the character at the waypoint for as long as SetAction reports the action
                // lasts, for example 11 + IdleTime for the phone call.
                navmove.Pause(time);
            }
            else
            {
                SetAction(40);
            }
        }
        else
        {
            SetAction(40);
        }
    }

    /// <summary>
    /// 热狗摊位子上的动作
    /// </summary>
    /// <returns></returns>
    private IEnumerator HotdogDoAction()
    {
        // Never exits on its own. Only StopAllCoroutines in StopAI ends it. Each pass picks a
        // random animation from HotdogAnimIDs and waits its reported duration.
        while (true)
        {
            var r = Random.Range(0, HotdogAnimIDs.Count);
            var t = SetAction(HotdogAnimIDs[r]);
            if (GameRecord.User.progressPlot != 10)            //章节10对话不开启
            {
                mariaTalk.ActionTalkID = HotDogDialogs[Random.Range(0, HotDogDialogs.Length)];
                mariaTalk.CanSay = true;
            }
            yield return new WaitForSeconds(t);
        }
    }

    /// <summary>
    /// Halts movement, resets to idle, and rolls an action after 0.3 s. Every waypoint event
    /// triggers this through AddEvents.
    /// </summary>
    void WaitDoAction()                            //大概暂停0.3秒在做动作
    {
        navmove.Pause(0.3f);
        anim.SetInteger("MariaInt", 40);
        StartCoroutine(Wait(0.3f, () =>
        {
            DoRandomAction();
        }));
    }

    /// <summary>
    /// 传入整个路径点的动作ID， 匹配抽取到其中一个动作
    /// </summary>
    /// <param name="r"></param>
    /// <returns></returns>
    int RandomOneAction(int[] r)
    {
        var t = new List<int>();
        if (t.Count != 0) t.Clear();
        for (int i = 0; i < r.Length; i++)
        {
            t.Add(TSingleton<TableDB>.Singleton.RandomAction[r[i]].m_Chance);
        }
        // Picks from cumulative chances. With two candidates of chance 30 and 50, a roll of 0..30
        // picks the first, 31..80 picks the second, and 81..99 returns -1, which DoRandomAction
        // treats as idle.
        var chance = Random.Range(0, 100);
        var tempchance = 0;
        var rruleNum = -1;
        for (int i = 0; i < t.Count; i++)
        {
            tempchance += t[i];
            if (chance <= tempchance)
            {
                rruleNum = r[i];
                break;
            }
        }
        return rruleNum;
    }

    /// <summary>
    /// 设置动作
    /// </summary>
    /// <param name="ActionID"></param>
    float SetAction(int ActionID)
    {
        // Starts the action and returns how many seconds the caller should wait before moving on.
        // The fixed values cover each action's coroutine timeline.
        switch (ActionID)
        {
            case 35:                    //MariaCleanGround
                CleanGround();
                return 15f;
            case 18:                    //MariaSitdown
                Sitdown();
                return 15f;
            case 29:                    //MariaCleanDesk
                CleanDesk();
                return 15f;
            case 40:                    //Maria_Move_Idle_00
                StartRotate(225f);
                anim.SetInteger("MariaInt", 40);
                return IdleTime;
            case 52:                    //MariaCallPhone
                StartCoroutine(CallPhone());
                // The 11 s matches CallPhone's 0.5 + 10 + 0.5 s sequence; IdleTime is added on
                // top.
                return 11f + IdleTime;
            case 76:                    //MariaReadBook
                ReadBook();
                return 15f;
            default:
                StartRotate(225f);
                anim.SetInteger("MariaInt", ActionID);
                // Any other ID plays that animator state for 1 s and then returns to idle. The
                // caller still waits 3 s plus IdleTime.
                StartCoroutine(Wait(1f, idle));
                return 3f + IdleTime;
        }
    }

    IEnumerator CallPhone()
    {
        // States 52, 53 and 54 are set in sequence, over 11 s in total, before returning to idle.
        anim.SetInteger("MariaInt", 52);
        yield return new WaitForSeconds(0.5f);
        anim.SetInteger("MariaInt", 53);
        yield return new WaitForSeconds(10f);
        anim.SetInteger("MariaInt", 54);
        yield return new WaitForSeconds(0.5f);
        idle();
    }

    /// <summary>
    /// Rebuilds the position-to-actions map from the filtered waypoints. Two waypoints with the
    /// same x/z would make Dictionary.Add throw.
    /// </summary>
    private void InitWayPointIDsDic()
    {
        WayPointEventIDs.Clear();
        for (int i = 0; i < WayPointIDs.Count; i++)
        {
            WayPointEventIDs.Add(new Vector2(WayPointIDs[i].WayPointPos.position.x, WayPointIDs[i].WayPointPos.position.z), TSingleton<TableDB>.Singleton.RandomAction[WayPointIDs[i].id].m_ActionIDs);
        }
    }

    /// <summary>
    /// 随机概率说话
    /// </summary>
    void DoRandomTalk(int index)
    {
        // Rolls 0..99 against the row's m_SpeakChance and skips the roll while a line is already
        // being said. With a single ID it is used directly; an empty ID array would throw.
        if (Random.Range(0, 100) <= TSingleton<TableDB>.Singleton.RandomAction[index].m_SpeakChance && !mariaTalk.isSaying)
        {
            var TalkIDs = TSingleton<TableDB>.Singleton.RandomAction[index].m_SaySomethingID;
            if (TalkIDs.Length > 1)
            {
                mariaTalk.ActionTalkID = TalkIDs[Random.Range(0, TalkIDs.Length)];
            }
            else
            {
                mariaTalk.ActionTalkID = TalkIDs[0];
            }
            mariaTalk.CanSay = true;
        }
    }

    void CleanGround()
    {
        StartCoroutine(Cleaning());
    }

    void ReadBook()
    {
        StartCoroutine(Readbook());
    }

    void Sitdown()
    {
        StartCoroutine(SitDown());
    }

    void CleanDesk()
    {
        StartRotate(330f);
        anim.SetInteger("MariaInt", 29);
        // The desk cleaning animation runs for 13 s, within the 15 s that SetAction reports.
        StartCoroutine(Wait(13f, idle));
    }

    void InitAnims()
    {
        // Creates the cleaning effect once as a hidden child. ResetAiMove recreates it only if it
        // is missing.
        cleanEffect = Instantiate(CleanEffect, gameObject.transform, false);
        cleanEffect.SetActive(false);
    }

    void idle()
    {
        anim.SetInteger("MariaInt", 40);
    }

    IEnumerator Cleaning()
    {
        anim.SetInteger("MariaInt", 35);
        yield return new WaitForSeconds(0.5f);
        anim.SetInteger("MariaInt", 36);
        // Places the effect 1.1 units in front of the character at the moment the cleaning loop
        // starts.
        cleanEffect.transform.position = transform.position + transform.forward * 1.1f;
        cleanEffect.SetActive(true);
        yield return new WaitForSeconds(12f);
        anim.SetInteger("MariaInt", 37);
        cleanEffect.SetActive(false);
        yield return new WaitForSeconds(1f);
        idle();
    }

    IEnumerator Readbook()
    {
        StartRotate(225f);
        anim.SetInteger("MariaInt", 76);
        yield return new WaitForSeconds(0.3f);
        // The book is fetched from ItemList the first time and cached. It is shown after 0.3 s and
        // hidden at the end; the whole sequence takes 12 s against the 15 s reported.
        if (book == null)
        {
            book = itemlist.GetObj("Book");
        }
        book.SetActive(true);
        yield return new WaitForSeconds(0.7f);
        anim.SetInteger("MariaInt", 77);
        yield return new WaitForSeconds(4f);
        // Uses RandomAction row 61 for the speech roll partway through reading.
        DoRandomTalk(61);
        yield return new WaitForSeconds(6f);
        anim.SetInteger("MariaInt", 78);
        yield return new WaitForSeconds(1f);
        book.SetActive(false);
        idle();
    }

    IEnumerator SitDown()
    {
        // Timeline: 1.33 s down, 12 s seated, 1.03 s up, about 14.36 s in total, within the 15 s
        // reported.
        StartRotate(270f);
        anim.SetInteger("MariaInt", 18);
        yield return new WaitForSeconds(1.33f);
        anim.SetInteger("MariaInt", 19);
        yield return new WaitForSeconds(12f);
        anim.SetInteger("MariaInt", 20);
        yield return new WaitForSeconds(1.03f);
        idle();
    }

    /// <summary>
    /// General delay helper: waits the given seconds, then runs the optional callback.
    /// </summary>
    IEnumerator Wait(float waittime, System.Action a = null)
    {
        yield return new WaitForSeconds(waittime);
        if (a != null)
        {
            a();
        }
    }

    /// <summary>
    /// Turns toward a fixed yaw for 0.3 s. At RotateSpeed 10 and 60 fps, each frame closes about
    /// 1/6 of the remaining angle, leaving roughly 4% after 18 frames. A second call within 0.3 s
    /// has its window ended by the first call's timer.
    /// </summary>
    void StartRotate(float f)
    {
        rotateNum = f;
        CanRotate = true;
        StartCoroutine(Wait(0.3f, () =>
        {
            CanRotate = false;
        }));
    }

    private void ResetAiMove()
    {
        // Below plot 14 the character uses spline movement only, with no random route. From 14 on,
        // the route is built here.
        if (GameRecord.User.progressPlot < 14)
        {
            nav.enabled = false;
            navmove.enabled = false;
            GetComponent<splineMove>().enabled = true;
        }
        else
        {
            GetComponent<splineMove>().enabled = false;
            nav.enabled = false;
            navmove.enabled = true;
            InitWayPointIDs();
            CreatePath();
            if (WayPointIDs.Count > 0)
            {
                StartCoroutine(Wait(0.5f, AddEvents));
                // Randomises where navMove starts on the route. The range covers every waypoint of
                // the path just created.
                navmove.startPoint = UnityEngine.Random.Range(0, navmove.pathContainer.waypoints.Length);

            }
            mariaTalk.enabled = true;
            if (cleanEffect == null)
            {
                cleanEffect = Instantiate(CleanEffect, gameObject.transform, false);
            }
        }
    }

    /// <summary>
    /// Keeps only waypoints whose table row matches the current restaurant and whose starting story
    /// point has been reached.
    /// </summary>
    private void InitWayPointIDs()
    {
        WayPointIDs.Clear();
        for (int i = 0; i < AllWayPointIDs.Count; i++)
        {
            if (TSingleton<TableDB>.Singleton.RandomAction[AllWayPointIDs[i].id].m_Restaurant == GameRecord.User.MariaInRestaurantNow)
            {
                if (TSingleton<TableDB>.Singleton.RandomAction[AllWayPointIDs[i].id].m_StoryPointIDStart <= GameRecord.User.progressPlot)              //需要看是否剧情已经完成
                {
                    WayPointIDs.Add(AllWayPointIDs[i]);
                }
            }
        }
    }

    /// <summary>
    /// 动态生成路线
    /// </summary>
    void CreatePath()
    {
        // Builds a PathManager under a new root object, with one transform per filtered waypoint
        // copied to its position. navMove is pointed at this path.
        var YourPaths = new GameObject("RandomActionPath");
        var pathContainer = YourPaths.AddComponent<PathManager>();
        var point = new Transform[WayPointIDs.Count];               //根据static数组创建对应waypoint数量的数组 
        for (int i = 0; i < WayPointIDs.Count; i++)                                    //根据waypoints数组创建所有点
        {
            var pPoint = new GameObject("Waypoint " + i);
            point[i] = pPoint.transform;
            point[i].position = WayPointIDs[i].WayPointPos.position;
        }

        pathContainer.Create(point, true);
        navmove.pathContainer = pathContainer;
        // Kept so StopAI can destroy the generated path root.
        TempObject = YourPaths;
    }
}
