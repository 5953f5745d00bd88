/*
 * The match group of one cell. Rebuild collects the same-coloured pieces joined to the cell that lie on
 * a horizontal or vertical run of three or more; with single it keeps only the two runs through the
 * cell (the swap test of the move hint). shape is "" for no match, "3" for a plain match, else the cell
 * count capped at 7 ("4".."7" make the bombs); getCrossPosition is the cell where a horizontal and a
 * vertical run meet, or (-1,-1).
 */
using System.Collections.Generic;
using UnityEngine;

namespace ClientCore
{
	public class ConnectedGraphs
	{
		public string shape = string.Empty;

		private List<Vector2> _graph = new List<Vector2>();
		private Vector2 _crossPosition = new Vector2(-1f, -1f);
		private string _color;

		public void Rebuild(int x, int y, bool single)
		{
			_graph.Clear();
			shape = string.Empty;
			_crossPosition = new Vector2(-1f, -1f);
			if (!isPart(x, y, null))
				return;
			_color = GridManager.Instance().m_grids[x, y].getMiddlePieceColor();
			if (!Common.isStringAColor(_color))
				return;

			if (single)
			{
				if (runLength(x, y, 1, 0) >= 3)
					addRun(x, y, 1, 0);
				if (runLength(x, y, 0, 1) >= 3)
					addRun(x, y, 0, 1);
			}
			else if (inRun(x, y))
			{
				// Flood through the cells that lie on a run, starting from (x, y).
				_graph.Add(new Vector2(x, y));
				for (int i = 0; i < _graph.Count; i++)
				{
					int cx = (int)_graph[i].x;
					int cy = (int)_graph[i].y;
					for (int d = 0; d < Constants.direction_offset.Length; d++)
					{
						int nx = cx + Constants.direction_offset[d].x;
						int ny = cy + Constants.direction_offset[d].y;
						Vector2 v = new Vector2(nx, ny);
						if (!_graph.Contains(v) && isPart(nx, ny, _color) && inRun(nx, ny))
							_graph.Add(v);
					}
				}
			}

			if (_graph.Count < 3)
			{
				_graph.Clear();
				return;
			}
			shape = _graph.Count == 3 ? "3" : Mathf.Min(_graph.Count, 7).ToString();
			for (int i = 0; i < _graph.Count; i++)
			{
				int cx = (int)_graph[i].x;
				int cy = (int)_graph[i].y;
				if (runLength(cx, cy, 1, 0) >= 3 && runLength(cx, cy, 0, 1) >= 3)
				{
					_crossPosition = _graph[i];
					break;
				}
			}
		}

		public List<Vector2> getGraph()
		{
			return _graph;
		}

		public List<Vector2> GetGraphCopy()
		{
			return new List<Vector2>(_graph);
		}

		public Vector2 getCrossPosition()
		{
			return _crossPosition;
		}

		/// <summary>
		/// A cell takes part when it is on the board, holds a piece that is matched (not a blocking
		/// obstacle, not crushing) and, when color is given, has that colour.
		/// </summary>
		private bool isPart(int x, int y, string color)
		{
			Level level = GridManager.Instance().getLevelConfig();
			if (!level.isValid(x, y))
				return false;
			Grid grid = GridManager.Instance().m_grids[x, y];
			if (grid == null || grid.getHighestPiece() == null || grid.isNoNeedToCompute())
				return false;
			return color == null || grid.getMiddlePieceColor() == color;
		}

		private bool inRun(int x, int y)
		{
			return runLength(x, y, 1, 0) >= 3 || runLength(x, y, 0, 1) >= 3;
		}

		private int runLength(int x, int y, int dx, int dy)
		{
			int count = 1;
			for (int i = 1; isPart(x + dx * i, y + dy * i, _color); i++)
				count++;
			for (int i = 1; isPart(x - dx * i, y - dy * i, _color); i++)
				count++;
			return count;
		}

		private void addRun(int x, int y, int dx, int dy)
		{
			Vector2 start = new Vector2(x, y);
			if (!_graph.Contains(start))
				_graph.Add(start);
			for (int i = 1; isPart(x + dx * i, y + dy * i, _color); i++)
				_graph.Add(new Vector2(x + dx * i, y + dy * i));
			for (int i = 1; isPart(x - dx * i, y - dy * i, _color); i++)
				_graph.Add(new Vector2(x - dx * i, y - dy * i));
		}
	}
}
