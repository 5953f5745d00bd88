/*
 * On entry, makes each DaGongJi found as the middle piece of a cell fly.
 */
using UnityEngine;
using ClientCore;
public class MainState_CockFly : State<LogicMain>
{
    private static MainState_CockFly _instance;
    public static MainState_CockFly instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = new MainState_CockFly();
            }
            return _instance;
        }
    }

    protected override void OnEnter(LogicMain Entity)
    {
        // i walks the first index of m_grids (0 to 11) and j the second (0 to 8). The cast gives
        // null for middle pieces of other types, and those are skipped along with any not named
        // "DaGongJi".
        for (int i = 0; i < 12; i++)
        {
            for(int j = 0; j < 9; j++)
            {
                DaGongJi item = GridManager.instance.m_grids[i, j].middlePiece as DaGongJi;
                if(item != null && item.name == "DaGongJi")
                {
                    item.Fly();
                }
            }
        }
    }
}
