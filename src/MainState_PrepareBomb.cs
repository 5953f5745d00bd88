/*
 * Turns leftover steps into special pieces and then sets them off. On entry it schedules one
 * flight every 10 frames. Each flight spends a step, picks a random normal piece, adds a bonus
 * score and flies an effect from flySrcPosition to that piece; when the effect lands, the piece is
 * replaced by a random special piece. Once the planned number of replacements exists, GoBoom
 * crushes them 18 frames apart and switches to MainState_CheckBomb, handing it onFinished. FlyArg
 * carries the piece and the step index through the effect callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using ClientCore;
public class MainState_PrepareBomb : State<LogicMain>
{
    public System.Action onFinished;

    private static MainState_PrepareBomb _instance;
    public static MainState_PrepareBomb instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = new MainState_PrepareBomb();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The start point of every flight effect; it must be set before the state is entered.
    /// </summary>
    public Vector3 flySrcPosition;

    protected override void OnEnter(LogicMain Entity)
    {
        PrepareBoom();
    }

    private void PrepareBoom()
    {
        List<BasePiece> pieces = gridManager.GetNormalPieceList();
        List<BasePiece> pieceNeedCrush = new List<BasePiece>();
        // The smaller of the steps left and the normal pieces; for example, 5 steps and 3 pieces
        // schedule 3 flights at frames 0, 10 and 20.
        int count = Mathf.Min(GridManager.Instance().targetManager.getStep(), pieces.Count);
        for (int i = 0; i < count; i++)
        {
            int stepIndex = i;
            // All the callbacks share pieces and pieceNeedCrush. When isFinishSkip is set, a
            // callback neither spends a step nor flies.
            FrameScheduler.Instance().add((i*10), () =>
            {
                if (gridManager.isFinishSkip)
                {
                    return;
                }

                GridManager.Instance().targetManager.useStep(1);
                if(pieces.Count > 0)
                {
                    BasePiece piece = pieces[ToolsFunctions.GetRandom(0, pieces.Count)];
                    // Removing the chosen piece stops later flights from picking it again.
                    pieces.Remove(piece);
                    Vector3 target = Common.getGridPosition(piece.x, piece.y) + new Vector3(0, 0, 0.5f);

                    FlyArg arg = new FlyArg
                    {
                        index = stepIndex,
                        piece = piece
                    };

                    EffectManager.gameOverFlyingEffect(flySrcPosition, target, piece, "E_bushu_tuowei", arg, objArg =>
                    {
                        FlyArg ar = objArg as FlyArg;
                        BasePiece p = ar.piece;

                        BasePiece newPiece = MakeSpecialPiece(p.x, p.y);
                        EffectManager.playEndEffect(Common.getPiecePosition(p.x, p.y), "E_bushu_tuowei_hit", () =>
                        {
                        });

                        if (newPiece != null)
                        {
                            pieceNeedCrush.Add(newPiece);
                        }
                        else
                        {
                            UnityEngine.Debug.LogError("item is null");
                        }

                        // GoBoom starts when the number of added pieces reaches count. A flight
                        // that was skipped or produced no piece does not add to that number.
                        if (pieceNeedCrush.Count == count)
                        {
                            UnityEngine.Debug.Log("go boom");
                            GoBoom(pieceNeedCrush);
                        }

                    });

                    string[] strs = new string[] { string.Empty, "2", piece.x.ToString(), piece.y.ToString()};
                    GridManager.Instance().targetManager.addScore(Constants.score_bonus_step, strs);
                }
            });
        }

    }

    private void GoBoom(List<BasePiece> pieces)
    {
        // The switch to MainState_CheckBomb is set for frame 36, while crushes fall at frames 18,
        // 36, 54 and on. With three or more pieces, some crushes are scheduled after the switch.
        FrameSchedulerEx.Instance().Add(36, () =>
        {
            MainState_CheckBomb.instance.onChecked = this.onFinished;
            Target.GetFSM().ChangeState(MainState_CheckBomb.instance);
        });

        for (int i = 0; i < pieces.Count; i++)
        {
            
            FrameSchedulerEx.Instance().Add((i + 1) * 18, i, (int objone) =>
            {
                BasePiece pieceone = pieces[objone];
                
                // Only pieces named "bomb", "coloring" or "striped" are crushed here, and not once
                // isFinishSkip is set; any others stay on the board.
                if (pieceone.name == "bomb" || pieceone.name == "coloring" || pieceone.name == "striped")
                {
                    if (gridManager.isFinishSkip)
                    {
                        return;
                    }

                    pieceone.moveable = true;
                    pieceone.onCrush("Special");

                }
                if (objone == pieces.Count - 1)
                {
                    UnityEngine.Debug.Log("boom finish");
                }
            });

            
        }

    }

    private BasePiece MakeSpecialPiece(int x, int y)
    {
        float num = UnityEngine.Random.value;
        string pieceType = string.Empty;
        // Random.value is uniform over [0, 1], so about 50% of pieces become Little, 30% Small and
        // 20% Middle.
        if (num < 0.5f)
        {
            pieceType = "Little";
        }
        else if(num < 0.8f)
        {
            pieceType = "Small";
        }
        else
        {
            pieceType = "Middle";
        }
        Grid grid = gridManager.m_grids[x, y];
        BasePiece item = null;
        if(grid.getHighestPiece() != null)
        {
            item = grid.getHighestPiece();

            // The old piece's object goes back to the pool before createSpecialPiece fills the
            // cell, and the cell's highest piece is read again so the new piece is returned. An
            // empty cell gives null.
            TSingleton<PrefabPoolManager>.Singleton.DespawnObject(item.m_piece, PREFAB_TYPE.PIECE);

            SpecialPiece.createSpecialPiece(new Vector2(x, y), null, pieceType);

            item = grid.getHighestPiece();
        }

        return item;
    }
    
}
public class FlyArg
{
    public BasePiece piece ;
    public int index;
}
