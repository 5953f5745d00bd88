/*
 * Decides whether the board has any swap that makes a match, keeps the best candidate swaps as a
 * hint, and reshuffles the board when none exist. checkNoMoves walks every playable cell, and
 * isPieceMovesCanElim test-swaps it with each neighbour, asks pieceCanElim whether a match forms,
 * then swaps back. The largest groups found go into _tempLines, and one of them is copied into
 * pieces. showMoveHint later animates whatever pieces holds, and resetPiece undoes that. All state
 * is static and shared, so each check overwrites the previous hint. When no move exists,
 * refreshAllPiece shuffles the plain pieces until a move appears, tweens them to their new cells
 * and hands control to MainState_CheckAndCrush.
 */
using System;
using System.Collections.Generic;
using ClientCore;
using UnityEngine;

namespace ClientCore.MatchGame.Util
{
	public class MoveHelper
	{
		/// <summary>
		/// Pooled hint effects spawned by showMoveHint; resetPiece cancels their tweens and
		/// despawns them.
		/// </summary>
		private static List<GameObject> effects = new List<GameObject>();
		private static List<ConnectedGraphs> graphs = new List<ConnectedGraphs>();
		private static List<GameObject> hintPieces = new List<GameObject>();
		/// <summary>
		/// Cells of the current hint, cleared at the start of each check and refilled by
		/// chooseHighPropertityMoves or by a special swap.
		/// </summary>
		private static List<Point> pieces = new List<Point>();
		/// <summary>
		/// Size of the largest candidate group seen in the current check; it starts at 3, so a
		/// group is recorded only when it has at least 3 entries.
		/// </summary>
		private static int _lastGraphsNode = 3;

		/// <summary>
		/// Candidate hint groups of the largest size found so far, each a list of cell coordinates
		/// that includes the swap partner.
		/// </summary>
		private static List<List<Vector2>> _tempLines = new List<List<Vector2>>();

		public MoveHelper ()
		{
		}

		/// <summary>
		/// Returns true when no swap on the board makes a match. A cell is tested if it is not an
		/// obstacle or if its top piece is named "chess". As a side effect, the chosen hint ends up
		/// in pieces.
		/// </summary>
		public static bool checkNoMoves()
		{
			GridManager gm = GridManager.Instance();
			Level max = gm.getLevelConfig();
			bool isHaveMoves = false;
			pieces.Clear();
			_tempLines.Clear();
			_lastGraphsNode = 3;

			for (int i = 0; i < max.getColumn(); i++)
			{
				for (int j = 0; j < max.getRow(); j++)
				{
					if (max.isValid(i,j) && gm.m_grids[i, j].getHighestPiece() != null && (!gm.m_grids[i, j].isObstacle() || gm.m_grids[i, j].getHighestPiece().name == "chess"))
						if (isPieceMovesCanElim(i, j))
						{
							isHaveMoves = true;
						}

				}
			}
			// Runs even when a move was found, so the hint is ready for showMoveHint.
			chooseHighPropertityMoves();

			return !isHaveMoves;
		}

		public static void chooseHighPropertityMoves()
		{
			if(_tempLines.Count > 0)
			{
				pieces.Clear();
				// Picks one of the equally large groups at random, so repeated hints can differ.
				int index = ToolsFunctions.GetRandom(0, _tempLines.Count);
				List<Vector2> pointList = _tempLines[index];
				for(int i = 0; i<pointList.Count; i++)
				{
					pieces.Add(new Point((int)pointList[i].x,(int)pointList[i].y));
				}
			}
		}

		/// <summary>
		/// Only non-obstacle cells whose top piece is a NormalPiece named "normal" are shuffled;
		/// every other piece stays in place.
		/// </summary>
		public static List<Point> getAllRefreshPiece()
		{
			List<Point> list = new List<Point>();
			GridManager gm = GridManager.Instance();
			Level max = gm.getLevelConfig();
			for (int i = 0; i < max.getColumn(); i++)
			{
				for (int j = 0; j < max.getRow(); j++)
				{
					Grid grid = gm.m_grids[i, j];
					if (grid.isObstacle()) continue;
					BasePiece bp = grid.getHighestPiece();
					if (bp != null && bp is NormalPiece && bp.name == "normal") list.Add(new Point(i, j));
				}
			}
			return list;
		}

		/// <summary>
		/// Counts a run of matching pieces that starts at (x,y) and steps by direction. It stops at
		/// the 0..8 bounds or at the first piece that differs or cannot move. The start cell is
		/// left out of both the result and pieces. Example: three in a row from the start counts 3
		/// and returns 2.
		/// </summary>
		private static int getLineSameCount(int x, int y, int direction)
		{
			int count = 0;
			int type = GridManager.Instance().m_grids[x, y].middlePiece.Type();
			Point pos = new Point(x, y);
			while (isPieceValid(pos))
			{
				if (!isPieceNormalAndSame(pos, type)) break;
				count++;
				if (count > 1) pieces.Add(pos);
				pos = getNextPiece(pos, direction);
			}
			return count - 1;
		}

		private static Point getNextPiece(Point pos, int direction)
		{
			return pos + Constants.direction_offset[direction];
		}

		/// <summary>
		/// Test-swaps (x,y) with each of its four neighbours. A swap that combines special pieces
		/// counts at once and replaces the hint with just that pair. Otherwise the pieces are
		/// exchanged and the neighbour cell is checked for a match. The second swapPiece call then
		/// restores the board, because swapping is its own inverse.
		/// </summary>
		private static bool isPieceMovesCanElim(int x, int y)
		{
			bool flag = false;
			GridManager gm = GridManager.Instance();
			Level max = gm.getLevelConfig();

			for (int i = 0; i < 4; i++)
			{
				int newX = x + Constants.direction_offset[i].x;
				int newY = y + Constants.direction_offset[i].y;
				if (max.isValid(newX, newY))
				{
					Grid g = gm.m_grids[newX, newY];
					if (g.isObstacle()) continue;


					gm.specialCombian.getSpecialTypes(gm.m_grids[x, y].getHighestPiece(), gm.m_grids[newX, newY].getHighestPiece());
					if (gm.specialCombian.haveSpecialInExchange())
					{
						gm.specialCombian.resetVars();
						flag = true;

						pieces.Clear();
						pieces.Add(new Point(x, y));
						pieces.Add(new Point(newX, newY));

						_tempLines.Clear();
						List<Vector2> pointList = new List<Vector2>();
						pointList.Add(new Vector2((float)x,(float)y));
						pointList.Add(new Vector2((float)newX,(float)newY));
						_tempLines.Add(pointList);
					}
					else
					if (gm.m_grids[newX, newY].middlePiece != null
						&& (
							 !gm.m_grids[newX, newY].isObstacle()
							 || (
								 (
								  gm.m_grids[newX, newY].getHighestPiece() != null
								  && (
									  gm.m_grids[newX, newY].getHighestPiece().moveable
									  || Common.isStringAObstacleNeedCompute(gm.m_grids[newX, newY].getHighestPiece().name)
								     )
								 )
							    )
						   )
					)
					{
						swapPiece(gm.m_grids[x, y], gm.m_grids[newX, newY]);

						// After the swap, the piece that was at (x,y) sits at (newX,newY), so that
						// cell is where a new match would form.
						if (pieceCanElim(newX, newY, true, x , y))
						{
							flag = true;
						}
						swapPiece(gm.m_grids[x, y], gm.m_grids[newX, newY]);
					}
				}
			}
			return flag;
		}

		private static bool isPieceNormalAndSame(Point pos, int type)
		{
			GridManager gm = GridManager.Instance();
			Grid g = gm.m_grids[pos.x, pos.y];
			return g.getHighestPiece() != null && g.getHighestPiece().moveable && g.getHighestPiece().Type() == type;
		}

		private static bool isPieceValid(Point pos)
		{
			// Accepts coordinates 0 through 8 on both axes, whatever the level's column and row
			// count.
			return pos.x >= 0 && pos.x <= 8 && pos.y >= 0 && pos.y <= 8;
		}

		/// <summary>
		/// Clears any shown hint, then reshuffles only if there is no move and every piece has
		/// settled; otherwise pieces keeps the hint for later display.
		/// </summary>
		public static void onIdleStateEnter()
		{
			MoveHelper.resetPiece();
			if (MoveHelper.checkNoMoves())
			{
					if(GridManager.Instance().IsAllPieceStable())
					{
						TSingleton<GoodsManager>.Singleton.TiShiType = 6;
						TSingleton<UIManager>.Singleton.ShowWindow("TiShiFanKui", null, UILayer.Notice, null, true);
						MoveHelper.refreshAllPiece();
					}
			}
		}

		/// <summary>
		/// Rebuilds the connected group at (x,y); a non-empty shape means the swap forms a match.
		/// The move is rejected if the top piece at (x,y) is a lock, if either cell's middle piece
		/// is a mouse, honeyPot or gasfish, or if IsCanMove returns true for the pair.
		/// </summary>
		private static bool pieceCanElim(int x, int y, bool vertical, int origin_x, int origin_y)
		{
			ConnectedGraphs cg = GridManager.Instance().GetConnectedGraphs(x, y);
			cg.Rebuild(x, y, true);

			if (cg.shape != string.Empty
				&& GridManager.Instance().m_grids[x , y].getHighestPiece() != null
				&& GridManager.Instance().m_grids[x , y].getHighestPiece().name != "lock"
				&& GridManager.Instance().m_grids[origin_x , origin_y].middlePiece != null 
				&& GridManager.Instance().m_grids[origin_x , origin_y].middlePiece.name != "mouse"
				&& GridManager.Instance().m_grids[x , y].middlePiece.name != "mouse"
				&& GridManager.Instance().m_grids[origin_x , origin_y].middlePiece.name != "honeyPot"
				&& GridManager.Instance().m_grids[x , y].middlePiece.name != "honeyPot"
				&& GridManager.Instance().m_grids[origin_x , origin_y].middlePiece.name != "gasfish"
				&& GridManager.Instance().m_grids[x , y].middlePiece.name != "gasfish"
				&& !GridManager.Instance().IsCanMove(GridManager.Instance().m_grids[x , y].middlePiece,GridManager.Instance().m_grids[origin_x , origin_y].middlePiece))
			{


				// Adds the swap partner, so the hint highlights both cells of the move.
				cg.getGraph().Add(new Vector2(origin_x, origin_y));

				int pieceCount = cg.getGraph().Count;
				// Keeps only the largest groups: a bigger one replaces the list and an equal one
				// joins it. Example: once a 4-entry group sets the size to 4, another 4 is
				// appended, and a 5 clears both and sets the size to 5. A smaller group is not
				// stored but still counts as a move.
				if(pieceCount > _lastGraphsNode)
				{
					_tempLines.Clear();
					_tempLines.Add(cg.GetGraphCopy());
					_lastGraphsNode = pieceCount;
				}
				else if(pieceCount==_lastGraphsNode)
				{
					_tempLines.Add(cg.GetGraphCopy());
					_lastGraphsNode = pieceCount;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Locks input and enters the refresh state, then shuffles and animates over two delayed
		/// steps. The delays are 0 frames before the game is ready and 5 after, so an initial
		/// shuffle happens at once.
		/// </summary>
		public static void refreshAllPiece()
		{
			GridManager.Instance().touchLock = true;
			GridManager.Instance().getMain().GetFSM().ChangeState(MainState_Refresh.Instance());
			
			int delay = !MainState_Ready.Instance().isReady ? 0 : 5;
			FrameScheduler.Instance().add(delay, () =>
			                              {
				List<Point> allpiece = getAllRefreshPiece();
				allpiece = refreshPiecesLoop(allpiece);
				FrameScheduler.Instance().add(delay, () =>
				                              {
					resetAllPiecePosition(allpiece);
					GridManager.Instance().getMain().GetFSM().ChangeState(MainState_CheckAndCrush.Instance());
				}
				);
			});
		}

		/// <summary>
		/// Fisher-Yates style pass: each entry swaps with a random later one only when
		/// PieceCreater.isPieceLegal accepts both colours in their new cells. The list entries are
		/// swapped along with the pieces.
		/// </summary>
		public static List<Point> refreshList(List<Point> list)
		{
			GridManager gm = GridManager.Instance();
			for (int i = 0; i < list.Count; i++)
			{
				int other = ToolsFunctions.GetRandom(i, list.Count);
				if (PieceCreater.isPieceLegal(list[other].x, list[other].y, gm.m_grids[list[i].x, list[i].y].getMiddlePieceColor()) && PieceCreater.isPieceLegal(list[i].x, list[i].y, gm.m_grids[list[other].x, list[other].y].getMiddlePieceColor()))
				{
					swapPiece(gm.m_grids[list[i].x, list[i].y], gm.m_grids[list[other].x, list[other].y]);
					Point tmp = list[i];
					list[i] = list[other];
					list[other] = tmp;
				}
			}
			return list;
		}

		/// <summary>
		/// Shuffles once, then up to 500 more times while checkNoMoves still reports no move.
		/// Reaching the cap marks the level as ended and shows the stuck message instead of looping
		/// on.
		/// </summary>
		public static List<Point> refreshPiecesLoop(List<Point> list)
		{
			int count = 0;
			int bigCount = 500;
			list = refreshList(list);
			while (count < bigCount && checkNoMoves())
			{
				list = refreshList(list);
				count++;
			}
			if (count == bigCount && checkNoMoves())
			{
				GridManager.Instance().targetManager.isEnd = true;
				TSingleton<UIManager>.Singleton.ShowWindow("NoTarget", new object[]{"Sorry, this situation gets stuck, please try again for FREE"}, UILayer.Popup, null, false);
			}

			return list;
		}

		/// <summary>
		/// Moves each shuffled piece from its old screen place to its new grid position, over 0.4
		/// seconds once the game is ready and instantly before that.
		/// </summary>
		private static void resetAllPiecePosition(List<Point> list)
		{
			TSingleton<AudioMain>.Singleton.eventInit(18);
			GridManager gm = GridManager.Instance();
			for (int i = 0; i < list.Count; i++)
			{
				Grid g = gm.m_grids[list[i].x, list[i].y];
				BasePiece piece = g.middlePiece;
				if (piece != null)
				{
					piece.refreshComponent();
				}
				LeanTween.move(piece.getGameObject(), Common.getPiecePosition(piece.x, piece.y), !MainState_Ready.Instance().isReady ? 0f : 0.4f).setEase(LeanTweenType.easeOutQuad);
			}
		}

		public static void resetPiece()
		{
			for (int i = 0; i < effects.Count; i++)
			{
				if (effects[i] != null)
				{
					LeanTween.cancel(effects[i]);
					TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effects[i], PREFAB_TYPE.EFFECT);
				}
			}
			for (int i = 0; i < hintPieces.Count; i++)
			{
				if (hintPieces[i] != null && (GridManager.Instance().pieceTouched == null || GridManager.Instance().pieceTouched.getGameObject() != hintPieces[i]))
				{
					LeanTween.cancel(hintPieces[i]);
					hintPieces[i].transform.localScale = new Vector3(1f, 1f, 1f);
				}
			}
			hintPieces.Clear();
			effects.Clear();
			pieces.Clear();
			graphs.Clear();
		}

		/// <summary>
		/// pieces is pointed at the caller's list, so the Clear after showing the hint also empties
		/// that list.
		/// </summary>
		public static void setCustomPieces(List<Point> piece)
		{
			pieces = piece;
			showMoveHint();
			pieces.Clear();
		}

		/// <summary>
		/// Needs at least two cells. effects must be empty on entry, as resetPiece leaves it, so
		/// that index i names the entry just added before the pooled effect replaces it.
		/// </summary>
		public static void showMoveHint()
		{
			if(pieces.Count > 1){
				for (int i = 0; i < pieces.Count; i++)
				{
					GameObject obj = GridManager.Instance().m_grids[pieces[i].x, pieces[i].y].middlePiece.getGameObject();
					Common.scaleGameObjectMoveHelper(obj, new Vector3(1.2f, 1.2f, 1.0f), 0.8f, 0, 65535);
					hintPieces.Add(obj);
					effects.Add(obj);		
					effects[i] = TSingleton<PrefabPoolManager>.Singleton.SpawnObject ("E_MoveTiShi", PREFAB_TYPE.EFFECT, 1);
					effects[i].transform.position = obj.transform.position + new Vector3(0, 0, 0.1f);
					effects[i].transform.SetParent(obj.transform);
				}
			}
		}

		/// <summary>
		/// Exchanges the pieces of two cells and updates their stored coordinates, treating p1's
		/// highest piece as its middle piece. Calling it twice with the same cells restores the
		/// board.
		/// </summary>
		private static void swapPiece(Grid p1, Grid p2)
		{
			BasePiece tmp = p1.getHighestPiece();
			p2.middlePiece.x = p1.x;
			p2.middlePiece.y = p1.y;
			tmp.x = p2.x;
			tmp.y = p2.y;
			tmp.refreshComponent();
			p1.middlePiece = p2.middlePiece;
			p2.middlePiece = tmp;
			p1.middlePiece.refreshComponent();
		}
	}
}
