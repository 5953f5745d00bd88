/*
 * Chooses the piece to drop into an empty cell. It takes the normal drop type from
 * PieceDropManager and passes it through CheckObsPiece, which may replace it with an obstacle
 * config name when an unfinished level target for that obstacle is short on board. The result is
 * built at the cell's coordinates. IsConditionMet and Setup both return true, so this condition is
 * always usable.
 */
using ClientCore;
using System.Collections.Generic;

namespace ClientCore
{
    public class GenerateConditionDefault : IGenerateCondition
    {
        public GenerateConditionDefault()
        {

        }

        /// <summary>
        /// Builds the dropped piece for this cell. CheckObsPiece may replace the drop type before
        /// PieceCreater creates the piece at grid.x, grid.y.
        /// </summary>
        public BasePiece GenerateElementPrototype(Grid grid)
        {
            string pieceType = PieceDropManager.getDropPieceType(grid);
            return PieceCreater.createPieceByConfigName(CheckObsPiece(pieceType), grid.x, grid.y);
        }

        public int priority
        {
            get;
            set;
        }

        /// <summary>
        /// Always met, so this condition never declines to generate.
        /// </summary>
        public bool IsConditionMet()
        {
            return true;
        }

        public void OnDestroy()
        {
        }

        public bool Setup()
        {
            return true;
        }
        /// <summary>
        /// Walks every level target and checks three of them: "mouse_1", "wifi_1" and "gasfish_1".
        /// For each that is unfinished, it counts the matching middle pieces on the board and
        /// decides whether to override the incoming type. Each check writes the same variable, so
        /// when several targets qualify, the last one in the dictionary's enumeration order wins.
        /// </summary>
        public static string CheckObsPiece(string pieceColor)
        {
            int num = 0;
            Dictionary<string, TargetNum>.Enumerator enumerator = GridManager.Instance().targetManager.targetsDic.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (enumerator.Current.Key == "mouse_1")
                {
                    if (!enumerator.Current.Value.finish)
                    {
                        // Reset for each target so one target's count never carries into the next.
                        num = 0;
                        // The scan covers a fixed 12-column by 9-row area of m_grids, whatever
                        // size the level is.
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
                        // Three conditions must all hold: the board holds fewer than 20% of
                        // targetVal, fewer than the target's leftValue, and fewer than 30% of the
                        // level's grid count. For example, targetVal 20 gives 4 and 3 mice on
                        // board passes; then leftValue 10 > 3 and 60 cells × 0.3 = 18 > 3, so the
                        // drop becomes "mouse_2".
                        if (((float)enumerator.Current.Value.targetVal) * 0.2f > ((float)num))
                        {
                            if (enumerator.Current.Value.leftValue > num && ((float)GridManager.Instance().level.getGridCount()) * 0.3f > num)
                            {
                                pieceColor = "mouse_2";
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
                                pieceColor = "wifi_1";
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
                                pieceColor = "gasfish_2";
                            }
                        }
                    }
                }
            }
            // If no target qualifies, the type passed in is returned unchanged.
            return pieceColor;
        }
    }
}
