/*
 * Creates special pieces on the board, scores special combinations, and queues pieces whose crush
 * must wait. addDelayedSpecialPiece stores an action per piece. crushDelayedPieces later runs each
 * stored action, crushes the piece with origin "Special" and dequeues it. createSpecialPiece
 * places a rainbow or bomb into a grid's middle layer and runs the grid manager's landing check on
 * it.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace ClientCore
{
    public static class SpecialPiece
    {
        /// <summary>
        /// Keyed by piece, so a piece is queued at most once and a second add keeps the first
        /// action.
        /// </summary>
        static private Dictionary<BasePiece, Action> m_delayedPieceActions = new Dictionary<BasePiece, Action>();
        static public void addDelayedSpecialPiece(BasePiece piece, Action action)
        {
            if (!m_delayedPieceActions.ContainsKey(piece))
            {
                m_delayedPieceActions.Add(piece, action);
            }
        }

        static public void clearDelayedPieces()
        {
            m_delayedPieceActions.Clear();
        }

        static public void createSpecialPiece(Vector2 pos, string type, string color)
        {
            // Positions are truncated to grid indices; 3.9 becomes 3.
            int x = (int)pos.x;
            int y = (int)pos.y;
            BasePiece p = null;

            // A null type picks the piece from color: "rainbow" gives a Rainbow, and any other
            // colour gives a Bomb of that colour. A non-null type picks a bomb size from "4" to
            // "7".
            if (type == null)
            {
                if (color.Equals("rainbow"))
                {
                    p = new ClientCore.MatchGame.Piece.Rainbow(x, y, color,10);
                }
                else
                {
                    p = new ClientCore.MatchGame.Piece.Bomb(x, y, color);
                }
            }
            else
            {
                switch (type)
                {
                    case "4":
                        p = new ClientCore.MatchGame.Piece.Bomb(x, y, "Little");
                        break;
                    case "5":
                        p = new ClientCore.MatchGame.Piece.Bomb(x, y, "Small");
                        break;
                    case "6":
                        p = new ClientCore.MatchGame.Piece.Bomb(x, y, "Middle");
                        break;
                    case "7":
                        p = new ClientCore.MatchGame.Piece.Bomb(x, y, "Large");
                        break;
                    default:
                        p = null;
                        break;
                }
            }

            // The grid's middle piece is overwritten even when p is null, so an unknown type
            // empties that cell.
            GridManager.Instance().m_grids[x, y].middlePiece = p;
            if (p != null)
            {
                p.refreshComponent();
				// After the bonus phase ends, a striped piece above row 0 that can still drop is
				// marked to crush when it lands.
				if(GridManager.Instance().targetManager.isBonusEnd && p.name == "striped" && p.y > 0 && GridManager.Instance().m_grids[x, y].checkDrop())
				{
                    p.isLandToCrush = true;
                }
				
                GridManager.Instance().pieceLandedCheck(p);
            }
        }

        static public void crushDelayedPieces()
        {
            // Keys are copied first because removing entries while enumerating a Dictionary
            // throws. Entries added by the actions during this loop are not in the copy, so they
            // stay queued.
            List<BasePiece> keys = new List<BasePiece>();
            foreach (KeyValuePair<BasePiece, Action> pair in m_delayedPieceActions)
            {
                keys.Add(pair.Key);
            }
            for (int i = 0; i < keys.Count; i++ )
            {
                // Each piece's action runs before the piece itself is crushed.
                m_delayedPieceActions[keys[i]]();
                keys[i].onCrush("Special");
                m_delayedPieceActions.Remove(keys[i]);
            }
        }

        /// <summary>
        /// Returns count × Constants.score_normal_piece × a shape multiplier (15 for 4Q/4H/4V, 20
        /// for 5T/5L, 25 for 5, 30 for 6), divided by 10 with integer truncation. Example with
        /// score_normal_piece 3: 4Q, count 1 gives 45/10 = 4. Unknown shapes score 0.
        /// </summary>
        static public int getSpecialComposeScore(string shape,int count)
        {
            int score = 0;
            switch (shape)
            {
                case "4Q":
                case "4H":
                case "4V":
                    score = count * Constants.score_normal_piece * 15;
                    break;
                case "5T":
                case "5L":
                    score = count * Constants.score_normal_piece * 20;
                    break;
                case "5":
                    score = count * Constants.score_normal_piece * 25;
                    break;
                case "6":
                    score = count * Constants.score_normal_piece * 30;
                    break;
                default:
                    score = 0;
                    break;
            }
            return score / 10;
        }

        static public bool haveDelayedPiece()
        {
            return m_delayedPieceActions.Count > 0;
        }
    }
}
