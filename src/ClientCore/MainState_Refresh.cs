/*
 * A state of the main logic machine whose enter, update and exit hooks are all empty, so the
 * machine does nothing while it is current until other code changes state. Instance() lazily
 * creates one shared object.
 */
using UnityEngine;
using ClientCore;
namespace ClientCore
{
    public class MainState_Refresh : State<LogicMain>
    {
        public static MainState_Refresh instance;
        public MainState_Refresh() { }

        protected override void OnEnter(LogicMain Entity)
        {

        }

        protected override void OnUpdate(LogicMain Entity)
        {

        }

        protected override void OnExit(LogicMain Entity)
        {

        }

        public static MainState_Refresh Instance()
        {
            if(instance == null)
            {
                instance = new MainState_Refresh();
            }
            return instance;
        }
    }
}
