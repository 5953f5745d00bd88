/*
 * Drives one pooled diner customer through seven states in a fixed order: entrance, line,
 * ordering, seat, waiting for food, eating, leaving. States call UpdateState, which lets
 * SimpleAIController decide through HandleMess whether NextState runs. After the last state the
 * index resets to 0 and the customer goes back to the pool. Walking uses NavMeshAgent with an
 * arrival check in Update, while seat approaches use the spline mover.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ClientCore;
using UnityEngine;
using SWS;
using UnityEngine.AI;

public class Simple_Customer : MonoBehaviour
{
    public Animator anim;

    /// <summary>
    /// Moves the customer along seat paths; GoToSeat sets its reverse flag off and GoAway sets it
    /// on.
    /// </summary>
    public splineMove Smove;

    public NavMeshAgent nav;

    /// <summary>
    /// Set by SetSeatInfo from the assigned seat. It is walked forward to sit and backward to
    /// leave.
    /// </summary>
    [HideInInspector]
    public PathManager entrySeatPath;

    [HideInInspector]
    public int SeatRotationY;

    /// <summary>
    /// Indices into the controller's Tables, kept so RecoverySeats frees the right seat.
    /// </summary>
    private int TableIndex;
    private int SeatIndex;

    public int EatTime;

    /// <summary>
    /// True while standing in line and while ordering; HandleMess uses it to wait on the waitress.
    /// </summary>
    [HideInInspector]
    public bool Order;            

    /// <summary>
    /// True only while waiting for food; the controller's ServeDishes looks for it.
    /// </summary>
    [HideInInspector]
    public bool WaitForEat;

    bool Talk;
    /// <summary>
    /// Set once an arrival is handled, so ArriveAction fires a single time and the steering
    /// rotation stops.
    /// </summary>
    bool isStop;

    Action ArriveAction = null;

    /// <summary>
    /// Index into states; reset to 0 on wake and when the cycle completes.
    /// </summary>
    int stateIndex = 0;

    public StateMachine<Simple_Customer> machine;
    State<Simple_Customer>[] states;

    public float rotateTime = 0.3f;       
    
    private void Awake()
    {
        stateIndex = 0;
        Smove.reverse = false;
        InitStateMachine();
    }

    // 初始化状态机
    private void InitStateMachine()
    {
        SimpleCustomer_GoToResState goToRestaurant = new SimpleCustomer_GoToResState();
        SimpleCustomer_GoToLineUpState goToLineUp = new SimpleCustomer_GoToLineUpState();
        SimpleCustomer_OrderState order = new SimpleCustomer_OrderState();
        SimpleCustomer_GoToSeatState goToSeat = new SimpleCustomer_GoToSeatState();
        SimpleCustomer_WaitForEatState waitForEat = new SimpleCustomer_WaitForEatState();
        SimpleCustomer_EatState eat = new SimpleCustomer_EatState();
        SimpleCustomer_GoAwayState goAway = new SimpleCustomer_GoAwayState();

        machine = new StateMachine<Simple_Customer>(this);
        // The array order is the order in which NextState visits the states.
        states = new State<Simple_Customer>[7];
        states[0] = goToRestaurant;
        states[1] = goToLineUp;
        states[2] = order;
        states[3] = goToSeat;
        states[4] = waitForEat;
        states[5] = eat;
        states[6] = goAway;
    }

    // 设置初始状态
    public void SetInitState()
    {
        // Called each time the customer leaves the pool, after its seat has been set.
        machine.SetCurrentState(states[0]);
    }

    // 当使用NavMeshAgent寻路时
    private void Update()
    {
        //当NavMeshAgent寻路开启时，UpdateRotation = false;NavMeshAgent的默认朝向失效，需要自己写代码来改变朝向。
        extraRotation();

        //当角色移动到目标地点时，修改状态，防止牌桌上往返跑
        if (isStop == false && Vector3.Distance(gameObject.transform.position, nav.destination) <= 0.1f)
        {
            // Within 0.1 units the customer is snapped onto the destination and the agent is
            // stopped and disabled, so it no longer drives the transform while path or tween
            // movement takes over. The callback runs last.
            isStop = true;

            gameObject.transform.position = nav.destination;
            nav.isStopped = true;
            nav.enabled = false;
            if (ArriveAction != null)
            {
                ArriveAction();
            }
        }
    }

    public void UpdateState()
    {
        SimpleAIController.instance.HandleMess(this);
    }

    public void NextState()
    {
        stateIndex++;
        // After state 6 the index wraps to 0 and the customer is recovered instead of changing
        // state; the machine keeps its old state until SetInitState.
        if (stateIndex > (states.Length - 1))
        {
            stateIndex = 0;
            SimpleAIController.instance.RecoveryCustomer(this);
        }
        else
        {
            machine.ChangeState(states[stateIndex]);
        }
    }

    #region 动画设置
    // 顾客走路动画（经过点餐整用同一个动画）
    public void WalkAnim()
    {
        print(gameObject.name + "走路");
        anim.SetBool("PlayerWalk", true);
        anim.SetInteger("PlayerAi", 0);
    }

    // 顾客点餐动画
    public void OrderAnim()
    {
        print(gameObject.name + "点餐");
        anim.SetInteger("PlayerAi", 1);
    }

    // 顾客坐下动画（一个坐下到位的动画）
    public void SitDownAnim()
    {
        print(gameObject.name + "坐下");
        anim.SetBool("PlayerWalk", false);
        anim.SetInteger("PlayerAi", 2);
    }

    // 顾客起身动画
    public void StandUpAnim()
    {
        print(gameObject.name + "起身");
        anim.SetInteger("PlayerAi", 6);
    }

    // 顾客等待吃东西（坐着）动画
    public void SitStandAnim()
    {
        print(gameObject.name + "坐着待机");
        anim.SetInteger("PlayerAi", 5);
    }

    // 顾客吃东西动画
    public void EatAnim()
    {
        print(gameObject.name + "吃东西");
        anim.SetInteger("PlayerAi", 3);
    }

    // 顾客待机动画
    public void IdleAnim()
    {
        print(gameObject.name + "站立待机");

        anim.SetBool("PlayerWalk", false);
        anim.SetInteger("PlayerAi", 4);
    }


    #endregion

    // 设置座位信息
    public void SetSeatInfo(PathManager entrySeatPath, int SeatRotationY)
    {
        //设置当前角色的路径(路径信息主要是为了走到桌子的过程中调整自身朝向使用的。)
        this.entrySeatPath = entrySeatPath;
        //设置当前角色就座时的转向，要兼顾路径的信息。
        this.SeatRotationY = SeatRotationY;
    }

    // 设置桌子和座位号
    public void SetSeatIndex(int TableIndex, int SeatIndex)
    {
        this.TableIndex = TableIndex;
        this.SeatIndex = SeatIndex;
    }

    // 返回桌子和座位号
    public void GetSeatIndex(out int TableIndex, out int SeatIndex)
    {
        TableIndex = this.TableIndex;
        SeatIndex = this.SeatIndex;
    }

    // 返回桌子号
    public void GetSeatIndex(out int TableIndex)
    {
        TableIndex = this.TableIndex;
    }

    // 设置NavMeshAgent的目标地点
    public void SetDestination(Vector3 pos, Action callback = null)
    {
        // Re-enables the agent that the arrival check disabled.
        if(nav.enabled == false)
        {
            nav.enabled = true;
        }
        if(nav.isStopped)
        {
            nav.isStopped = false;
        }
        nav.SetDestination(pos);
        isStop = false;
        WalkAnim();
        // Replaces any earlier callback, so only the latest destination's callback fires.
        ArriveAction = callback;
    }

    // 等待一段时间
    public IEnumerator wait(float time, Action a)
    {
        yield return new WaitForSeconds(time);
        if (a != null)
        {
            a();
        }
    }  

    // 特异化转向
    private void extraRotation()
    {
        //打开NavMeshAgent的UpdateRotation开关之后，角色就无法设置朝向，必须使用本方法控制角色朝向
        //每次NavMeshAgent移动时都无法使用自己的朝向方法来改变当前角色的朝向，通过延时点获得的朝向，和延时时间，计算出每次移动的位置，然后获得朝向。
        //获得转向后，每次走动的路线会有一点不平滑，因为nav算的实在太快了，可以通过Stopping Distance的大小来调节转向流畅度，转向自然流畅时设置为0.012f
        if (isStop == false &&
            Vector3.Distance(nav.steeringTarget, gameObject.transform.position) >= 0.1f)
        {
            // Turns part of the way toward the agent's next corner each frame: at 60 fps, 8 *
            // deltaTime covers about 0.13 of the remaining angle.
            gameObject.transform.rotation = Quaternion.Slerp(gameObject.transform.rotation,
                Quaternion.LookRotation(nav.steeringTarget - gameObject.transform.position), 8 * Time.deltaTime);
        }
    }
}
