/*
 * Drives the end-of-level bonus sequence on the match-3 board. crushPieceInList triggers at most
 * one special piece per pass over a fixed 12-by-9 grid, then reschedules itself every 6 frames
 * until the LogicMain state machine reaches MainState_Idle; MainState_Bonus calls it again when
 * that state exits. goBoom spreads crushes across a list of pieces over time and switches the
 * machine into MainState_Bonus, and crushPiece crushes an entry of that state's crushList after a
 * frame delay. makePieceSpecial replaces a board piece with a random special, getRandomPieceList
 * gathers normal-piece cells, and guoguanAnimation plays the shengliImage sequence.
 */
using System.Collections.Generic;
using UnityEngine;
using ClientCore.MatchGame.Piece;
using MatchGame.MapEditor;

namespace ClientCore
{
    public class Bonus
    {
        static Vector3 boardPos;
        public static bool needPreBoom;

        public static void init()
        {
            needPreBoom = false;
        }

        static System.Action bonusAction1;
        static System.Action bonusAction2;
        static System.Action bonusAction3;

        public static void crushPieceInList()
        {
            GridManager gridManger = GridManager.Instance();
            bool happenBonus = false;

            // Walks columns i (0..11) and rows j (0..8) with fixed bounds rather than the level
            // config's size; the inner break plus the happenBonus check stop both loops after the
            // first special is crushed, so each call triggers at most one piece.
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if (gridManger.getLevelConfig().isValid(i, j))
                    {
                        if (gridManger.m_grids[i, j].getHighestPiece() != null)
                        {
                            BasePiece piece = gridManger.m_grids[i, j].getHighestPiece();

                            // Wrapped pieces are judged by anti_crush_lock instead of isCrushing,
                            // because Wrapped.onCrush clears isCrushing after its first hit while
                            // the lock stays set; other pieces pass only when they are not already
                            // crushing.
                            if ((!piece.isCrushing && piece.name != "wrapped") ||
                                (piece.name == "wrapped" && !((Wrapped)piece).anti_crush_lock)
                                )
                            {
                                if (Common.isStringASpecial(piece.name))
                                {
                                    // moveable is set before onCrush with origin "Special", the
                                    // same pair crushPiece and goBoom use.
                                    piece.moveable = true;
                                    piece.onCrush("Special");
                                    happenBonus = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                if (happenBonus)
                {
                    break;
                }
            }

            // Runs after every pass, whether or not a piece was crushed, so the scan repeats every
            // 6 frames until the state machine is idle; a call made while idle does one pass and
            // stops.
            if (!(gridManger.main.GetFSM().CurrentState() is MainState_Idle))
            {
                FrameScheduler.Instance().add(6, () =>
                {
                    crushPieceInList();
                });
            }
        }

        /// <summary>
        /// The list entry is read when the delayed callback fires, not when it is scheduled, so
        /// index must still be in range of crushList after delay frames; null or already-crushing
        /// entries are skipped.
        /// </summary>
        public static void crushPiece(int index, int delay)
        {
            FrameScheduler.Instance().add(delay, () =>
            {

                BasePiece piece = MainState_Bonus.Instance().crushList[index];

                if (piece != null && !piece.isCrushing)
                {
                    piece.moveable = true;
                    piece.onCrush("Special");
                }
            });
        }

        public static void playStreamCollect()
        {

        }

        public static void guoguanAnimation()
        {
            TSingleton<AudioMain>.Singleton.eventInit(180);
            TSingleton<AudioMain>.Singleton.eventInit(110);

            GamePanelControl.instance.shengliImage.gameObject.SetActive(true);
            // The moveZ tweens to z 0 over 1 second act as timers: after the first, the Animator's
            // state parameter is set to 1, and after a second one the image is hidden again.
            LeanTween.moveZ(GamePanelControl.instance.shengliImage.gameObject, 0, 1f).setOnComplete(
                () =>
                {
                    GamePanelControl.instance.shengliImage.GetComponent<Animator>().SetInteger("state", 1);

                    LeanTween.moveZ(GamePanelControl.instance.shengliImage.gameObject, 0, 1f).setOnComplete(
                    () =>
                    {
                        GamePanelControl.instance.shengliImage.gameObject.SetActive(false);
                    });
                }
            );
        }

        // 制作特殊的棋子
        static BasePiece makePieceSpecial(int x, int y)
        {
            // Picks a special type at random from Constants.bonus_special_pieces.
            string specialType = Constants.bonus_special_pieces[ToolsFunctions.GetRandom(0, Constants.bonus_special_pieces.Length)];
            Grid grid = GridManager.Instance().m_grids[x, y];
            BasePiece keepPiece = null;

            if (grid.getHighestPiece() != null)
            {
                keepPiece = grid.getHighestPiece();

                // The old piece's pooled object is despawned before the special is created at the
                // same cell; re-reading the highest piece makes the return value the new special,
                // and an empty cell returns null with nothing changed.
                TSingleton<PrefabPoolManager>.Singleton.DespawnObject(keepPiece.m_piece, PREFAB_TYPE.PIECE);

                SpecialPiece.createSpecialPiece(new Vector2(x, y), null, specialType);

                keepPiece = grid.getHighestPiece();
            }

            return keepPiece;
        }

        static void goBoom(List<BasePiece> pieces)
        {
            List<BasePiece> temppieces = new List<BasePiece>();
            for (int j = 0; j < pieces.Count; j++)
            {
                // Piece j is handled j*12 frames later (0, 12, 24, ...), with j passed in as
                // objone, so pieces must still hold the same entries when each callback runs. Only
                // bomb, coloring and striped pieces are crushed; the rest go to temppieces.
                FrameSchedulerEx.Instance().Add(j * 12, j, (objone) =>
                {
                    BasePiece fi = pieces[objone];
                    if (fi.name == "bomb" 
                        || fi.name == "coloring" 
                        || fi.name == "striped"
                        )
                    {
                        fi.moveable = true;
                        fi.onCrush("Special");
                    }
                    else
                    {
                        temppieces.Add(fi);
                    }
                });
            }
            // This switch happens right away, before the later scheduled crushes run.
            GridManager.Instance().getMain().GetFSM().ChangeState(MainState_Bonus.Instance());
        }

        static List<Point> getRandomPieceList()
        {
            List<Point> dapeiList = new List<Point>();

            // Unlike crushPieceInList, bounds come from the level config's column and row counts;
            // only valid, non-obstacle cells whose top piece is named normal are collected.
            for (int i = 0; i < GridManager.Instance().getLevelConfig().getColumn(); i++)
            {
                for (int j = 0; j < GridManager.Instance().getLevelConfig().getRow(); j++)
                {
                    if (GridManager.Instance().getLevelConfig().isValid(i, j))
                    {
                        if (GridManager.Instance().m_grids[i, j].getHighestPiece() != null
                            && !GridManager.Instance().m_grids[i, j].isObstacle()
                            && GridManager.Instance().m_grids[i, j].getHighestPiece().name == "normal")
                        {
                            dapeiList.Add(new Point(i, j));
                        }
                    }
                }
            }
            return dapeiList;
        }

        static Vector3 getBoardPos()
        {
            return Vector3.zero;
        }
    }
}
