/*
 * Crushes the pieces whose color is "bomb", one per entry, once the board is stable. Each entry
 * crushes only the last bomb in the list and then re-enters itself, which lets OnEnter reset the
 * flags. This repeats until no bomb remains; then onChecked runs and isCkeck turns true.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ClientCore;
public class MainState_CheckRainbow : State<LogicMain>
{

    private static MainState_CheckRainbow _instance;
    private bool _isChecked;
    public System.Action onChecked;
    private bool _isAgain;
    private bool _bProcess;

    public static MainState_CheckRainbow instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = new MainState_CheckRainbow();
            }
            return _instance;
        }
    }

    public bool isCkeck
    {
        get
        {
            return _isChecked;
        }
    }
    protected override void OnEnter(LogicMain entityType)
    {
        _bProcess = false;
        _isChecked = false;
        _isAgain = false;
    }

    private void CheckAndCursh()
    {
        List<BasePiece> list = gridManager.GetPieceList((BasePiece piece) =>
        {
            return piece.pieceColor.Equals("bomb");
        });
        if (list.Count > 0)
        {
            list[list.Count - 1].moveable = true;
            list[list.Count - 1].onCrush("Special");
            // Only the last matching piece is crushed on each entry; _isAgain asks OnUpdate to
            // restart the state for the next one.
            _isAgain = true;
        }
        else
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
        if (gridManager.IsAllPieceStable())
        {
            if(!_bProcess)
            {
                CheckAndCursh();
                _bProcess = true;
            }
            // This test sits inside the stability check, so the restart happens only on a frame
            // where IsAllPieceStable is true, which may be the same frame as the crush.
            if(_isAgain)
            {
                _isAgain = false;
                Target.GetFSM().ChangeState(instance);
            }
        }
    }
    
}
