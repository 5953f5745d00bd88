/*
 * A hidden piece covering the inclusive rectangle between two corner cells: the constructor picks
 * a sprite by shape, places and scales it over the rectangle and records its area. canCrush and
 * GetIce scan each covered cell of GridManager's grid, and onCrush crushes what lies on top,
 * destroys the sprite and reports score.
 */
using System;
using UnityEngine;
using DG.Tweening;

namespace ClientCore.MatchGame.Piece
{
	public class Bear : BasePiece
	{
		protected Point from;

		public bool isBox;

		public BEAR_TYPE m_BearType;

		protected Point to;

		protected int area;

		private bool needScale = true;

		/// <summary>
		/// createSprite uses x and y as its dictionary key and sets needScale, which
		/// setBearPosition reads, so this order is needed. id 191 matches the hidden target number
		/// that Targets.initHiddens adds.
		/// </summary>
		public Bear(Point _from, Point _to)
		{
			name = "bear";
			layer = "bear";
			from = _from;
			to = _to;
			hp = 1;
			x = from.x;
			y = from.y;
			pieceColor = "bear";
			createSprite();
			setBearPosition();
			id = 191;
			countArea();
		}

		/// <summary>
		/// The effect arguments carry the name chosen in createSprite (bear1, bear2 or bear3), not
		/// "bear", plus the anchor cell.
		/// </summary>
		private void addScore()
		{
			string[] pieceeffect = new string[]
			{ 
				name, 
				"1", 
				x.ToString(), 
				y.ToString()
			};
			GridManager.Instance().targetManager.addScore(Constants.score_bear_per_piece, pieceeffect);
		}

		/// <summary>
		/// Returns false at the first covered cell that has ice, else true; the min/max ternaries
		/// accept the corners in either order.
		/// </summary>
		public bool canCrush()
		{
			bool result = true;
			GridManager gridManager = GridManager.Instance();
			for (int i = ((from.x >= to.x) ? to.x : from.x); i <= ((from.x >= to.x) ? from.x : to.x); i++)
			{
				for (int j = ((from.y >= to.y) ? to.y : from.y); j <= ((from.y >= to.y) ? from.y : to.y); j++)
				{
					if (gridManager.m_grids[i, j].haveIce())
					{
						result = false;
						break;
					}
				}
				if (!result)
				{
					return result;
				}
			}
			return result;
		}

		private void createSprite()
		{
			// Equal spans make a square, e.g. (2,3) to (4,5) spans 2 and 2. Otherwise bear3 is
			// picked when one side's cell count divides by 2 and the other's by 3, and only
			// exactly 2×3 or 3×2 skips scaling; every other shape gets bear2.
			isBox = Mathf.Abs(from.x - to.x) == Mathf.Abs(from.y - to.y);
			if (isBox)
			{
				m_piece = InstantiatePiece("bear1");
				m_BearType = BEAR_TYPE.BEAR2;
				name = "bear1";
			}
			else
			{
				if ((Mathf.Abs(from.x - to.x) + 1) % 2 == 0 && (Mathf.Abs(from.y - to.y) + 1) % 3 == 0 || (Mathf.Abs(from.x - to.x) + 1) % 3 == 0 && (Mathf.Abs(from.y - to.y) + 1) % 2 == 0)
				{
					m_piece = InstantiatePiece("bear3");
					if ((Mathf.Abs(from.x - to.x) + 1 == 2 && Mathf.Abs(from.y - to.y) + 1 == 3) || (Mathf.Abs(from.x - to.x) + 1 == 3 && Mathf.Abs(from.y - to.y) + 1 == 2))
					{
						needScale = false;
					}
					m_BearType = BEAR_TYPE.BEAR3;
					name = "bear3";
				}
				else
				{
					m_piece = InstantiatePiece("bear2");
					m_BearType = BEAR_TYPE.BEAR1;
					name = "bear2";
				}
			}
			Vector2 vector = new Vector2((float)x, (float)y);
			// Only the first bear anchored at a cell is recorded; a later one at the same cell
			// leaves the entry as it was.
			if (!GridManager.Instance().createManager._dicHidden.ContainsKey(vector))
			{
				GridManager.Instance().createManager._dicHidden.Add(vector, m_piece.GetComponentInChildren<SpriteRenderer>());
			}
		}

		private void crushAbovePieces()
		{
			GridManager gridManager = GridManager.Instance();
			for (int i = ((from.x >= to.x) ? to.x : from.x); i <= ((from.x >= to.x) ? from.x : to.x); i++)
			{
				for (int j = ((from.y >= to.y) ? to.y : from.y); j <= ((from.y >= to.y) ? from.y : to.y); j++)
				{
					// Striped, fish and bomb pieces on top are left standing; any other top piece
					// is crushed with origin "Special".
					if (gridManager.m_grids[i, j].getHighestPiece() != null && gridManager.m_grids[i, j].getHighestPiece().name != "striped" && gridManager.m_grids[i, j].getHighestPiece().name != "fish" && gridManager.m_grids[i, j].getHighestPiece().name != "bomb")
					{
						gridManager.m_grids[i, j].getHighestPiece().onCrush("Special");
					}
				}
			}
		}

		public Point getFrom()
		{
			return from;
		}

		/// <summary>
		/// Each side starts at 0.33 per cell, e.g. a 2×1 span gives x=0.66, y=0.33, and since x is
		/// wider y becomes 0.66 too; 4×6 and 6×9 shapes are then fixed at 2 and 3.
		/// </summary>
		private Vector3 getScale()
		{
			Vector3 vector = new Vector3(1f, 1f, 1f);
			vector.x = (float)(Mathf.Abs(from.x - to.x) + 1) * 0.33f;
			vector.y = (float)(Mathf.Abs(from.y - to.y) + 1) * 0.33f;
			Vector3 vector2 = vector;
			if (gridManager.rand.Next(1, 1000) < 50)
			{
				Debug.Log(string.Concat(new string[]
				{
					"bear x = ",
					x.ToString(),
					", size =",
					vector2.x.ToString(),
					", scaleX=",
					vector2.y.ToString()
				}));
			}
			if (Mathf.Abs(from.x - to.x) != Mathf.Abs(from.y - to.y) && Mathf.Abs(from.x - to.x) > Mathf.Abs(from.y - to.y))
			{
				vector2.y = vector2.x;
			}
			// For a 1×2 span, x=0.33 is tripled to 0.99 and swapped with y=0.66, giving (0.66,
			// 0.99).
			if (Mathf.Abs(from.x - to.x) < Mathf.Abs(from.y - to.y))
			{
				vector2.x *= 3f;
				float num = vector2.x;
				vector2.x = vector2.y;
				vector2.y = num;
			}
			if ((Mathf.Abs(from.x - to.x) + 1 == 4 && Mathf.Abs(from.y - to.y) + 1 == 6) || (Mathf.Abs(from.x - to.x) + 1 == 6 && Mathf.Abs(from.y - to.y) + 1 == 4))
			{
				vector2.x = 2f;
				vector2.y = 2f;
			}
			if ((Mathf.Abs(from.x - to.x) + 1 == 6 && Mathf.Abs(from.y - to.y) + 1 == 9) || (Mathf.Abs(from.x - to.x) + 1 == 9 && Mathf.Abs(from.y - to.y) + 1 == 6))
			{
				vector2.x = 3f;
				vector2.y = 3f;
			}
			return vector2;
		}

		private void countArea()
		{
			// The +1 counts both corner cells, so a 2-by-3 span gives area 6.
			int num = Mathf.Abs(from.y - to.y) + 1;
			int num2 = Mathf.Abs(from.x - to.x) + 1;
			area = num * num2;
		}

		public Point getTo()
		{
			return to;
		}

		public int GetArea()
		{
			return area;
		}

		/// <summary>
		/// The isCrushing guard makes clearing, destruction and scoring run once; covered pieces
		/// are crushed before this object is destroyed.
		/// </summary>
		public override void onCrush(string origin)
		{
			base.onCrush(origin);
			if (!isCrushing)
			{
				isCrushing = true;
				crushAbovePieces();
				onDisappear();
				addScore();
			}
		}

		public void onDisappear()
		{
			UnityEngine.Object.Destroy(m_piece);
		}

		protected void setBearPosition()
		{
			// The position is the midpoint of the two corner cells, pushed 0.1 along z; shapes
			// wider in x than in y are turned 90 degrees.
			getGameObject().transform.position = (Common.getPiecePosition(from.x, from.y) + Common.getPiecePosition(to.x, to.y)) / 2f + new Vector3(0f, 0f, 0.1f);
			getGameObject().transform.SetParent(GameObject.Find("board/pieces").transform);
			if (needScale)
			{
				getGameObject().transform.localScale = getScale();
			}
			if (Mathf.Abs(from.x - to.x) > Mathf.Abs(from.y - to.y))
			{
				getGameObject().transform.Rotate(0f, 0f, 90f);
			}
		}

		/// <summary>
		/// Ice is appended to the shared hiddenManager list, so iceCount becomes that list's total
		/// across all calls, not just this bear's cells.
		/// </summary>
		public void GetIce()
		{
			GridManager gridManager = GridManager.Instance();
			for (int i = ((from.x >= to.x) ? to.x : from.x); i <= ((from.x >= to.x) ? from.x : to.x); i++)
			{
				for (int j = ((from.y >= to.y) ? to.y : from.y); j <= ((from.y >= to.y) ? from.y : to.y); j++)
				{
					if (gridManager.m_grids[i, j].bottomPiece != null && (gridManager.m_grids[i, j].bottomPiece.name == "ice"))
					{
						gridManager.hiddenManager.icePiece.Add(gridManager.m_grids[i, j].bottomPiece);
					}
				}
			}
			gridManager.hiddenManager.iceCount = gridManager.hiddenManager.icePiece.Count;
		}
	}
}
