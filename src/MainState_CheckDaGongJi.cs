/*
 * A check state outside the ClientCore namespace, with the same flow as the honey pot state. Once
 * haveCheck is cleared, it calls GridManager.checkHoneyPot once. It then switches to
 * check-and-crush after 2 frames if that returned true, or 0 frames otherwise. When already
 * checked, it goes to the mouse check.
 */
using UnityEngine;
using ClientCore;

public class MainState_CheckDaGongJi : State<LogicMain>
{
    private static MainState_CheckDaGongJi instance = null;
    public bool haveCheck = true;
    private bool hold = false;

    protected override void OnEnter(LogicMain Entity)
    {
        hold = false;
    }

    protected override void OnUpdate(LogicMain Entity)
    {
        if (!hold)
        {
            if (haveCheck)
            {
                Entity.GetFSM().ChangeState(MainState_CheckMouse.Instance());
            }
            else
            {
                haveCheck = true;
                // hold blocks further work in this entry until the scheduled switch fires and
                // OnEnter later resets it.
                hold = true;
                bool delay = GridManager.Instance().checkHoneyPot();
                // The delay length depends only on the boolean returned just above: true gives 2
                // frames and false gives 0.
                FrameScheduler.Instance().add(delay ? 2 : 0, delegate ()
                 {
                     Entity.GetFSM().ChangeState(MainState_CheckAndCrush.Instance());
                 });
            }
        }

    }

    protected override void OnExit(LogicMain Entity)
    {

    }

    public static MainState_CheckDaGongJi Instance()
    {
        if (instance == null)
        {
            instance = new MainState_CheckDaGongJi();
        }
        return instance;
    }
}
