/*
 * State of the LogicMain machine for the bonus phase, shared as one lazily created instance whose
 * crushList Bonus.crushPiece reads by index. Each update checks GridManager's runningSpecialCount,
 * and leaving the state restarts Bonus.crushPieceInList.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ClientCore
{
    public class MainState_Bonus : State<LogicMain>
    {
        public static MainState_Bonus instance;

        public List<BasePiece> crushList = new List<BasePiece>();

        public static MainState_Bonus Instance()
        {
            if (instance == null)
            {
                instance = new MainState_Bonus();
            }
            return instance;
        }

        protected override void OnEnter(LogicMain Entity)
        {

        }

        protected override void OnUpdate(LogicMain Entity)
        {
            // Fires on every update while the count is zero, so bonusEndCallback can run more than
            // once until the state changes.
            if (GridManager.Instance().runningSpecialCount == 0)
            {
                GridManager.Instance().targetManager.bonusEndCallback();
            }

        }

        protected override void OnExit(LogicMain Entity)
        {
            for (int i = 0; i < crushList.Count; i++)
            {
            }

            Bonus.crushPieceInList();
        }
    }
}
