/*
 * Immovable middle-layer obstacle that regrows instead of leaving. When a crush brings hp to 0, it
 * resets to 3 and sends jam to a few randomly shuffled eligible cells. Each target cell is marked
 * isTargetByStrawberry so later scans skip it. The mark is cleared when the fly effect lands and
 * the jam is created.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ClientCore.MatchGame.Piece
{
	public class Strawberry : BaseObstacle
	{
		public Strawberry(int _x, int _y, int _hp)
			: base(_x, _y, _hp)
		{
			name = "strawberry";
			layer = "middle";
			moveable = false;
			refreshPiece();
			id = 151;
		}

		private void createJamInGrid(Point to)
		{
			EffectManager.playStrawberryFlyEffect(Common.getPiecePosition(x, y), Common.getPiecePosition(to.x, to.y), delegate
			{
				GridManager.Instance().m_grids[to.x, to.y].createJam();
				GridManager.Instance().m_grids[to.x, to.y].isTargetByStrawberry = false;
			});
		}

		/// <summary>
		/// Left empty because refreshPiece creates the sprite.
		/// </summary>
		public override void createPiece()
		{
		}

		private void generateJam()
		{
			List<Point> pieces = getPieces();
			if (pieces.Count > 0)
			{
				refreshPieces(pieces);
				// The count comes from GetRandom(1, 4) and is capped by the number of eligible
				// cells.
				int random = ToolsFunctions.GetRandom(1, 4);
				GridManager instance = GridManager.Instance();
				for (int i = 0; i < random && i < pieces.Count; i++)
				{
					instance.m_grids[pieces[i].x, pieces[i].y].isTargetByStrawberry = true;
					createJamInGrid(pieces[i]);
				}
			}
		}

		private List<Point> getPieces()
		{
			List<Point> list = new List<Point>();
			GridManager instance = GridManager.Instance();
			Level levelConfig = instance.getLevelConfig();
			for (int i = 0; i < levelConfig.getColumn(); i++)
			{
				for (int j = 0; j < levelConfig.getRow(); j++)
				{
					// A cell qualifies only if it is valid, has no bottom piece, is not already
					// targeted, holds a middle piece that is not a strawberry, and has no
					// conveyor.
					if (levelConfig.isValid(i, j) && instance.m_grids[i, j].bottomPiece == null && !instance.m_grids[i, j].isTargetByStrawberry && instance.m_grids[i, j].middlePiece != null && instance.m_grids[i, j].middlePiece.name != name && instance.m_grids[i, j].conveyorPiece == null)
					{
						list.Add(new Point(i, j));
					}
				}
			}
			return list;
		}

		public override void onCrush(string origin)
		{
			base.onCrush(origin);
			// The sprite is hidden during the crush effect, and both callbacks restore its scale.
			getGameObject().transform.localScale = new Vector3(0f, 0f, 1f);
			if (hp == 0 && !isCrushing)
			{
				isCrushing = true;
				// isCrushing stays true until the effect ends, so further crushes cannot trigger
				// another jam burst meanwhile.
				hp = 3;
				EffectManager.playStrawberryCrushEffect(Common.getPiecePosition(x, y), delegate
				{
					getGameObject().transform.localScale = new Vector3(1f, 1f, 1f);
					isCrushing = false;
					refreshPiece();
				});
				generateJam();
			}
			else
			{
				EffectManager.playStrawberryCrushEffect(Common.getPiecePosition(x, y), delegate
				{
					getGameObject().transform.localScale = new Vector3(1f, 1f, 1f);
					refreshPiece();
				});
			}
		}

		public override void onNormalAffect()
		{
			onCrush(string.Empty);
		}

		public override void playDisappearEffect()
		{
		}

		public override void refreshPiece()
		{
			// With hp 0 nothing is drawn. With hp 2 the prefab "strawberry_2" is loaded.
			if (hp > 0)
			{
				base.refreshPiece();
				m_piece = InstantiatePiece("strawberry_" + hp);
				setPosition(x, y);
			}
		}

		private void refreshPieces(List<Point> list)
		{
			for (int i = 0; i < list.Count; i++)
			{
				// Each position is swapped with an index from GetRandom(i, list.Count), shuffling
				// the list so the first entries are random picks.
				int index = ToolsFunctions.GetRandom(i, list.Count);
				Point value = list[i];
				list[i] = list[index];
				list[index] = value;
			}
		}
	}
}
