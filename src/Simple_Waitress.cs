/*
 * Runs the single diner waitress through a fixed loop of four states: selling at the counter,
 * fetching food, serving a table, going back. UpdateState defers to SimpleAIController, which
 * always calls NextState; the step out of selling comes from the controller's PlaceOrder once the
 * order line is empty. Movement uses NavMeshAgent with an arrival callback checked in Update.
 * While she sells, a coroutine loops an idle phone animation that TakeFood stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ClientCore;
using SWS;
using UnityEngine.AI;
using System;

// 简餐厅服务员
public class Simple_Waitress : MonoBehaviour
{
    public Animator anim;

    public NavMeshAgent nav;

    // 是否在吧台等待顾客
    [HideInInspector] public bool WaitForCustomer = false;

    public ItemList list;//厨师侧位置的预设物

    public StateMachine<Simple_Waitress> machine;
    
    public float rotateTime;

    /// <summary>
    /// Guards the arrival check, so ArriveAction fires once per SetDestination.
    /// </summary>
    bool isStop;
    Action ArriveAction = null;

    int stateIndex = 0;

    /// <summary>
    /// Counter position and facing: Sell snaps her here and GoBack walks her here.
    /// </summary>
    public Vector3 CashPos = new Vector3(-12.26f, 0f, 13.1f);
    public Vector3 CashRot = new Vector3(0f, 180f, 0f);

    /// <summary>
    /// Fetched from list on the first food pickup, shown while she carries food and hidden in
    /// GoBack.
    /// </summary>
    public GameObject Plate;

    State<Simple_Waitress>[] states;

    /// <summary>
    /// Handle of the phone loop, kept so TakeFood can stop it; each new loop overwrites it.
    /// </summary>
    Coroutine WaitForCustomerCoroutine;

    private void Awake()
    {
        stateIndex = 0;
        InitStateMachine();
    }

    // 初始化状态机
    private void InitStateMachine()
    {
        SimpleWaitress_SellState sell = new SimpleWaitress_SellState();
        SimpleWaitress_TakeFoodState takeFood = new SimpleWaitress_TakeFoodState();
        SimpleWaitress_ServeDishesState serveDishes = new SimpleWaitress_ServeDishesState();
        SimpleWaitress_GoBackState goBack = new SimpleWaitress_GoBackState();

        machine = new StateMachine<Simple_Waitress>(this);
        states = new State<Simple_Waitress>[4];
        states[0] = sell;
        states[1] = takeFood;
        states[2] = serveDishes;
        states[3] = goBack;
    }

    // 设置初始状态
    public void SetInitState()
    {
        machine.SetCurrentState(states[0]);
    }

    // 设置操作位置
    public void SetCashPos()
    {
        transform.position = CashPos;
        transform.rotation = Quaternion.Euler(CashRot);
    }

    // 寻路用到：当使用NavMeshAgent寻路时
    private void Update()
    {
        //当NavMeshAgent寻路开启时，UpdateRotation = false;默认朝向失效
        extraRotation();

        //当角色移动到目标地点时，修改状态
        if (isStop == false && Vector3.Distance(gameObject.transform.position, nav.destination) <= 0.1f)
        {
            // Unlike the customer's check, this only stops the agent and leaves it enabled, since
            // her states move her through SetDestination.
            isStop = true;

            gameObject.transform.position = nav.destination;
            nav.isStopped = true;
            if (ArriveAction != null)
            {
                Debug.Log("ArriveAction__________________");
                ArriveAction();
            }
        }
    }

    #region 动画设置

    #region 名称动画设置
    // 厨师走路动画
    public void WalkAnim()
    {
        print("Sam走路");
        anim.SetInteger("SamInt", 2);
    }

    // 厨师端菜走路动画
    public void TakeFoodWalkAnim()
    {
        print("Sam端菜走路");
        anim.SetInteger("SamInt", 16);

        //动画中有端菜动作，但是盘子是生成的。
        if (Plate == null)
        {
            // Looked up by name once and reused afterwards.
            Plate = list.GetObj("Plate");
        }
        Plate.SetActive(true);
    }

    // 厨师上菜动画
    public void DishUpAnim()
    {
        print("Sam上菜");
    }

    // 厨师待机动画
    public void IdleAnim()
    {
        print("Sam待机");
        anim.SetInteger("SamInt", 40);
    }
    #endregion

    // 开启协程，看手机
    public void StartWaitForCustomerAction()
    {
        WaitForCustomerCoroutine = StartCoroutine(WaitForCustomerAction());
    }

    // 停止上面的协程
    public void StopWaitForCustomerAction()
    {
        if(WaitForCustomerCoroutine != null)
        {
            StopCoroutine(WaitForCustomerCoroutine);
        }        
    }

    // 等待客户期间，看手机，然后回归站立
    IEnumerator WaitForCustomerAction()
    {
        while (true)
        {
            // One cycle lasts 8.3 seconds: 6 standing, then 2.3 with animation value 5, then back
            // to 40.
            yield return new WaitForSeconds(6f);
            //看手机
            anim.SetInteger("SamInt", 5);
                    
            yield return new WaitForSeconds(2.3f);
            //站立
            anim.SetInteger("SamInt", 40);
        }
    }

    #endregion

    #region 移动
    // 这两个方法和simple_Customer重复，其实可以提出来做一个公用的方法。
    // 设置NavMeshAgent目标位置
    public void SetDestination(Vector3 pos, Action callback = null)
    {
        if (nav.enabled == false)
        {
            nav.enabled = true;
        }
        if (nav.isStopped)
        {
            nav.isStopped = false;
        }
        // Unlike the customer's version, this sets no walk animation, so callers choose it.
        nav.SetDestination(pos);
        isStop = false;
        ArriveAction = callback;
    }

    // 特异化转向
    private void extraRotation()
    {
        // 和Simple_Customer重复
        // 原理，每次移动到下一个点，执行剩余路程的寻路，获取下一个位置点，然后控制自身朝向这个位置点的方向。
        if (isStop == false && 
            Vector3.Distance(nav.steeringTarget, gameObject.transform.position) >= 0.1f)
        {
            // Uses the same per-frame slerp toward the agent's next corner as the customer, at 8 *
            // deltaTime.
            gameObject.transform.rotation = Quaternion.Slerp(gameObject.transform.rotation,
                Quaternion.LookRotation(nav.steeringTarget - gameObject.transform.position), 8 * Time.deltaTime);
        }
    }
    #endregion
    public IEnumerator wait(float time, Action a)
    {
        yield return new WaitForSeconds(time);
        if (a != null)
        {
            a();
        }
    }

    #region 状态机相关：摆状态、走状态机
    public void UpdateState()
    {
        SimpleAIController.instance.HandleWaitress(this);
    }

    public void NextState()
    {
        stateIndex++;
        // Wraps from going back to selling and always changes state, so the loop never ends.
        if (stateIndex > (states.Length - 1))
        {
            stateIndex = 0;
        }
        machine.ChangeState(states[stateIndex]);
    }

    #endregion
}
