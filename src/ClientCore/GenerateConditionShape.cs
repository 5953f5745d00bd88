/*
 * A piece-generation condition that chooses a piece color from the neighbours of a crushed column.
 * PieceGenerator calls IsConditionMet, which passes at random only for players strong relative to
 * the level's difficulty row. It then calls GenerateElementPrototype, which counts last round's
 * crushed grids in the target's column, consumes those records and tests four neighbour patterns
 * around the top crushed row. A matching color becomes the config name passed to PieceCreater;
 * otherwise the method returns null.
 */
using System;
using ClientCore;
using UnityEngine;

namespace ClientCore
{
	public class GenerateConditionShape:IGenerateCondition
	{
		public GenerateConditionShape ()
		{
		}

		#region implementation

		public BasePiece GenerateElementPrototype(Grid grid)
        {
            var targetColor = GetTargetColor(grid);
            if (string.IsNullOrEmpty(targetColor))
            {
				return null;
            }
            else
            {
				return PieceCreater.createPieceByConfigName(targetColor, grid.x, grid.y);
            }
        }

		public int priority{ get; set;}

		public bool IsConditionMet ()
		{
			int living = PlayerData.instance.PlayerAbility;
			// The row for the current level supplies m_difficult_s2 as the ability threshold, and
			// a null row disables the condition.
			TableDifficultControl table = TSingleton<TableDB>.Singleton.DifficultControl[GridManager.Instance().getLevelConfig().getIntLevelName()];
			if(table == null)
				return false;
			int wantLive = table.m_difficult_s2;
			// Only players above twice the threshold get a chance. For example, ability 300 with
			// threshold 100 gives 300/400*0.2 = 0.15. With a positive threshold the chance stays
			// between about 0.133 and 0.2.
			if (living > 2*wantLive)
			{
				float chance = ((float)living) / ((float)(living + wantLive)) * 0.2f;
				return UnityEngine.Random.Range(0.0f, 1.0f) <= chance;
            }
            return false;
		}

		public void OnDestroy ()
		{
		}

		public bool Setup()
		{
			return true;
		}

		private GridManager gridManager
		{
			get
			{
				return GridManager.instance;
			}
		}

		private string GetTargetColor(Grid pos)
		{
			var lastCrushedGrids = gridManager.lastRoundCrush;
			int count = 0;
			for(int i = 0; i < lastCrushedGrids.Count; i++)
			{
				if (lastCrushedGrids[i].x == pos.x)
				{
					count++;
				}
			}

			// The column needs 1 to 8 crushed grids. For example, pos.y 5 with 3 crushed gives
			// crushTop 3.
			if (count > 0 && count < 9)
			{
				// find crushed top
				int crushTop = pos.y - (count - 1);
				// remove crushed grids
				gridManager.RemoveLastRoundCrushOnCol(pos.x);

                bool[] result = new bool[4];
                var colors = new string[]
                {
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                };
                
                // The four patterns around crushTop are: the two cells to the left, the two cells
                // to the right (end bounds are exclusive), rows crushTop-2 and crushTop-1 of this
                // column, and the left and right neighbours.
                result[0] = CheckRow(pos.x - 2, pos.x, crushTop, out colors[0]);
                result[1] = CheckRow(pos.x + 1, pos.x + 3, crushTop, out colors[1]);
                result[2] = CheckCol(crushTop - 2, crushTop, pos.x, out colors[2]);
                result[3] = CheckSide(pos.x, crushTop, out colors[3]);
				// Pairs are tried in a fixed order: column with sides, left with right, left with
				// column, then right with column. The first pair whose halves both matched and
				// share a color wins.
				if (result[2] && (result[2] == result[3]) && colors[2].Equals(colors[3]))
                    return colors[2];
                else if (result[0] && (result[0] == result[1]) && colors[0].Equals(colors[1]))
                    return colors[0];
                else if (result[0] && (result[0] == result[2]) && colors[0].Equals(colors[2]))
                    return colors[0];
                else if (result[1] && (result[1] == result[2]) && colors[1].Equals(colors[2]))
                    return colors[1];
			}

            return string.Empty;
        }

		/// <summary>
		/// Succeeds when the left and right neighbours of (startX, startY) agree on whether a color
		/// was found and on what that color is.
		/// </summary>
		private bool CheckSide(int startX, int startY, out string outColor)
        {
            outColor = string.Empty;
            bool[] result = new bool[2];
            var colors = new string[] { string.Empty, string.Empty };

            result[0] = TryGetPieceColor(startX - 1, startY, out colors[0]);
            result[1] = TryGetPieceColor(startX +1, startY, out colors[1]);
            if (result[0] == result[1] && colors[0] == colors[1]) {
                outColor = colors[0];
                return true;
            }

            return false;
        }

        private bool TryGetPieceColor(int x, int y, out string outColor)
        {
            outColor = string.Empty;
            // The board is fixed at 12 columns by 9 rows. A coordinate outside it, such as pos.x -
            // 2 at the left edge, just fails the pattern.
            if (x < 0 || x >= 12)
                return false;
            if (y < 0 || y >= 9)
                return false;
            Grid grid = gridManager.m_grids[x, y];
            // Disabled grids, empty grids and obstacle pieces yield no color.
            if (!grid.enabled)
                return false;
            BasePiece piece = grid.getHighestPiece();
            if (piece == null || piece.isObstacle == true)
                return false;
            outColor = piece.pieceColor;
            return true;
        }

		// [startX, endX)
		// left -> right
        private bool CheckRow(int startX, int endX, int y, out string outColor)
        {
            outColor = string.Empty;
            string lastColor = string.Empty;
            // Fails at the first cell that has no color or whose color differs from the earlier
            // cells. On success, outColor holds the shared color.
            for (int i = startX; i < endX; i++)
            { 
                if (TryGetPieceColor(i, y, out outColor))
                { 
                    if (string.IsNullOrEmpty(lastColor))
                    {
                        lastColor = outColor;
                    }
                    else if (outColor.Equals(lastColor))
                    {
                        lastColor = outColor;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

		// [startY, endY)
		// down -> up
        private bool CheckCol(int startY, int endY, int x, out string outColor)
        {
            outColor = string.Empty;
            string lastColor = string.Empty;

            // Applies the same rule as CheckRow to rows startY through endY - 1 of column x.
            for (int i = startY; i < endY; i++)
            {
                if (TryGetPieceColor(x, i, out outColor))
                {
                    if (string.IsNullOrEmpty(lastColor))
                    {
                        lastColor = outColor;
                    }
                    else if (outColor.Equals(lastColor))
                    {
                        lastColor = outColor;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            return true;
        }
		#endregion

	}
}
