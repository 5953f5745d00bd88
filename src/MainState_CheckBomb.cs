/*
 * Crushes every special piece once the board is stable, then reports completion. On the first
 * stable update it fetches GetSpecialPieceList. If the list is empty, it calls onChecked and sets
 * isChecked. Otherwise it schedules each piece's crush and, after the last one, re-enters this
 * same state so the list is built again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ClientCore;
public class MainState_CheckBomb : State<LogicMain>
{

    private static MainState_CheckBomb _instance;
    private bool _isChecked;
    public System.Action onChecked;
    /// <summary>
    /// Limits CheckAndCursh to one call per entry; OnEnter clears it, so re-entering the state
    /// allows another pass.
    /// </summary>
    private bool _bProcess;

    public static MainState_CheckBomb instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = new MainState_CheckBomb();
            }
            return _instance;
        }
    }

    public bool isChecked
    {
        get
        {
            return _isChecked;
        }
    }

    protected override void OnEnter(LogicMain Entity)
    {
        _bProcess = false;
        _isChecked = false;
    }

    private void CheckAndCursh()
    {
        List<BasePiece> list = gridManager.GetSpecialPieceList();
        if(list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                // Piece i is crushed at frame (i + 1) * 18, for example 18, 36 and 54 for three
                // pieces. The index is passed in so that each callback reads its own list entry.
                FrameSchedulerEx.Instance().Add((i + 1) * 18, i, (int objone) =>
                {
                    BasePiece pieceone = list[objone];
                    if(pieceone != null)
                    {
                        pieceone.moveable = true;
                        pieceone.onCrush("Special");
                    }
                    // Only the callback for the last index restarts the state.
                    if(objone == list.Count - 1)
                    {
                        Target.GetFSM().ChangeState(MainState_CheckBomb.instance);
                    }
                });
            }
        }else
        {
            if(onChecked != null)
            {
                onChecked();
            }
            _isChecked = true;
        }
    }

    protected override void OnUpdate(LogicMain Entity)
    {
        if(gridManager.IsAllPieceStable())
        {
            if(!_bProcess)
            {
                CheckAndCursh();
                _bProcess = true;
            }
        }
    }
}
