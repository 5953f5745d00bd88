/*
 * The shop waitress, who cycles without end through the sell, serve guests, dish up and go back
 * states. Customers reach her only through the controller: PlaceOrder calls NextState once the
 * line empties, and HandleWaitress advances her when one of her states reports through
 * UpdateState.
 */
using System;
using System.Collections;
using ClientCore;
using DG.Tweening;
using UnityEngine;
using SWS;

public class Hotdog_Waitress : MonoBehaviour {

    private int stateIndex;

    public splineMove Smove;

    protected Animator anim;

	public PathManager DishUpPath;

    public PathManager GoBackPath;

    public float rotateTime;

    /// <summary>
    /// Set true by the sell state; HandleCustomer lets a customer with Order set advance only while
    /// this is true.
    /// </summary>
    [HideInInspector]
    public bool WaitForCustomer;

    public StateMachine<Hotdog_Waitress> machine;
    private State<Hotdog_Waitress>[] states;

    private void Awake()
    {
        anim = GetComponent<Animator>();
        Smove = GetComponent<splineMove>();
        stateIndex = 0;
        InitStateMachine();
    }

    private void InitStateMachine()
    {
        HotdogWaitress_SellState Sell = new HotdogWaitress_SellState();
        HotdogWaitress_ServeGuestsState ServeGuests = new HotdogWaitress_ServeGuestsState();
        HotdogWaitress_DishUpState DishUp = new HotdogWaitress_DishUpState();
        HotdogWaitress_GoBackState GoBack = new HotdogWaitress_GoBackState();

        machine = new StateMachine<Hotdog_Waitress>(this);
        states = new State<Hotdog_Waitress>[4];
        states[0] = Sell;
        states[1] = ServeGuests;
        states[2] = DishUp;
        states[3] = GoBack;
    }

    public void SetInitState()
    {
        machine.SetCurrentState(states[0]);
    }

    public void UpdateState()
    {
        HotdogAIController.instance.HandleWaitress(this);
    }

    public void NextState()
    {
        stateIndex++;
        // After GoBack at index 3 the index wraps to 0, so she returns to selling instead of
        // stopping.
        if (stateIndex > states.Length - 1)
        {
            stateIndex = 0;
        }
        machine.ChangeState(states[stateIndex]);
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    /// <param name="value">动画参数</param>
    public void SetAnim(int value)
    {
        anim.SetInteger("MariaInt", value);
    }

    public IEnumerator wait(float time, Action a)
    {
        yield return new WaitForSeconds(time);
        if (a != null)
            a();
    }
}
