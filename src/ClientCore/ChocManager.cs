/*
 * Spreads chocolate obstacles across the 12×9 board once per turn, using the live GridManager grid
 * and a per-turn flag for each colour. init (run by the constructor) reads the level layout to
 * learn whether black or white chocolate can appear and clears both flags. checkBlackChoc and
 * checkWhiteChoc then scan the board, ask getNormalGrids for eligible neighbours of every
 * chocolate cell, and hand them to the apply methods. These pick one neighbour at random and play
 * an effect whose callback places the new piece. A flag left true (by a spread or, for white, by
 * Whitechoc.onCrush) blocks any further spread until clearVars runs again.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace ClientCore
{
    public class ChocManager
    {
        /// <summary>
        /// Set only by init (from the level config) or InitJellyMachine (from the live board);
        /// nothing here sets them back to false.
        /// </summary>
        private bool haveBlockChoc = false;
        private bool haveWhiteChoc = false;

        /// <summary>
        /// These start true, but the constructor's init call runs clearVars, so a new instance
        /// begins with both false.
        /// </summary>
        public bool haveBlackChocCrushed = true;
        public bool haveWhiteChocCrushed = true;

        /// <summary>
        /// True only while a black chocolate split effect is playing; the effect callback resets it
        /// after the piece is placed.
        /// </summary>
        private bool _isBlackChoc = false;
        public bool isBlackChoc { get { return _isBlackChoc; } }
        /// <summary>
        /// Both arrays are indexed by the direction number j from getNormalGrids. directions[j] is
        /// the grid offset from a chocolate cell to its neighbour, and animation_direction[j] is
        /// the rotation used for the split effect in that direction.
        /// </summary>
        private Vector3[] animation_direction = new Vector3[] { new Vector3(0, 180, 0), new Vector3(0, 0, 90), new Vector3(0, 0, 0), new Vector3(0, 0, 270) };
        private Point[] directions = new Point[] { new Point(-1, 0), new Point(0, 1), new Point(1, 0), new Point(0, -1) };

        public ChocManager()
        {
            init();
        }

        /// <summary>
        /// Picks one grid at random, preferring normalList and falling back to specialList only
        /// when normalList is empty. The chosen grid's middle piece is then replaced by a black
        /// chocolate once the split effect finishes.
        /// </summary>
        private void applyBlackChocToRandomGrid(Dictionary<Grid, int> normalList, Dictionary<Grid, int> specialList)
        {
            Grid target = null;
            int index = 0;
            if (normalList.Count > 0)
            {
                Dictionary<Grid, int>.Enumerator e = normalList.GetEnumerator();
                // The enumerator is advanced n+1 times and the last entry it reached is kept, so
                // an n at or past the end still yields the final entry instead of failing.
                for (int i = 0, n = ToolsFunctions.GetRandom(0, normalList.Count); i <= n; i++)
                {
                    if (e.MoveNext())
                    {
                        target = e.Current.Key;
                        index = e.Current.Value;
                    }
                }
            }
            // Only a non-empty normal list produces a target, so this fallback runs exactly when
            // normalList is empty.
            if (target == null && specialList.Count > 0)
            {
                Dictionary<Grid, int>.Enumerator e = specialList.GetEnumerator();
                for (int i = 0, n = ToolsFunctions.GetRandom(0, specialList.Count); i <= n; i++)
                {
                    if (e.MoveNext())
                    {
                        target = e.Current.Key;
                        index = e.Current.Value;
                    }
                }
            }
            if (target != null)
            {
                _isBlackChoc = true;
                // The old middle piece is destroyed and the new one created inside the callback,
                // so the board changes only after the animation completes.
                EffectManager.playChocolateSplitEffect(Common.getPiecePosition(target.x, target.y), animation_direction[index], () =>
                {
                    if (target.middlePiece != null)
                    {
                        UnityEngine.GameObject.Destroy(target.middlePiece.getGameObject());
                    }
                    target.middlePiece = PieceCreater.createPieceByConfigName("blackchoc", target.x, target.y);
                    _isBlackChoc = false;
                }
                );
            }
        }

        /// <summary>
        /// Same random choice as the black version, but the new piece is "whitechoc_1" and no busy
        /// flag is kept. secondList, the white chocolates with hp 1, is handled separately: one of
        /// them is also raised to hp 2 in the same call.
        /// </summary>
        private void applyWhiteChocToRandomGrid(Dictionary<Grid, int> normalList, Dictionary<Grid, int> specialList, List<Grid> secondList)
        {
            Grid target = null;
            int index = 0;
            if (normalList.Count > 0)
            {
                Dictionary<Grid, int>.Enumerator e = normalList.GetEnumerator();
                for (int i = 0, n = ToolsFunctions.GetRandom(0, normalList.Count); i <= n; i++)
                {
                    if (e.MoveNext())
                    {
                        target = e.Current.Key;
                        index = e.Current.Value;
                    }
                }
            }
            if (target == null && specialList.Count > 0)
            {
                Dictionary<Grid, int>.Enumerator e = specialList.GetEnumerator();
                for (int i = 0, n = ToolsFunctions.GetRandom(0, specialList.Count); i <= n; i++)
                {
                    if (e.MoveNext())
                    {
                        target = e.Current.Key;
                        index = e.Current.Value;
                    }
                }
            }
            if (target != null)
            {
                // The effect starts at the target minus its direction offset, which is the source
                // chocolate cell. Example: source (3,4), j=2 with offset (1,0) gives target (4,4),
                // and the effect is played at (4,4)-(1,0) = (3,4).
                EffectManager.playWhitechocSplitEffect(Common.getPiecePosition(target.x - directions[index].x, target.y - directions[index].y), animation_direction[index], () =>
                {
                    if (target.middlePiece != null)
                    {
                        UnityEngine.GameObject.Destroy(target.middlePiece.getGameObject());
                    }
                    target.middlePiece = PieceCreater.createPieceByConfigName("whitechoc_1", target.x, target.y);
                }
                );
            }
            // One hp-1 white chocolate picked at random is raised to hp 2 and redrawn;
            // refreshPiece then plays the growth effect because hp rose above its previous value.
            if (secondList.Count > 0)
            {
                int index_second = ToolsFunctions.GetRandom(0, secondList.Count);
                if (secondList[index_second].middlePiece.name == "whitechoc")
                {
                    secondList[index_second].middlePiece.hp = 2;
                    (secondList[index_second].middlePiece as MatchGame.Piece.Whitechoc).refreshPiece();
                }
            }
        }

        /// <summary>
        /// Shows the "NoTarget" window when the level still needs black chocolate but the board
        /// holds no piece whose pieceColor is blackchoc or jellymachine. In that case nothing is
        /// left that could produce the remaining target.
        /// </summary>
        public void HaveChocAndJellymachine()
        {
            List<string> pieceNames = new List<string>();
            foreach (var key in GridManager.instance.targetManager.targetsDic.Keys)
            { pieceNames.Add(key); }
            // The key list is copied from the target dictionary only to test whether a "blackchoc"
            // target exists; its remaining count must also be above zero.
            if (pieceNames.Contains("blackchoc") && GridManager.Instance().targetManager.GetTargetNum("blackchoc").leftValue > 0)
            {
                List<BasePiece> blacklist = new List<BasePiece>();
                for (int i = 0; i < 12; i++)
                {
                    for (int j = 0; j < 9; j++)
                    {
                        if (GridManager.instance.m_grids[i, j].middlePiece != null)
                        {
                            if (GridManager.instance.m_grids[i, j].middlePiece.pieceColor == "blackchoc")
                            {
                                blacklist.Add(GridManager.instance.m_grids[i, j].middlePiece);
                            }
                            if (GridManager.instance.m_grids[i, j].middlePiece.pieceColor == "jellymachine")
                            {
                                blacklist.Add(GridManager.instance.m_grids[i, j].middlePiece);
                            }
                        }
                    }
                }
                if (blacklist.Count == 0)
                {
                    TSingleton<UIManager>.Singleton.ShowWindow("NoTarget");
                }
            }
        }

        /// <summary>
        /// Returns true when a spread was attempted this call. Once it returns true, later calls
        /// return false until clearVars runs again.
        /// </summary>
        public bool checkBlackChoc()
        {
            // This early exit is also where the missing-target check runs, so it happens on every
            // call that does not spread.
            if (!haveBlockChoc || haveBlackChocCrushed)
            {
                HaveChocAndJellymachine();
                return false;
            }

            List<Grid> blackChocGrids = new List<Grid>();
            GridManager gridMgr = GridManager.Instance();
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if (gridMgr.m_grids[i, j].getHighestPiece() != null)
                    {
                        // Only cells whose top piece is black chocolate and whose middle piece
                        // object is active in the hierarchy count as sources.
                        if (gridMgr.m_grids[i, j].getHighestPiece().name == "blackchoc" && gridMgr.m_grids[i, j].middlePiece.getGameObject().activeInHierarchy)
                        {
                            blackChocGrids.Add(gridMgr.m_grids[i, j]);
                        }
                    }
                }
            }

            // The same sources are scanned twice: once for plain or empty neighbours, and once for
            // special or empty neighbours used as the fallback.
            Dictionary<Grid, int> normalGridsAroundBlackChoc = getNormalGrids(blackChocGrids, false);
            Dictionary<Grid, int> specialGridsAroundBlackChoc = getNormalGrids(blackChocGrids, true);
            applyBlackChocToRandomGrid(normalGridsAroundBlackChoc, specialGridsAroundBlackChoc);
            // The flag is set even if no neighbour qualified, so a turn with nowhere to spread
            // still uses up the spread.
            haveBlackChocCrushed = true;
            return true;
        }

        /// <summary>
        /// Unlike checkBlackChoc, the early exit here does no target check.
        /// </summary>
        public bool checkWhiteChoc()
        {
            if (!haveWhiteChoc || haveWhiteChocCrushed)
            {
                return false;
            }

            List<Grid> whiteChocGridsAll = new List<Grid>();
            List<Grid> whiteChocGridsSecond = new List<Grid>();
            GridManager gridMgr = GridManager.Instance();
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if (gridMgr.m_grids[i, j].getHighestPiece() != null)
                    {
                        if (gridMgr.m_grids[i, j].getHighestPiece().name == "whitechoc")
                        {
                            whiteChocGridsAll.Add(gridMgr.m_grids[i, j]);

                            // Sources with hp 1 are also collected so one of them can be thickened
                            // during the spread.
                            if (gridMgr.m_grids[i, j].getHighestPiece().hp == 1)
                            {
                                whiteChocGridsSecond.Add(gridMgr.m_grids[i, j]);
                            }
                        }
                    }
                }
            }

            Dictionary<Grid, int> normalGridsAroundWhiteChoc = getNormalGrids(whiteChocGridsAll, false);
            Dictionary<Grid, int> specialGridsAroundWhiteChoc = getNormalGrids(whiteChocGridsAll, true);
            applyWhiteChocToRandomGrid(normalGridsAroundWhiteChoc, specialGridsAroundWhiteChoc, whiteChocGridsSecond);
            haveWhiteChocCrushed = true;
            return true;
        }

        public void clearVars()
        {
            haveBlackChocCrushed = false;
            haveWhiteChocCrushed = false;
        }

        /// <summary>
        /// Builds a map from each qualifying neighbour grid to the direction index that reached it.
        /// A neighbour qualifies when it is empty, or when its top piece matches the requested kind
        /// and its middle piece object is active. isSpecial picks the kind: true means a name that
        /// Common.isStringASpecial accepts, false means the name "normal".
        /// </summary>
        private Dictionary<Grid, int> getNormalGrids(List<Grid> list, bool isSpecial)
        {
            Dictionary<Grid, int> list1 = new Dictionary<Grid, int>();
            GridManager gridMgr = GridManager.Instance();
            for (int i = 0; i < list.Count; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    Point p = new Point(list[i].x + directions[j].x, list[i].y + directions[j].y);
                    if (gridMgr.getLevelConfig().isValid(p.x, p.y) == false)
                    { continue; }
                    // A grid next to several sources is stored once, keeping the direction from
                    // the first source and direction that reached it.
                    if (list1.ContainsKey(gridMgr.m_grids[p.x, p.y]))
                    { continue; }

                    if (gridMgr.m_grids[p.x, p.y].getHighestPiece() != null)
                    {
                        bool flag = isSpecial ? Common.isStringASpecial(gridMgr.m_grids[p.x, p.y].getHighestPiece().name) : (gridMgr.m_grids[p.x, p.y].getHighestPiece().name == "normal");
                        if (flag && gridMgr.m_grids[p.x, p.y].middlePiece.getGameObject().activeInHierarchy)
                        {
                            list1.Add(gridMgr.m_grids[p.x, p.y], j);
                        }
                    }
                    else
                    {
                        // Empty cells are added whatever isSpecial is, so they appear in both the
                        // normal and the special map.
                        list1.Add(gridMgr.m_grids[p.x, p.y], j);
                    }
                }
            }
            return list1;
        }

        /// <summary>
        /// Reads layer 1 of the level config for every cell. Black chocolate is matched only by the
        /// name "blackchoc", and white chocolate by "whitechoc_1" or "whitechoc_2".
        /// </summary>
        public void init()
        {
            clearVars();
            GridManager gridMgr = GridManager.Instance();
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if (gridMgr.getLevelConfig().getPieceForLayer(1, i, j) == "blackchoc")
                    {
                        haveBlockChoc = true;
                    }
                    if (gridMgr.getLevelConfig().getPieceForLayer(1, i, j) == "whitechoc_1" || gridMgr.getLevelConfig().getPieceForLayer(1, i, j) == "whitechoc_2")
                    {
                        haveWhiteChoc = true;
                    }
                }
            }
        }

        /// <summary>
        /// Like init, but it detects black chocolate from the pieces actually on the board rather
        /// than from the level layout; white chocolate is not checked.
        /// </summary>
        public void InitJellyMachine()
        {
            clearVars();
            GridManager gridMgr = GridManager.Instance();
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if (gridMgr.m_grids[i, j].getHighestPiece() != null)
                    {
                        if (gridMgr.m_grids[i, j].getHighestPiece().name == "blackchoc")
                        {
                            haveBlockChoc = true;
                        }
                    }
                }
            }
        }
    }
}
