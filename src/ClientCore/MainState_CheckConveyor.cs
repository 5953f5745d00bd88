/*
 * Advances the conveyors at most once per turn for the main logic state machine, then passes
 * control on. If there is no conveyor, the conveyors have already moved this turn, or the level
 * target is finished, it switches straight to MainState_CheckOthers. Otherwise it calls
 * moveConveyor and, two frames later through FrameScheduler, switches to MainState_CheckAndCrush.
 */
using UnityEngine;
namespace ClientCore
{
    public class MainState_CheckConveyor : State<LogicMain>
    {
        /// <summary>
        /// Set once a branch has run, so later updates during the same visit do nothing; OnEnter
        /// clears it on every entry.
        /// </summary>
        bool hold;
        public static MainState_CheckConveyor instance;
        public MainState_CheckConveyor() { }

        protected override void OnEnter(LogicMain Entity)
        {
            hold = false;
        }

        protected override void OnUpdate(LogicMain Entity)
        {
            if(!hold)
            {
                if(GridManager.Instance().conveyorManager.noConveyor || GridManager.Instance().conveyorManager.haveMovedThisTurn)
                {
                    Entity.GetFSM().ChangeState(MainState_CheckOthers.Instance());
                }else
                {
                    if(!GridManager.Instance().targetManager.isFinishTarget)
                    {
                        GridManager.Instance().conveyorManager.moveConveyor();
                        // While this delayed switch is pending, hold stops OnUpdate from calling
                        // moveConveyor again.
                        FrameScheduler.Instance().add(2, () => {
                            Entity.GetFSM().ChangeState(MainState_CheckAndCrush.Instance());
                            return;
                        });
                    }else
                    {
                        Entity.GetFSM().ChangeState(MainState_CheckOthers.Instance());
                    }
                    hold = true;
                }
                
            }
        }

        protected override void OnExit(LogicMain Entity)
        {

        }

        public static MainState_CheckConveyor Instance()
        {
            if(instance == null)
            {
                instance = new MainState_CheckConveyor();
            }
            return instance;
        }
    }
}
