/*
 * A pooled shop customer that steps through six states in a fixed order: go to shop, line up,
 * order, go to seat, eat, go away. Each state reports completion through UpdateState, and the
 * controller decides whether to call NextState now or later. After the last state, NextState
 * resets the index and hands the customer back to the controller for reuse.
 */
using System;
using UnityEngine;
using ClientCore;
using System.Collections;

public class Hotdog_Customer : MonoBehaviour
{
    public Animator anim;

    /// <summary>
    /// Index into states of the state now running; it is 0 right after SetInitState.
    /// </summary>
    protected int stateIndex;

    protected bool isReady;

    public SWS.splineMove Smove;

    public Transform BubblePos;

    public HotdogAIController.SeatInfo seatInfo;

    public float OrderTime;

    public float SitDownTime;

    public float EatTime;

    public float StandUpTime;

    public float rotateTime = 0.3f;

    [HideInInspector]
    public bool Order;//是否等待下单
    /// <summary>
    /// Set once the customer is seated; ServeDishes clears it just before moving the customer on to
    /// eating.
    /// </summary>
    [HideInInspector]
    public bool WaitForEat;

    /// <summary>
    /// 是否已经说话
    /// </summary>
    private bool Talk;

    /// <summary>
    /// 说话概率
    /// </summary>
    public float SpeakChance = 0.5f;

    public StateMachine<Hotdog_Customer> machine;
    private State<Hotdog_Customer>[] states;

    private void Awake()
    {
        anim = GetComponent<Animator>();
        Smove = GetComponent<SWS.splineMove>();
        stateIndex = 0;
        InitStateMachine();
    }

    private void InitStateMachine()
    {
        HotdogCustomer_GoToShopState GoToShop = new HotdogCustomer_GoToShopState();
        HotdogCustomer_GoToLineUpState GoToLineUp = new HotdogCustomer_GoToLineUpState();
        HotdogCustomer_OrderState Order = new HotdogCustomer_OrderState();
        HotdogCustomer_GoToSeatState GoToSeat = new HotdogCustomer_GoToSeatState();
        HotdogCustomer_EatState Eat = new HotdogCustomer_EatState();
        HotdogCustomer_GoAwayState GoAway = new HotdogCustomer_GoAwayState();

        machine = new StateMachine<Hotdog_Customer>(this);
        // The array order is the visit order that NextState follows.
        states = new State<Hotdog_Customer>[6];
        states[0] = GoToShop;
        states[1] = GoToLineUp;
        states[2] = Order;
        states[3] = GoToSeat;
        states[4] = Eat;
        states[5] = GoAway;
    }

    public void SetInitState()
    {
        // Enters the first state directly without touching stateIndex, which must already be 0, as
        // it is after Awake or after a recovery.
        machine.SetCurrentState(states[0]);
    }

    public void UpdateState()
    {
        HotdogAIController.instance.HandleCustomer(this);
    }

    public void NextState()
    {
        // From GoAway at index 5 this becomes 6, past the last index, so the customer is recycled
        // instead of changing state.
        stateIndex++;
        if(stateIndex > states.Length-1)
        {
            stateIndex = 0;
            HotdogAIController.instance.RecoveryCustomer(this);
        }
        else
        {
            machine.ChangeState(states[stateIndex]);
        }
    }

    /// <summary>
    /// 顾客行走动画
    /// </summary>
    public void WalkAnim()
    {
        anim.SetBool("PlayerWalk", true);

        anim.SetInteger("PlayerAi", -1);
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    /// <param name="value">动画参数</param>
    public void SetAnim(int value)
    {
        anim.SetInteger("PlayerAi", value);
    }

    public IEnumerator wait(float time, Action a)
    {
        yield return new WaitForSeconds(time);
        if (a != null)
            a();
    }
}
