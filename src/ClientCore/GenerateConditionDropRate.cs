/*
 * Changes which colour drops into a column when the game's difficulty flag is set. IsConditionMet
 * is true only while pieceControl.IsIncDifficulty holds. GenerateElementPrototype then asks
 * GetTargetColor for a colour and returns null when none is chosen. GetTargetColor reads the cells
 * crushed last round in the cell's column and clears them. It drops colours found next to the
 * landing spot and the colour it chose on the previous call, then picks one of the rest at random.
 * The chosen colour still goes through the same obstacle override as GenerateConditionDefault.
 */
using ClientCore;
using System;
using System.Collections.Generic;
using System.Linq;
namespace ClientCore
{
    public class GenerateConditionDropRate : IGenerateCondition
    {
        private GridManager gridManager
        {
            get { return GridManager.instance; }
        }

        /// <summary>
        /// Holds the colour picked on the previous GetTargetColor call. It lives across calls so
        /// that colour can be left out of the next pick.
        /// </summary>
        private List<string> _list = new List<string>();
        public GenerateConditionDropRate()
        {

        }

        /// <summary>
        /// A null result means no colour qualified. That happens when the column had no crushes
        /// recorded or was already handled, or when every candidate was removed.
        /// </summary>
        public BasePiece GenerateElementPrototype(Grid grid)
        {
            string color = GetTargetColor(grid);
            if (string.IsNullOrEmpty(color))
            {
                return null;
            }
            return PieceCreater.createPieceByConfigName(CheckObsPiece(color), grid.x, grid.y);
        }

        public int priority
        {
            get;
            set;
        }

        /// <summary>
        /// True only while the piece control's difficulty flag is set; otherwise this condition is
        /// skipped.
        /// </summary>
        public bool IsConditionMet()
        {
            if (gridManager.pieceControl.IsIncDifficulty)
            {
                UnityEngine.Debug.Log("游戏难度水果掉率无法降低，改变棋子掉落！");
                return true;
            }
            return false;
        }

        public void OnDestroy()
        {
        }

        public bool Setup()
        {
            return true;
        }

        /// <summary>
        /// Produces a colour for the cell, or string.Empty when none can be chosen.
        /// </summary>
        private string GetTargetColor(Grid pos)
        {
            List<string> targetColor = new List<string>();
            // Candidates are the distinct entries of GoodsManager's _pieceColor, with duplicates
            // collapsed.
            for (int i = 0; i < TSingleton<GoodsManager>.Singleton._pieceColor.Count; i++)
            {
                if (!targetColor.Contains(TSingleton<GoodsManager>.Singleton._pieceColor[i]))
                {
                    targetColor.Add(TSingleton<GoodsManager>.Singleton._pieceColor[i]);
                }
            }
            int count = 0;
            // Counts how many cells crushed last round lie in this cell's column.
            List<Grid> lastRounds = gridManager.lastRoundCrush;
            for (int i = 0; i < lastRounds.Count; i++)
            {
                if (lastRounds[i].x == pos.x)
                {
                    count++;
                }
            }
            // A count of 0 or of 9 or more skips the choice and returns string.Empty.
            if (count > 0 && count < 9)
            {
                // Estimates the row the new piece settles into. For example, pos.y = 5 with 3
                // crushes in the column gives 5 − 2 = 3.
                int indexY = pos.y - (count - 1);
                // Clears this column's last-round entries, so a later call for the same column
                // counts 0 and returns empty. Only the first cell filled per column gets a chosen
                // colour.
                gridManager.RemoveLastRoundCrushOnCol(pos.x);
                bool[] findTag = new bool[3];
                string[] findColor = new string[3] { string.Empty, string.Empty, string.Empty };
                // Reads the colours at the left and right neighbours of the estimated row and at
                // the cell one row lower. A slot stays string.Empty when the cell is off-board,
                // disabled, empty or an obstacle.
                findTag[0] = TryGetPieceColor(pos.x - 1, indexY, out findColor[0]);
                findTag[1] = TryGetPieceColor(pos.x + 1, indexY, out findColor[1]);
                findTag[2] = TryGetPieceColor(pos.x, indexY - 1, out findColor[2]);
                //删除上回合已有的水果
                for (int i = 0; i < findColor.Length; i++)
                {
                    // A previous pick that matches a neighbour is taken out of _list here; the
                    // neighbour step below removes that colour from the candidates anyway.
                    if (_list.Contains(findColor[i]))
                    {
                        _list.Remove(findColor[i]);
                    }
                }
                for (int i = 0; i < _list.Count; i++)
                {
                    if (targetColor.Contains(_list[i]))
                    {
                        targetColor.Remove(_list[i]);
                    }
                }
                _list.Clear();
                //删除查询的水果
                for (int i = 0; i < findColor.Length; i++)
                {
                    if (targetColor.Contains(findColor[i]))
                    {
                        targetColor.Remove(findColor[i]);
                    }
                }
                // The result is chosen by a random index into the remaining candidates and
                // remembered in _list for the next call.
                if (targetColor.Count > 0)
                {
                    string retstr = targetColor[ToolsFunctions.GetRandom(0, targetColor.Count)];
                    if (!_list.Contains(retstr))
                    {
                        _list.Add(retstr);
                    }
                    return retstr;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Applies the same target-driven obstacle override as
        /// GenerateConditionDefault.CheckObsPiece, with the same thresholds and key-to-name
        /// mapping.
        /// </summary>
        public string CheckObsPiece(string outColor)
        {
            int num = 0;
            Dictionary<string, TargetNum>.Enumerator enumerator = GridManager.Instance().targetManager.targetsDic.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (enumerator.Current.Key == "mouse_1")
                {
                    if (!enumerator.Current.Value.finish)
                    {
                        num = 0;
                        for (int i = 0; i < 12; i++)
                        {
                            for (int j = 0; j < 9; j++)
                            {
                                if (GridManager.Instance().m_grids[i, j].middlePiece != null && GridManager.Instance().m_grids[i, j].middlePiece.name == "mouse")
                                {
                                    num++;
                                }
                            }
                        }
                        if (((float)enumerator.Current.Value.targetVal) * 0.2f > ((float)num))
                        {
                            if (enumerator.Current.Value.leftValue > num && ((float)GridManager.Instance().level.getGridCount()) * 0.3f > num)
                            {
                                outColor = "mouse_2";
                            }
                        }
                    }
                }

                if (enumerator.Current.Key == "wifi_1")
                {
                    if (!enumerator.Current.Value.finish)
                    {
                        num = 0;
                        for (int i = 0; i < 12; i++)
                        {
                            for (int j = 0; j < 9; j++)
                            {
                                if (GridManager.Instance().m_grids[i, j].middlePiece != null && GridManager.Instance().m_grids[i, j].middlePiece.name == "wifi")
                                {
                                    num++;
                                }
                            }
                        }
                        if (((float)enumerator.Current.Value.targetVal) * 0.2f > ((float)num))
                        {
                            if (enumerator.Current.Value.leftValue > num && ((float)GridManager.Instance().level.getGridCount()) * 0.3f > num)
                            {
                                outColor = "wifi_1";
                            }
                        }
                    }
                }

                if (enumerator.Current.Key == "gasfish_1")
                {
                    if (!enumerator.Current.Value.finish)
                    {
                        num = 0;
                        for (int i = 0; i < 12; i++)
                        {
                            for (int j = 0; j < 9; j++)
                            {
                                if (GridManager.Instance().m_grids[i, j].middlePiece != null
                                    && GridManager.Instance().m_grids[i, j].middlePiece.name == "gasfish")
                                {
                                    num++;
                                }
                            }
                        }
                        if (((float)enumerator.Current.Value.targetVal) * 0.2f > ((float)num))
                        {
                            if (enumerator.Current.Value.leftValue > num && ((float)GridManager.Instance().level.getGridCount()) * 0.3f > num)
                            {
                                outColor = "gasfish_2";
                            }
                        }
                    }
                }
            }
            return outColor;
        }

        /// <summary>
        /// Fails for cells outside the fixed 12 × 9 range, disabled cells, cells without a top
        /// piece, or cells whose top piece is an obstacle. On failure outColor is left as
        /// string.Empty.
        /// </summary>
        private bool TryGetPieceColor(int x, int y, out string outColor)
        {
            outColor = string.Empty;
            if (x < 0 || x >= 12) return false;
            if (y < 0 || y >= 9) return false;
            Grid pos = gridManager.m_grids[x, y];
            if (pos.enabled == false) return false;
            BasePiece piece = pos.getHighestPiece();
            if (piece == null) return false;
            if (piece.isObstacle) return false;
            outColor = piece.pieceColor;
            return true;
        }
    }
}
