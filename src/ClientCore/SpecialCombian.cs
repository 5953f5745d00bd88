/*
 * Decides and carries out what happens when a swap on the tile board involves special pieces.
 * getSpecialTypes classifies a swap by the names of its two pieces and stores the pieces, their
 * special types and a count in fields. goSpecialCrush then merges stream state between the two
 * cells and runs either the single-special handlers or the combination handlers, each of which
 * tests the stored types itself, and finally clears the types and count. Handlers fire board
 * events through SendEvent, play effects, crush pieces at once or after FrameScheduler delays, and
 * credit score through the grid manager's targetManager. The stored pieces survive a reset, and
 * several scheduled callbacks read them only when they fire.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PlayerTable;
using UnityEngine;
using ClientCore.MatchGame.Piece;
using ClientCore.Game;

namespace ClientCore
{
    /// <summary>
    /// The fields carry state from getSpecialTypes to goSpecialCrush, so for each swap the first
    /// must run before the second.
    /// </summary>
    public class SpecialCombian
    {
        /// <summary>
        /// Special names that may act on their own: in getSpecialTypes a swap with exactly one
        /// special is kept only when that special's name is in this list; "wrapped" and "xshape"
        /// are not in it.
        /// </summary>
        private string[] m_speciallistOneArray = {"bomb", "coloring", "striped", "rainbow", "fish", "digitalBomb", "crystalBall"}; 
        /// <summary>
        /// Every name treated as special, copied from Constants.special_pieces; membership here
        /// sets m_specialType1 or m_specialType2 and raises m_specialCount.
        /// </summary>
        private List<string> m_speciallistAll;
        /// <summary>
        /// List form of m_speciallistOneArray, filled once in the constructor.
        /// </summary>
        private List<string> m_speciallistOne;

        /// <summary>
        /// Special names of the first and second swapped piece, empty when that piece is not
        /// special or after resetVars; every handler picks its branch by comparing these strings.
        /// </summary>
        private string m_specialType1;
        private string m_specialType2;
        /// <summary>
        /// The swapped pieces in call order (from, to). resetVars does not clear them, and lambdas
        /// scheduled by the handlers capture this and read these fields when they fire, so a later
        /// getSpecialTypes changes what a pending callback sees.
        /// </summary>
        private BasePiece m_piece1;
        private BasePiece m_piece2;

        /// <summary>
        /// Number of specials found by getSpecialTypes; 1 selects the single-special handlers in
        /// goSpecialCrush, any other value the combination handlers, and haveSpecialInExchange
        /// reports whether it is above zero.
        /// </summary>
        private int m_specialCount;

        /// <summary>
        /// Only the name lists are prepared here; the per-swap fields are filled by
        /// getSpecialTypes.
        /// </summary>
        public SpecialCombian()
        {
            initSpecialList();
        }
        
        /// <summary>
        /// Spreads a stream between the two swapped cells so that if either has one, both end up
        /// with one. The checks run in order: when only the first cell has a stream, the second
        /// gets one, and the second check then also succeeds and calls createStream on the first
        /// cell again.
        /// </summary>
        public void composeStream()
        {
            if (GridManager.Instance().m_grids[m_piece1.x,m_piece1.y].haveStream())
            {
                GridManager.Instance().m_grids[m_piece2.x,m_piece2.y].createStream();
            }
            
            if (GridManager.Instance().m_grids[m_piece2.x,m_piece2.y].haveStream())
            {
                GridManager.Instance().m_grids[m_piece1.x,m_piece1.y].createStream();
            }
        }

        /// <summary>
        /// Schedules a crush of whatever piece is highest on cell (x, y); the cell is read again
        /// when the delay elapses, so the piece there at that moment is the one crushed, and
        /// nothing happens if the cell is empty by then.
        /// </summary>
        public void delayedCrushHighestPiece(int delay, int x, int y)
        {
            FrameScheduler.Instance().add(delay, () =>
            {
                if (GridManager.Instance().m_grids[x, y].getHighestPiece() != null)
                {
                    GridManager.Instance().m_grids[x, y].getHighestPiece().onCrush("Special");
                }
            });
        }

        /// <summary>
        /// Like delayedCrushHighestPiece but targets the middle piece, and sets moveable back to
        /// true first, undoing the moveable = false that the sendEventBomb* methods apply when they
        /// schedule these crushes.
        /// </summary>
        public void delayedCrushPiece(int delay, int x, int y)
        {
            FrameScheduler.Instance().add(delay, () =>
            {
                if (GridManager.Instance().m_grids[x, y].middlePiece != null)
                {
                    GridManager.Instance().m_grids[x, y].middlePiece.moveable = true;
                    GridManager.Instance().m_grids[x, y].middlePiece.onCrush("Special");
                }
            });
        }

        /// <summary>
        /// Handles every pair in which either piece is a bomb, one branch per partner type; the
        /// branches are separate ifs, so each whose test holds runs. On boss levels each piece is
        /// scored from its own specialScore times a factor, truncated by the int cast (specialScore
        /// 100 gives 150 at 1.5 and 250 at 2.5); on other levels one fixed constant is credited at
        /// the second piece's cell with an empty color.
        /// </summary>
        public void findBombCombian()
        {
            if (m_specialType1 == "bomb" || m_specialType2 == "bomb")
            {
                if (m_specialType1 == "striped")
                {
                    // With the bomb, the striped piece itself fires through onBomb; in boss
                    // scoring the striped piece earns 1.5 times its specialScore and its partner
                    // 2.5 times.
                    m_piece1.onBomb();
                    
                    // Boss levels are recognised by the type string of the level config.
                    if(GridManager.Instance().getLevelConfig().getType() == "boss")
                    {
                        // str holds the piece color, the constant "3" and the cell coordinates as
                        // strings, the layout every addScore call in this class uses; the non-boss
                        // calls leave the color empty.
                        string[] str = new string[]{m_piece1.pieceColor,"3",m_piece1.x.ToString(),m_piece1.y.ToString()};
                        GridManager.Instance().targetManager.addScore((int)(m_piece1.specialScore*1.5f), str);
                        str = new string[]{m_piece2.pieceColor,"3",m_piece2.x.ToString(),m_piece2.y.ToString()};
                        GridManager.Instance().targetManager.addScore((int)(m_piece2.specialScore*2.5f), str);
                    }
                    else
                    {
                        string[] str = new string[]{string.Empty,"3",m_piece2.x.ToString(),m_piece2.y.ToString()};
                        GridManager.Instance().targetManager.addScore(Constants.score_combian_striped_bomb, str);
                    }
                }

                if (m_specialType2 == "striped")
                {
                    m_piece2.onBomb();
                    
                    if(GridManager.Instance().getLevelConfig().getType() == "boss")
                    {
                        string[] str = new string[]{m_piece1.pieceColor,"3",m_piece1.x.ToString(),m_piece1.y.ToString()};
                        GridManager.Instance().targetManager.addScore((int)(m_piece1.specialScore*2.5f), str);
                        str = new string[]{m_piece2.pieceColor,"3",m_piece2.x.ToString(),m_piece2.y.ToString()};
                        GridManager.Instance().targetManager.addScore((int)(m_piece2.specialScore*1.5f), str);
                    }
                    else
                    {
                        string[] str = new string[]{string.Empty,"3",m_piece2.x.ToString(),m_piece2.y.ToString()};
                        GridManager.Instance().targetManager.addScore(Constants.score_combian_striped_bomb, str);
                    }
                }

                // 铁栅栏上的DigitalBomb与InternetCafe的超级方块A组合（超级方块A被放置在铁栅栏的位置）
                if(m_specialType1 == "digitalBomb")
                {
                    // The partner of the digital bomb goes first because sendEventBombDigitalBomb
                    // casts its first argument to Rainbow and gives it the digital bomb's color
                    // before crushing it.
                    sendEventBombDigitalBomb(m_piece2, m_piece1);
                }
                if(m_specialType2 == "digitalBomb")
                {
                    sendEventBombDigitalBomb(m_piece1, m_piece2);
                }

                // 铁栅栏上的CrystalBall与InternetCafe的超级方块C组合（超级方块C被放置在铁栅栏的位置）
                if(m_specialType1 == "crystalBall")
                {
                    // Same argument order as the digital bomb case: the partner is cast to Rainbow
                    // and takes the crystal ball's color.
                    sendEventBombCrystallBall(m_piece2, m_piece1);
                }
                if(m_specialType2 == "crystalBall")
                {
                    sendEventBombCrystallBall(m_piece1, m_piece2);
                }

                if (m_specialType1 == "wrapped")
                {
                    // The partner goes first as the bomb and the wrapped piece second; boss
                    // scoring gives the wrapped piece 2 times and its partner 2.5 times its
                    // specialScore.
                    sendEventBombWrapped(m_piece2, m_piece1);
                    
                    if(GridManager.Instance().getLevelConfig().getType() == "boss")
                    {
                        string[] str = new string[]{m_piece1.pieceColor,"3",m_piece1.x.ToString(),m_piece1.y.ToString()};
                        GridManager.Instance().targetManager.addScore((int)(m_piece1.specialScore*2), str);
                        str = new string[]{m_piece2.pieceColor,"3",m_piece2.x.ToString(),m_piece2.y.ToString()};
                        GridManager.Instance().targetManager.addScore((int)(m_piece2.specialScore*2.5f), str);
                    }
                    else
                    {
                        string[] str = new string[]{string.Empty,"3",m_piece2.x.ToString(),m_piece2.y.ToString()};
                        GridManager.Instance().targetManager.addScore(Constants.score_combian_wrapped_bomb, str);
                    }
                }

                if (m_specialType2 == "wrapped")
                {
                    sendEventBombWrapped(m_piece1, m_piece2);
                    
                    if(GridManager.Instance().getLevelConfig().getType() == "boss")
                    {
                        string[] str = new string[]{m_piece1.pieceColor,"3",m_piece1.x.ToString(),m_piece1.y.ToString()};
                        GridManager.Instance().targetManager.addScore((int)(m_piece1.specialScore*2.5f), str);
                        str = new string[]{m_piece2.pieceColor,"3",m_piece2.x.ToString(),m_piece2.y.ToString()};
                        GridManager.Instance().targetManager.addScore((int)(m_piece2.specialScore*2), str);
                    }
                    else
                    {
                        string[] str = new string[]{string.Empty,"3",m_piece2.x.ToString(),m_piece2.y.ToString()};
                        GridManager.Instance().targetManager.addScore(Constants.score_combian_wrapped_bomb, str);
                    }
                }

                if (m_specialType1 == "xshape")
                {
                    // There is no boss branch for this pair; the fixed constant is credited on
                    // every level type.
                    sendEventBombXshape(m_piece2, m_piece1);
                    
                    string[] str = new string[]{string.Empty,"3",m_piece2.x.ToString(),m_piece2.y.ToString()};
                    GridManager.Instance().targetManager.addScore(Constants.score_combian_xshape_bomb, str);
                }

                if (m_specialType2 == "xshape")
                {
                    sendEventBombXshape(m_piece1, m_piece2);
                    
                    string[] str = new string[]{string.Empty,"3",m_piece2.x.ToString(),m_piece2.y.ToString()};
                    GridManager.Instance().targetManager.addScore(Constants.score_combian_xshape_bomb, str);
                }

                if (m_specialType1 == "bomb" && m_specialType2 == "bomb")
                {
                    // Bomb with bomb: both pieces skip their own effect, and dropLock stays set
                    // until the double-bomb effect finishes, when the callback crushes both and
                    // clears the board through sendEventAllCrush.
                    m_piece1.noEffect = true;
                    m_piece2.noEffect = true;
                    GridManager.Instance().dropLock = true;

                    Vector3 pos1 = Common.getPiecePosition(m_piece1.x, m_piece1.y);
                    Vector3 pos2 = Common.getPiecePosition(m_piece2.x, m_piece2.y);
                    // The effect plays halfway between the two cells, for example positions (0, 0,
                    // 0) and (2, 1, 0) give (1, 0.5, 0).
                    Vector3 posEffect = new Vector3((pos1.x + pos2.x) / 2, (pos1.y + pos2.y) / 2, (pos1.z + pos2.z) / 2);
                    
                    // The callback reads m_piece1 and m_piece2 when the effect ends, and
                    // sendEventAllCrush measures its delays from m_piece2.
                    EffectManager.playDoubleBombEffect(posEffect, () =>
                    {
                        m_piece1.onCrush("Special");
                        m_piece2.onCrush("Special");
                        sendEventAllCrush(1);

                        // dropLock is cleared only here, so drops stay blocked for the whole
                        // double-bomb effect.
                        GridManager.Instance().dropLock = false;
                    });
                    
                    if(GridManager.Instance().getLevelConfig().getType() == "boss")
                    {
                        string[] str = new string[]{m_piece1.pieceColor,"3",m_piece1.x.ToString(),m_piece1.y.ToString()};
                        GridManager.Instance().targetManager.addScore((int)(m_piece1.specialScore*2.5f), str);
                        str = new string[]{m_piece2.pieceColor,"3",m_piece2.x.ToString(),m_piece2.y.ToString()};
                        GridManager.Instance().targetManager.addScore((int)(m_piece2.specialScore*2.5f), str);
                    }
                    else
                    {
                        string[] str = new string[]{string.Empty,"3",m_piece2.x.ToString(),m_piece2.y.ToString()};
                        GridManager.Instance().targetManager.addScore(Constants.score_combian_bomb_bomb, str);
                    }
                }

                // For bomb with coloring this method only adds score; none of its branches
                // triggers an action for that pair.
                if (m_specialType1 == "coloring" || m_specialType2 == "coloring")
                {
                    string[] str = new string[]{string.Empty,"3",m_piece2.x.ToString(),m_piece2.y.ToString()};
                    GridManager.Instance().targetManager.addScore(Constants.score_combian_bomb_coloring, str);
                }

                if (m_specialType1 == "fish")
                {
                    // A fish paired with the bomb fires through its own onBomb; boss scoring gives
                    // the fish 1.5 times and its partner 2.5 times its specialScore.
                    m_piece1.onBomb();
                    
                    if(GridManager.Instance().getLevelConfig().getType() == "boss")
                    {
                        string[] str = new string[]{m_piece1.pieceColor,"3",m_piece1.x.ToString(),m_piece1.y.ToString()};
                        GridManager.Instance().targetManager.addScore((int)(m_piece1.specialScore*1.5f), str);
                        str = new string[]{m_piece2.pieceColor,"3",m_piece2.x.ToString(),m_piece2.y.ToString()};
                        GridManager.Instance().targetManager.addScore((int)(m_piece2.specialScore*2.5f), str);
                    }
                    else
                    {
                        string[] str = new string[]{string.Empty,"3",m_piece2.x.ToString(),m_piece2.y.ToString()};
                        GridManager.Instance().targetManager.addScore(Constants.score_combian_fish_bomb, str);
                    }
                }

                if (m_specialType2 == "fish")
                {
                    m_piece2.onBomb();
                    
                    if(GridManager.Instance().getLevelConfig().getType() == "boss")
                    {
                        string[] str = new string[]{m_piece1.pieceColor,"3",m_piece1.x.ToString(),m_piece1.y.ToString()};
                        GridManager.Instance().targetManager.addScore((int)(m_piece1.specialScore*2.5f), str);
                        str = new string[]{m_piece2.pieceColor,"3",m_piece2.x.ToString(),m_piece2.y.ToString()};
                        GridManager.Instance().targetManager.addScore((int)(m_piece2.specialScore*1.5f), str);
                    }
                    else
                    {
                        string[] str = new string[]{string.Empty,"3",m_piece2.x.ToString(),m_piece2.y.ToString()};
                        GridManager.Instance().targetManager.addScore(Constants.score_combian_fish_bomb, str);
                    }
                }
            }
        }

        /// <summary>
        /// Handles coloring paired with striped, wrapped, xshape or fish, passing the coloring
        /// piece as the first argument of the matching sendEventBomb* call and the other special as
        /// the second. When the two colors differ the effect runs twice: first for the special's
        /// own color, then after the special is recolored to the coloring piece's color. For
        /// example a red striped piece swapped with a blue coloring piece targets red pieces and
        /// then blue ones.
        /// </summary>
        public void findColoringCombian()
        {
            if (m_specialType1 == "coloring" || m_specialType2 == "coloring")
            {
                if (m_specialType1 == "striped")
                {
                    if (m_piece1.pieceColor != m_piece2.pieceColor)
                    {
                        sendEventBombStriped(m_piece2, m_piece1);

                        // Recoloring before the second call matters because sendEventBombStriped
                        // reads the striped piece's pieceColor to choose its targets; the second
                        // call also runs onCrush on the coloring piece again.
                        m_piece1.pieceColor = m_piece2.pieceColor;
                        sendEventBombStriped(m_piece2, m_piece1);
                    }
                    else
                    {
                        sendEventBombStriped(m_piece2, m_piece1);
                    }

                    string[] str = new string[]{string.Empty,"3",m_piece2.x.ToString(),m_piece2.y.ToString()};
                    GridManager.Instance().targetManager.addScore(Constants.score_combian_striped_coloring, str);
                }

                if (m_specialType2 == "striped")
                {
                    if (m_piece1.pieceColor != m_piece2.pieceColor)
                    {
                        sendEventBombStriped(m_piece1, m_piece2);

                        // Mirror of the branch above with the roles of the two pieces swapped.
                        m_piece2.pieceColor = m_piece1.pieceColor;
                        sendEventBombStriped(m_piece1, m_piece2);
                    }
                    else
                    {
                        sendEventBombStriped(m_piece1, m_piece2);
                    }
                    
                    string[] str = new string[]{string.Empty,"3",m_piece2.x.ToString(),m_piece2.y.ToString()};
                    GridManager.Instance().targetManager.addScore(Constants.score_combian_striped_coloring, str);
                }

                if (m_specialType1 == "wrapped")
                {
                    if (m_piece1.pieceColor != m_piece2.pieceColor)
                    {
                        sendEventBombWrapped(m_piece2, m_piece1);

                        // Same two-pass order as the striped branch, using sendEventBombWrapped.
                        m_piece1.pieceColor = m_piece2.pieceColor;
                        sendEventBombWrapped(m_piece2, m_piece1);
                    }
                    else
                    {
                        sendEventBombWrapped(m_piece2, m_piece1);
                    }
                    
                    string[] str = new string[]{string.Empty,"3",m_piece2.x.ToString(),m_piece2.y.ToString()};
                    GridManager.Instance().targetManager.addScore(Constants.score_combian_wrapped_coloring, str);
                }
                
                if (m_specialType2 == "wrapped")
                {
                    if (m_piece1.pieceColor != m_piece2.pieceColor)
                    {
                        sendEventBombWrapped(m_piece1, m_piece2);

                        m_piece2.pieceColor = m_piece1.pieceColor;
                        sendEventBombWrapped(m_piece1, m_piece2);
                    }
                    else
                    {
                        sendEventBombWrapped(m_piece1, m_piece2);
                    }
                    
                    string[] str = new string[]{string.Empty,"3",m_piece2.x.ToString(),m_piece2.y.ToString()};
                    GridManager.Instance().targetManager.addScore(Constants.score_combian_wrapped_coloring, str);
                }

                if (m_specialType1 == "xshape")
                {
                    if (m_piece1.pieceColor != m_piece2.pieceColor)
                    {
                        sendEventBombXshape(m_piece2, m_piece1);
                        
                        // Same two-pass order, using sendEventBombXshape.
                        m_piece1.pieceColor = m_piece2.pieceColor;
                        sendEventBombXshape(m_piece2, m_piece1);
                    }
                    else
                    {
                        sendEventBombXshape(m_piece2, m_piece1);
                    }
                    
                    string[] str = new string[]{string.Empty,"3",m_piece2.x.ToString(),m_piece2.y.ToString()};
                    GridManager.Instance().targetManager.addScore(Constants.score_combian_xshape_coloring, str);
                }
                
                if (m_specialType2 == "xshape")
                {
                    if (m_piece1.pieceColor != m_piece2.pieceColor)
                    {
                        sendEventBombXshape(m_piece1, m_piece2);

                        m_piece2.pieceColor = m_piece1.pieceColor;
                        sendEventBombXshape(m_piece1, m_piece2);
                    }
                    else
                    {
                        sendEventBombXshape(m_piece1, m_piece2);
                    }
                    
                    string[] str = new string[]{string.Empty,"3",m_piece2.x.ToString(),m_piece2.y.ToString()};
                    GridManager.Instance().targetManager.addScore(Constants.score_combian_xshape_coloring, str);
                }

                if (m_specialType1 == "fish")
                {
                    if (m_piece1.pieceColor != m_piece2.pieceColor)
                    {
                        // sendEventBombFish crushes the stored m_piece1 and m_piece2 rather than
                        // its arguments, so each pass crushes both swapped pieces.
                        sendEventBombFish(m_piece2, m_piece1);

                        m_piece1.pieceColor = m_piece2.pieceColor;
                        sendEventBombFish(m_piece2, m_piece1);
                    }
                    else
                    {
                        sendEventBombFish(m_piece2, m_piece1);
                    }
                    
                    string[] str = new string[]{string.Empty,"3",m_piece2.x.ToString(),m_piece2.y.ToString()};
                    GridManager.Instance().targetManager.addScore(Constants.score_combian_fish_coloring, str);
                }

                if (m_specialType2 == "fish")
                {
                    if (m_piece1.pieceColor != m_piece2.pieceColor)
                    {
                        sendEventBombFish(m_piece1, m_piece2);

                        m_piece2.pieceColor = m_piece1.pieceColor;
                        sendEventBombFish(m_piece1, m_piece2);
                    }
                    else
                    {
                        sendEventBombFish(m_piece1, m_piece2);
                    }
                    
                    string[] str = new string[]{string.Empty,"3",m_piece2.x.ToString(),m_piece2.y.ToString()};
                    GridManager.Instance().targetManager.addScore(Constants.score_combian_fish_coloring, str);
                }
            }
        }

        /// <summary>
        /// Fish with fish crushes both pieces; fish with striped crushes only the striped piece.
        /// Pairs of fish with bomb or coloring are handled by findBombCombian and
        /// findColoringCombian, which goSpecialCrush also runs.
        /// </summary>
        public void findCombianFish()
        {
            if (m_specialType1 == "fish" || m_specialType2 == "fish")
            {
                if (m_specialType1 == "fish" && m_specialType2 == "fish")
                {
                    m_piece1.onCrush("Special");
                    m_piece2.onCrush("Special");
                }
                else
                {
                    if (m_specialType1 == "striped")
                    {
                        m_piece1.onCrush("Special");
                    }

                    if (m_specialType2 == "striped")
                    {
                        m_piece2.onCrush("Special");
                    }
                }
            }
        }

        public void findDoubleColoring()
        {
            if (m_specialType1 == "coloring" && m_specialType2 == "coloring")
            {
            }
        }
        
        /// <summary>
        /// Wrapped with wrapped: the second piece blasts with radius 2 now and again later through
        /// addDelayedSpecialPiece, while the first piece is simply crushed.
        /// </summary>
        public void findDoubleWrapped()
        {
            if (m_specialType1 == "wrapped" && m_specialType2 == "wrapped")
            {
                m_piece1.noEffect = true;
                m_piece2.noEffect = true;

                m_piece1.needSecondEffect = false;
                m_piece2.needSecondEffect = false;

                // isCrushing is raised only around the synchronous round event and lowered
                // straight after, so the piece is not left marked as crushing before its delayed
                // second blast.
                m_piece2.isCrushing = true;
                SendEvent.sendEventToRound(m_piece2.x, m_piece2.y, 2, "Wrapped", m_piece2.pieceColor, m_piece2.haveStream);
                EffectManager.playDoubleWrappedEffect(Common.getPiecePosition(m_piece2.x, m_piece2.y));
                m_piece2.isCrushing = false;
                m_piece1.onCrush("normal");

                // The second piece's effect object goes back to the pool and is replaced by the
                // effect at index 1 of its PieceTable entry, parented to the piece's GameObject so
                // it follows the piece until the delayed blast. The direct casts throw if the
                // piece is not a Wrapped.
                TSingleton<PrefabPoolManager>.Singleton.DespawnObject(((Wrapped) m_piece2).effect, PREFAB_TYPE.EFFECT);
                ((Wrapped) m_piece2).effect =
                    EffectManager.initEffectByName(
                        EffectManager.getFileNameFromPieceEffctTable(
                            (PIECE_EFFCT_TYPE)TSingleton<TableDB>.Singleton.PieceTable[((Wrapped) m_piece2).fixed_type].m_PieceEffect[1]));
                ((Wrapped) m_piece2).effect.transform.position = m_piece2.getGameObject().transform.position;
                ((Wrapped) m_piece2).effect.transform.SetParent(m_piece2.getGameObject().transform);

                // The delayed blast reads the stream from the piece's current grid, while the
                // first blast used the piece's own haveStream value.
                SpecialPiece.addDelayedSpecialPiece(m_piece2, () =>
                {
                    SendEvent.sendEventToRound(m_piece2.x, m_piece2.y, 2, "Wrapped", m_piece2.pieceColor, m_piece2.getGrid().haveStream());
                    EffectManager.playDoubleWrappedEffect(Common.getPiecePosition(m_piece2.x, m_piece2.y));
                });

                // Boss scoring gives each wrapped piece twice its specialScore.
                if(GridManager.Instance().getLevelConfig().getType() == "boss")
                {
                    string[] str = new string[]{m_piece1.pieceColor,"3",m_piece1.x.ToString(),m_piece1.y.ToString()};
                    GridManager.Instance().targetManager.addScore((int)(m_piece1.specialScore*2), str);
                    str = new string[]{m_piece2.pieceColor,"3",m_piece2.x.ToString(),m_piece2.y.ToString()};
                    GridManager.Instance().targetManager.addScore((int)(m_piece2.specialScore*2), str);
                }
                else
                {
                    string[] str = new string[]{string.Empty,"3",m_piece2.x.ToString(),m_piece2.y.ToString()};
                    GridManager.Instance().targetManager.addScore(Constants.score_combian_wrapped_wrapped, str);
                }
            }
        }

        /// <summary>
        /// Single special: crushes the striped piece; when the first piece is not striped, the
        /// second is crushed without a further check.
        /// </summary>
        private void findFourStriped()
        {
            if (m_specialType1 == "striped" || m_specialType2 == "striped")
            {
                if (m_specialType1 == "striped")
                {
                    m_piece1.onCrush("normal");
                }
                else
                {
                    m_piece2.onCrush("normal");
                }
            }
        }

        /// <summary>
        /// Same pattern as findFourStriped for a lone fish.
        /// </summary>
        private void fingFourFish()
        {
            if (m_specialType1 == "fish" || m_specialType2 == "fish")
            {
                if (m_specialType1 == "fish")
                {
                    m_piece1.onCrush("normal");
                }
                else
                {
                    m_piece2.onCrush("normal");
                }
            }
        }

        /// <summary>
        /// Single bomb swapped with a plain piece: the bomb, taken as a Rainbow, gets the partner's
        /// color as crushColor before it is crushed. Both as-casts must succeed, since a piece of
        /// another class yields null and the assignment then throws.
        /// </summary>
        private void findSingleBomb()
        {
            if (m_specialType1 == "bomb" || m_specialType2 == "bomb")
            {
                if (m_specialType1 == "bomb")
                {
                    (m_piece1 as Rainbow).crushColor = (m_piece2 as NormalPiece).pieceColor;
                    m_piece1.onCrush("normal");
                }
                else
                {
                    (m_piece2 as Rainbow).crushColor = (m_piece1 as NormalPiece).pieceColor;
                    m_piece2.onCrush("normal");
                }
            }
        }

        /// <summary>
        /// Same pattern for a coloring piece, which takes the partner's color as searchColor.
        /// </summary>
        private void findSingleColoring()
        {
            if (m_specialType1 == "coloring" || m_specialType2 == "coloring")
            {
                if (m_specialType1 == "coloring")
                {
                    (m_piece1 as Coloring).searchColor = (m_piece2 as NormalPiece).pieceColor;
                    m_piece1.onCrush("normal");
                }
                else
                {
                    (m_piece2 as Coloring).searchColor = (m_piece1 as NormalPiece).pieceColor;
                    m_piece2.onCrush("normal");
                }
            }
        }

        /// <summary>
        /// Striped with wrapped: three adjacent columns and three adjacent rows through the second
        /// piece are fired, then both pieces are crushed. Boss scoring gives the striped piece 1.5
        /// and the wrapped piece 2 times its specialScore, whichever position each holds.
        /// </summary>
        public void findStripedWrapped()
        {
            if ((m_specialType1 == "striped" && m_specialType2 == "wrapped") ||
                (m_specialType1 == "wrapped" && m_specialType2 == "striped")
            )
            {
                m_piece1.noEffect = true;
                m_piece2.noEffect = true;

                m_piece1.needSecondEffect = false;
                m_piece2.needSecondEffect = false;
                
                // Column events go first, then row events; the centre is always m_piece2,
                // whichever of the two was striped.
                sendEventStripedColumnAndRow(true, m_piece2);
                sendEventStripedColumnAndRow(false, m_piece2);
                
                m_piece1.onCrush("normal");
                m_piece2.onCrush("normal");
                
                if(GridManager.Instance().getLevelConfig().getType() == "boss")
                {
                    string[] str = new string[]{m_piece1.pieceColor,"3",m_piece1.x.ToString(),m_piece1.y.ToString()};
                    GridManager.Instance().targetManager.addScore((int)(m_piece1.specialScore*(m_specialType1 == "striped" ? 1.5f : 2)), str);
                    str = new string[]{m_piece2.pieceColor,"3",m_piece2.x.ToString(),m_piece2.y.ToString()};
                    GridManager.Instance().targetManager.addScore((int)(m_piece2.specialScore*(m_specialType2 == "striped" ? 1.5f : 2)), str);
                }
                else
                {
                    string[] str = new string[]{string.Empty,"3",m_piece2.x.ToString(),m_piece2.y.ToString()};
                    GridManager.Instance().targetManager.addScore(Constants.score_combian_striped_wrapped, str);
                }
            }
        }

        /// <summary>
        /// Striped with xshape: one column, one row and one X pattern, all through the second
        /// piece, then both pieces are crushed and effects play; the score is always the fixed
        /// constant.
        /// </summary>
        private void findStripedXshape()
        {
            if ((m_specialType1 == "striped" && m_specialType2 == "xshape") ||
                (m_specialType1 == "xshape" && m_specialType2 == "striped")
            )
            {	
                m_piece1.noEffect = true;
                m_piece2.noEffect = true;

                SendEvent.sendEventToColumn(m_piece2.x, m_piece2.y, "Striped");
                SendEvent.sendEventToRow(m_piece2.x, m_piece2.y, "Striped");
                SendEvent.sendEventToX(m_piece2.x, m_piece2.y, "Xshape", m_piece2.pieceColor);

                m_piece1.onCrush("normal");
                m_piece2.onCrush("normal");

                string[] str = new string[]{string.Empty,"3",m_piece2.x.ToString(),m_piece2.y.ToString()};
                GridManager.Instance().targetManager.addScore((int)Constants.score_combian_striped_xshape, str);
                
                EffectManager.playStripedEffect(Common.getPiecePosition(m_piece2.x,m_piece2.y),true,1);
                EffectManager.playStripedEffect(Common.getPiecePosition(m_piece2.x,m_piece2.y),false,1);
                EffectManager.playXshapeEffect(Common.getPiecePosition(m_piece2.x,m_piece2.y),true);
                EffectManager.playXshapeEffect(Common.getPiecePosition(m_piece2.x,m_piece2.y),false);
            }
        }

        // 条纹和超级方块A组合时让他们同时出发 
        private void findStripedDigital()
        {
            if((m_specialType1 == "striped" && m_specialType2 == "digitalBomb") 
                || (m_specialType1 == "digitalBomb" && m_specialType2 == "striped") )
            {
                m_piece1.onCrush("normal");
                m_piece2.onCrush("normal");
            }
        }

        // 条纹和超级方块C组合时让他们同时出发 
        private void findStripedBall()
        {
            if((m_specialType1 == "striped" && m_specialType2 == "crystalBall") 
                || (m_specialType1 == "crystalBall" && m_specialType2 == "striped") )
            {
                m_piece1.onCrush("normal");
                m_piece2.onCrush("normal");
            }
        }

        /// <summary>
        /// Only the first piece's onBomb is called, and this method does not crush the second
        /// piece. Boss scoring gives each piece 1.5 times its specialScore.
        /// </summary>
        private void findTwoStriped()
        {
            if (m_specialType1 == "striped" && m_specialType2 == "striped")
            {
                m_piece1.onBomb();
                
                if(GridManager.Instance().getLevelConfig().getType() == "boss")
                {
                    string[] str = new string[]{m_piece1.pieceColor,"3",m_piece1.x.ToString(),m_piece1.y.ToString()};
                    GridManager.Instance().targetManager.addScore((int)(m_piece1.specialScore*1.5f), str);
                    str = new string[]{m_piece2.pieceColor,"3",m_piece2.x.ToString(),m_piece2.y.ToString()};
                    GridManager.Instance().targetManager.addScore((int)(m_piece2.specialScore*1.5f), str);
                }
                else
                {
                    string[] str = new string[]{string.Empty,"3",m_piece2.x.ToString(),m_piece2.y.ToString()};
                    GridManager.Instance().targetManager.addScore(Constants.score_combian_striped_striped, str);
                }
            }
        }

        /// <summary>
        /// Xshape with wrapped: the second piece fires an X plus a radius-1 round event now and
        /// again later, while the first is crushed at once.
        /// </summary>
        public void findWrappedXshape()
        {
            if ((m_specialType1 == "xshape" && m_specialType2 == "wrapped") ||
                (m_specialType1 == "wrapped" && m_specialType2 == "xshape")
            )
            {	
                m_piece1.noEffect = true;
                m_piece2.noEffect = true;

                m_piece1.needSecondEffect = false;
                m_piece2.needSecondEffect = false;

                m_piece2.isCrushing = true;
                sendEventWrappedXshape(m_piece2);
                m_piece2.isCrushing = false;
                m_piece1.onCrush("Special");

                // When the delayed callback runs, the second piece is crushed first and then fires
                // its pattern again from its position at that moment.
                SpecialPiece.addDelayedSpecialPiece(m_piece2, () =>
                {
                    m_piece2.isCrushing = false;
                    m_piece2.onCrush("Special");

                    sendEventWrappedXshape(m_piece2);
                });

                string[] str = new string[]{string.Empty,"3",m_piece2.x.ToString(),m_piece2.y.ToString()};
                GridManager.Instance().targetManager.addScore(Constants.score_combian_xshape_wrapped, str);
            }
        }

        /// <summary>
        /// Xshape with xshape fires X events from the second piece's cell and from the neighbours
        /// given by the first four entries of Constants.direction_offset, five centres in all, then
        /// crushes both pieces.
        /// </summary>
        public void findXshapeXshape()
        {
            if (m_specialType1 == "xshape" && m_specialType2 == "xshape")
            {
                m_piece1.noEffect = true;
                m_piece2.noEffect = true;

                m_piece1.needSecondEffect = false;
                m_piece2.needSecondEffect = false;

                for (int i = 0; i < 5; i++)
                {
                    Point pos = new Point(m_piece2.x, m_piece2.y);
                    // The fifth pass (i == 4) keeps the unshifted position, so the centre cell is
                    // covered too.
                    if (i < 4)
                    {
                        pos += Constants.direction_offset[i];
                    }
                    
                    SendEvent.sendEventToX(pos.x, pos.y, "Xshape", m_piece2.pieceColor);
                    EffectManager.playXshapeEffect(Common.getPiecePosition(pos.x, pos.y),true);
                    EffectManager.playXshapeEffect(Common.getPiecePosition(pos.x, pos.y),false);
                }
                
                m_piece1.onCrush("Special");
                m_piece2.onCrush("Special");

                string[] str = new string[]{string.Empty,"3",m_piece2.x.ToString(),m_piece2.y.ToString()};
                GridManager.Instance().targetManager.addScore(Constants.score_combian_xshape_xshape, str);
            }
        }
        /// <summary>
        /// Classifies a swap. Only three cases are examined: a piece named bomb when neither piece
        /// is an obstacle, a piece named striped, or a piece named fish; any other pair leaves the
        /// count at 0. Each matching block stores both pieces, records each special name and adds
        /// to the count. The counter is not reset between blocks, so a pair that matches two
        /// blocks, such as bomb with striped, counts its specials once per block and ends above 2.
        /// </summary>
        public void getSpecialTypes(BasePiece from, BasePiece to)
        {
            // Clears the previous swap's types and count; the piece fields are overwritten only
            // when a block matches.
            resetVars();

            // Counts specials from the one-list; it is local, so it starts at zero on each call.
            int special_1_count = 0;

            if (from != null && to != null)
            {
                if (from.name == "bomb" || to.name == "bomb")
                {
                    // Only the bomb block checks for obstacles; the striped and fish blocks accept
                    // any partner.
                    if (!Common.isStringAObstacle(from.name) && !Common.isStringAObstacle(to.name))
                    {
                        m_piece1 = from;
                        m_piece2 = to;

                        if (m_speciallistAll.Contains(from.name))
                        {
                            m_specialType1 = from.name;
                            m_specialCount++;
                            
                            if (m_speciallistOne.Contains(from.name))
                            {
                                special_1_count++;
                            }
                        }

                        if (m_speciallistAll.Contains(to.name))
                        {
                            m_specialType2 = to.name;
                            m_specialCount++;
                            
                            if (m_speciallistOne.Contains(to.name))
                            {
                                special_1_count++;
                            }
                        }

                        // Example: a striped piece swapped with a piece whose name is not in the
                        // special list gives count 1 and, because striped is in the one-list, a
                        // one-list count of 1, so the swap is kept as a single special.
                        if (m_specialCount == 1 && special_1_count == 0)
                        {
                            resetVars();
                        }
                    }
                }

                if (from.name == "striped" || to.name == "striped")
                {
                    m_piece1 = from;
                    m_piece2 = to;

                    if (m_speciallistAll.Contains(from.name))
                    {
                        m_specialType1 = from.name;
                        m_specialCount++;
                        
                        if (m_speciallistOne.Contains(from.name))
                        {
                            special_1_count++;
                        }
                    }

                    if (m_speciallistAll.Contains(to.name))
                    {
                        m_specialType2 = to.name;
                        m_specialCount++;
                        
                        if (m_speciallistOne.Contains(to.name))
                        {
                            special_1_count++;
                        }
                    }

                    if (m_specialCount == 1 && special_1_count == 0)
                    {
                        resetVars();
                    }
                }

                if (from.name == "fish" || to.name == "fish")
                {
                    m_piece1 = from;
                    m_piece2 = to;

                    if (m_speciallistAll.Contains(from.name))
                    {
                        m_specialType1 = from.name;
                        m_specialCount++;
                        if (m_speciallistOne.Contains(from.name))
                        {
                            special_1_count++;
                        }
                    }

                    if (m_speciallistAll.Contains(to.name))
                    {
                        m_specialType2 = to.name;
                        m_specialCount++;
                        
                        if (m_speciallistOne.Contains(to.name))
                        {
                            special_1_count++;
                        }
                    }

                    if (m_specialCount == 1 && special_1_count == 0)
                    {
                        resetVars();
                    }
                }
            }
        }

        /// <summary>
        /// Runs the effects of the swap classified by getSpecialTypes. Streams are merged first, so
        /// effects that later read haveStream on either cell see the combined state. A count of 1
        /// runs the four single-special handlers, and any other count runs every combination
        /// handler in the order shown, each testing the types itself.
        /// </summary>
        public void goSpecialCrush()
        {
                composeStream();
                // A count of 0 also reaches the else branch, but with empty types no handler's
                // test matches.
                if (m_specialCount == 1)
                {
                    findFourStriped();
                    findSingleBomb();
                    findSingleColoring();
                    fingFourFish();
                }
                else
                {
                    // 条纹和超级方块C组合时让他们同时出发 
                    findStripedBall();

                    // 条纹和超级方块A组合时让他们同时出发 
                    findStripedDigital();
                    
                    findTwoStriped();
    
                    findStripedXshape();
    
                    findStripedWrapped();
    
                    findWrappedXshape();
    
                    findDoubleWrapped();
    
                    findBombCombian();
    
                    findDoubleColoring();
    
                    findCombianFish();
    
                    findColoringCombian();
    
                    findXshapeXshape();
                }

                // Clears types and count whether or not any handler acted, so a repeat call
                // without a new getSpecialTypes does nothing beyond composeStream.
                resetVars();
        }

        /// <summary>
        /// True after getSpecialTypes has found at least one special and until goSpecialCrush or
        /// resetVars clears the count.
        /// </summary>
        public bool haveSpecialInExchange()
        {
            return m_specialCount > 0;
        }

        /// <summary>
        /// ToList copies both sources, so later changes to Constants.special_pieces do not reach
        /// these lists.
        /// </summary>
        private void initSpecialList() {
            m_speciallistOne = m_speciallistOneArray.ToList<string>();
            m_speciallistAll = Constants.special_pieces.ToList<string>();
        }
        
        /// <summary>
        /// Clears only the type strings and the count; m_piece1 and m_piece2 keep the last pair.
        /// </summary>
        public void resetVars()
        {
            m_specialCount = 0;
            m_specialType1 = string.Empty;
            m_specialType2 = string.Empty;
        }

        /// <summary>
        /// Clears the whole board outward from the second swapped piece: each enabled cell's
        /// highest piece is crushed after 4 ticks per step of Manhattan distance from m_piece2. A
        /// fixed 40 ticks after the call the main state machine switches to
        /// MainState_CheckAndCrush.
        /// </summary>
        public void sendEventAllCrush(int hp)
        {
            m_piece1.noEffect = true;
            m_piece2.noEffect = true;

            var gridManager = GridManager.Instance();
            // The outer index runs to getColumn() and the inner to getRow(), and they index
            // m_grids[row, col] in the same x, y order used with piece coordinates elsewhere.
            for (int row = 0; row < gridManager.getLevelConfig().getColumn(); row++)
            {
                for (int col = 0; col < gridManager.getLevelConfig().getRow(); col++)
                {
                    if (GridManager.Instance().m_grids[row, col].enabled)
                    {
                        if (GridManager.Instance().m_grids[row, col].getHighestPiece() != null)
                        {
                            // A cell whose middle piece has pieceColor bomb keeps that piece; only
                            // a top piece covering it is crushed.
                            if (GridManager.Instance().m_grids[row, col].middlePiece.pieceColor == "bomb")
                            {
                                if (GridManager.Instance().m_grids[row, col].topPiece != null)
                                {
                                    BasePiece piece = gridManager.m_grids[row, col].topPiece;

                                    // Delay example: a piece at (2, 5) with m_piece2 at (4, 4)
                                    // waits |2 - 4| * 4 + |5 - 4| * 4 = 12 ticks.
                                    FrameScheduler.Instance().add(Mathf.Abs(piece.x - m_piece2.x) * 4 + Mathf.Abs(piece.y - m_piece2.y) * 4, () =>
                                    {
                                        piece.onCrush("Special");
                                    });
                                }
                            }
                            else
                            {
                                BasePiece piece = gridManager.m_grids[row, col].getHighestPiece();
                                // updatable stays false until the scheduled callback sets it back
                                // just before onCrush.
                                piece.updatable = false;

                                FrameSchedulerEx.Instance().Add(Mathf.Abs(piece.x - m_piece2.x) * 4 + Mathf.Abs(piece.y - m_piece2.y) * 4, piece, pieceObj =>
                                {
                                    BasePiece p = pieceObj as BasePiece;
                                    // The stream check runs at fire time against the current
                                    // m_piece1 and m_piece2 fields; if either swap cell has a
                                    // stream, the target cell gets one before it is crushed.
                                    if (GridManager.Instance().m_grids[m_piece1.x, m_piece1.y].haveStream()
                                        || GridManager.Instance().m_grids[m_piece2.x, m_piece2.y].haveStream())
                                    {
                                        p.getGrid().createStream();
                                    }
                                    p.updatable = true;
                                    p.onCrush("Special");
                                });
                            }
                        }
                    }
                }
            }

            // This delay is fixed and independent of the per-cell delays above, which grow with
            // distance.
            FrameScheduler.Instance().add(40, () =>
            {
                gridManager.getMain().GetFSM().ChangeState(MainState_CheckAndCrush.Instance());
            });
        }

    /// <summary>
    /// Crushes both stored swap pieces (the fields, not the arguments), asks SendEvent for cells of
    /// the fish's color starting from the bomb's cell, and crushes each target after a staggered
    /// delay. Targets are held with moveable = false until delayedCrushPiece releases and crushes
    /// them. With n targets, target i is crushed at 60 + 5n + 5i; for n = 4 that is 80, 85, 90 and
    /// 95, and dropLock is cleared at 10n + 60 = 100, five ticks after the last.
    /// </summary>
    public void sendEventBombFish(BasePiece bomb, BasePiece fish)
        {
            m_piece1.noEffect = true;
            m_piece2.noEffect = true;

            m_piece1.onCrush("Special");
            m_piece2.onCrush("Special");

            string[] colors = new string[] {fish.pieceColor, fish.pieceColor};

            List<Vector2> applyPositions =
                SendEvent.sendEventToSameColor(bomb.x, bomb.y, "ToFish", false, 0.2f, colors);

            for (int i = 0; i < applyPositions.Count; i++)
            {
                GridManager.Instance().m_grids[(int) applyPositions[i].x, (int) applyPositions[i].y].middlePiece.moveable =
                    false;
                delayedCrushPiece(60 + applyPositions.Count * 5 + i * 5, (int)applyPositions[i].x, (int)applyPositions[i].y);

                // A lock on a target cell is crushed 60 ticks before the piece beneath it, at 5n +
                // 5i.
                if (GridManager.Instance().m_grids[(int) applyPositions[i].x, (int) applyPositions[i].y].getHighestPiece().name == "lock")
                {
                    delayedCrushHighestPiece(applyPositions.Count * 5 + i * 5, (int)applyPositions[i].x, (int)applyPositions[i].y);
                }
            }

            FrameScheduler.Instance().add(applyPositions.Count * 10 + 60, () =>
            {
                GridManager.Instance().dropLock = false;
            });
        }

        /// <summary>
        /// Crushes the first argument, asks SendEvent for cells of the second argument's color and
        /// appends the second argument's own cell so it is crushed with them. Delays follow the
        /// same 60 + 5n + 5i schedule, with n counting the appended cell, while dropLock is cleared
        /// after a fixed 5 ticks, before any of these crushes.
        /// </summary>
        public void sendEventBombStriped(BasePiece bomb, BasePiece striped)
        {
            bomb.noEffect = true;
            bomb.onCrush("Special");

            string[] colors = new string[] {striped.pieceColor, striped.pieceColor};

            var applyPositions = SendEvent.sendEventToSameColor(bomb.x, bomb.y, "ToStriped", false, 0.2f, colors);
            applyPositions.Add(new Vector2(striped.x, striped.y));

            for (int i = 0; i < applyPositions.Count; i++)
            {
                GridManager.Instance().m_grids[(int) applyPositions[i].x, (int) applyPositions[i].y].middlePiece.moveable =
                    false;
                delayedCrushPiece(60 + applyPositions.Count * 5 + i * 5, (int)applyPositions[i].x, (int)applyPositions[i].y);
            }

            FrameScheduler.Instance().add(5, () =>
            {
                GridManager.Instance().dropLock = false;
            });
        }

        /// <summary>
        /// Same scheme with ToWrapped, but the wrapped piece's own cell is not appended; dropLock
        /// is cleared at 10n + 60, five ticks after the last crush at 60 + 5n + 5(n - 1).
        /// </summary>
        public void sendEventBombWrapped(BasePiece bomb, BasePiece wrapped)
        {
            bomb.noEffect = true;
            bomb.onCrush("Special");

            string[] colors = new string[] {wrapped.pieceColor, wrapped.pieceColor};

            var applyPositions = SendEvent.sendEventToSameColor(bomb.x, bomb.y, "ToWrapped", false, 0.2f, colors);

            for (int i = 0; i < applyPositions.Count; i++)
            {
                GridManager.Instance().m_grids[(int) applyPositions[i].x, (int) applyPositions[i].y].middlePiece.moveable =
                    false;
                delayedCrushPiece(60 + applyPositions.Count * 5 + i * 5, (int)applyPositions[i].x, (int)applyPositions[i].y);
            }

            FrameScheduler.Instance().add(applyPositions.Count * 10 + 60, () =>
            {
                GridManager.Instance().dropLock = false;
            });
        }

        /// <summary>
        /// Same scheme with ToXshape but different timing: target i is crushed at 10n + 5i, and it
        /// is the highest piece that is frozen, while delayedCrushPiece later releases and crushes
        /// the middle piece. For n = 4 the crushes fall at 40, 45, 50 and 55, and dropLock is
        /// cleared at 5n + 16 = 36.
        /// </summary>
        public void sendEventBombXshape(BasePiece bomb, BasePiece xshape)
        {
            bomb.noEffect = true;
            bomb.onCrush("Special");

            string[] colors = new string[] {xshape.pieceColor, xshape.pieceColor};

            var applyPositions = SendEvent.sendEventToSameColor(bomb.x, bomb.y, "ToXshape", false, 0.2f, colors);

            for (int i = 0; i < applyPositions.Count; i++)
            {
                GridManager.Instance().m_grids[(int) applyPositions[i].x, (int) applyPositions[i].y].getHighestPiece()
                    .moveable = false;
                delayedCrushPiece(applyPositions.Count * 10 + i * 5, (int) applyPositions[i].x,(int) applyPositions[i].y);
            }

            FrameScheduler.Instance().add(applyPositions.Count * 5 + 16, () =>
            {
                GridManager.Instance().dropLock = false;
            });
        }

        // 铁栅栏上的DigitalBomb与InternetCafe的超级方块A组合（超级方块A被放置在铁栅栏的位置）
        public void sendEventBombDigitalBomb(BasePiece bomb, BasePiece xdigitalBomb)
        {
            // Unlike the other bomb helpers this leaves noEffect false, so the bomb plays its own
            // effect, and it takes the partner's color as crushColor before crushing. The first
            // argument must be a Rainbow; otherwise the as-cast gives null and the assignment
            // throws.
            bomb.noEffect = false;

            Rainbow rainbow = bomb as Rainbow;
            rainbow.crushColor = xdigitalBomb.pieceColor;
            bomb.onCrush("Special");
        }

        // 铁栅栏上DigitalBomb与InternetCafe超C的方块组合（超级方块C被放置在铁栅栏的位置）
        public void sendEventBombCrystallBall(BasePiece bomb, BasePiece xcrystallBall)
        {
            // Same steps as sendEventBombDigitalBomb, with the crystal ball's color as crushColor.
            bomb.noEffect = false;

            Rainbow rainbow = bomb as Rainbow;
            rainbow.crushColor = xcrystallBall.pieceColor;
            bomb.onCrush("Special");
        }

        /// <summary>
        /// Fires three parallel striped lines centred on the piece, with an effect on each: columns
        /// at x - 1, x and x + 1 when vertical, rows at y - 1, y and y + 1 otherwise. For a piece
        /// at (4, 5) that is columns 3 to 5 or rows 4 to 6.
        /// </summary>
        private void sendEventStripedColumnAndRow(bool vertical, BasePiece to)
        {
            for (int i = 0; i < 3; i++)
            {
                if (vertical)
                {
                    SendEvent.sendEventToColumn(to.x - 1 + i, to.y, "Striped");
                    EffectManager.playStripedEffect(Common.getPiecePosition(to.x - 1 + i,to.y), vertical, 1);
                }
                else
                {
                    SendEvent.sendEventToRow(to.x, to.y - 1 + i, "Striped");
                    EffectManager.playStripedEffect(Common.getPiecePosition(to.x,to.y - 1 + i), vertical, 1);
                }
            }
        }

        /// <summary>
        /// One combined blast from the piece: an X pattern and a radius-1 round event, plus both X
        /// effects and a wrapped effect; findWrappedXshape calls it once straight away and once
        /// from its delayed callback.
        /// </summary>
        public void sendEventWrappedXshape(BasePiece to)
        {
            SendEvent.sendEventToX(to.x, to.y, "Xshape", to.pieceColor);
            SendEvent.sendEventToRound(to.x, to.y, 1, "Wrapped", to.pieceColor, to.haveStream);
            EffectManager.playXshapeEffect(Common.getPiecePosition(to.x, to.y), true);
            EffectManager.playXshapeEffect(Common.getPiecePosition(to.x, to.y), false);
            EffectManager.playWrappedEffect(Common.getPiecePosition(to.x, to.y));
        }
    }
}
