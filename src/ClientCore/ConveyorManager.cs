/*
 * Shifts pieces one step around closed conveyor loops read from the level config. initConveyors
 * gives every route cell a conveyor with its angle, straight or corner shape and flip.
 * unlockConveyor clears haveMovedThisTurn, so the next moveConveyor moves each cell's pieces to
 * the following cell and wraps the last cell's pieces to the first. moveGrid slides a piece to an
 * adjacent cell, or plays the portal animation when the hop is longer.
 */
using UnityEngine;
using System.Collections.Generic;
using ClientCore.MatchGame.Piece;

namespace ClientCore
{
	public class ConveyorManager
	{
		/// <summary>
		/// Starts true, so moveConveyor does nothing until unlockConveyor runs; each unlock allows
		/// one step.
		/// </summary>
		public bool haveMovedThisTurn=true;
		public bool noConveyor=true;

		public ConveyorManager()
		{

		}

		/// <summary>
		/// Returns a half-gap vector on the shared axis, with the opposite sign of the grid step
		/// from piece to destination. For example, piece (2,1) to destination (2,6) gives
		/// (0,-gap/2); cells sharing neither row nor column give zero.
		/// </summary>
		public Vector3 getPortalOffset(BasePiece piece, Grid destination)
		{
			Vector3 offset=new Vector3();
			if(piece.x==destination.x && piece.y<destination.y)
			{
				offset.y = -Constants.gap/2;
			}
			if(piece.x==destination.x && piece.y>destination.y)
			{
				offset.y = Constants.gap/2;
			}
			if(piece.y==destination.y && piece.x>destination.x)
			{
				offset.x = Constants.gap/2;
			}
			if(piece.y==destination.y && piece.x<destination.x)
			{
				offset.x = -Constants.gap/2;
			}
			return offset;
		}

		/// <summary>
		/// A step up in y gives 0, +x gives 270, -y gives 180 and -x gives 90. isSmaller reverses
		/// jumps longer than one cell, so a wrapped hop reads as the opposite step.
		/// </summary>
		float getRotation (Point from, Point to)
		{
			if (from.x != to.x || !isSmaller (from.y, to.y)) {
				if (isSmaller (from.x, to.x) && from.y == to.y) {
					return 270;
				}
				if (from.x == to.x && !isSmaller (from.y, to.y)) {
					return 180;
				}
				if (!isSmaller (from.x, to.x) && from.y == to.y) {
					return 90;
				}
			}
			return 0;
		}

		public void initConveyors ()
		{
			List<List<Point>> allRoutes = GridManager.Instance ().getLevelConfig ().getConveyor ();
			for (int i = 0; i < allRoutes.Count; i++) {
				
				for (int j = 0; j < allRoutes [i].Count; j++) {
					// Routes are loops: index 0 comes after the last point.
					int nextStep = (j + 1 != allRoutes [i].Count) ? j + 1 : 0;
					Point start = allRoutes [i] [j];
					Point end = allRoutes [i] [nextStep];
					bool isStr = isStraight (allRoutes [i], nextStep);
					// After a non-adjacent hop, the angle is taken from end to the cell after it,
					// so the exit cell faces its onward path.
					float rotation = (isGridNear(GridManager.Instance().m_grids[start.x,start.y],GridManager.Instance().m_grids[end.x,end.y]))?getRotation (start, end):getRotation (end,allRoutes[i][(nextStep+1) % allRoutes[i].Count]);
					GridManager.Instance ().m_grids [end.x, end.y].createConveyor (rotation, isStr, !isStr && isNeedFlip (allRoutes [i], nextStep));
				}
			}
			noConveyor = (allRoutes.Count == 0);
		}

		/// <summary>
		/// Manhattan distance of exactly one: orthogonal neighbours only, not diagonals or the same
		/// cell.
		/// </summary>
		public bool isGridNear (Grid grid1, Grid grid2)
		{
			return (Mathf.Abs (grid1.x - grid2.x) + Mathf.Abs (grid1.y - grid2.y) == 1);
		}

		/// <summary>
		/// Neighbours wrap around the loop. For example, before (3,2), now (2,2), after (2,1)
		/// matches the first pattern and flips.
		/// </summary>
		bool isNeedFlip (List<Point> list, int index)
		{
			bool isStr = false;
			int before = index - 1;
			int now = index;
			int after = index + 1;
			if (index == 0)
				before = list.Count - 1;
			if (index == list.Count - 1)
				after = 0;
			if (list [before].x > list [now].x && list [now].y > list [after].y)
				return true;
			if (list [before].y > list [now].y && list [now].x < list [after].x)
				return true;
			if (list [before].x < list [now].x && list [now].y < list [after].y)
				return true;
			if (list [before].y < list [now].y && list [now].x > list [after].x)
				return true;
			return isStr;
		}

		/// <summary>
		/// Plain less-than for values up to one apart, reversed beyond that: isSmaller(0,5) is
		/// false and isSmaller(5,0) is true.
		/// </summary>
		bool isSmaller(int a, int b)
		{
			if (Mathf.Abs (a - b) > 1)
				return a > b;
			else
				return a < b;
		}

		/// <summary>
		/// A cell is a corner only when its two neighbours differ by exactly one in both x and y.
		/// </summary>
		bool isStraight (List<Point> list, int index)
		{
			bool isStr = true;
			int before = index - 1;
			int after = index + 1;
			if (index == 0)
				before = list.Count - 1;
			if (index == list.Count - 1)
				after = 0;
			if (list [before].x != list [after].x && Mathf.Abs (list [before].x - list [after].x) == 1
				&& list [before].y != list [after].y && Mathf.Abs (list [before].y - list [after].y) == 1)
				isStr = false;
			return isStr;
		}

		public void moveConveyor ()
		{
			if (!haveMovedThisTurn) {
				haveMovedThisTurn = true;
				List<List<Point>> allRoutes = GridManager.Instance ().getLevelConfig ().getConveyor ();
				for (int i = 0; i < allRoutes.Count; i++) {
					// The last cell's pieces are saved and cleared first, so the loop can refill
					// this cell and hand the saved pieces to cell 0.
					BasePiece lastPieceMiddle = GridManager.Instance ().m_grids [allRoutes [i] [allRoutes [i].Count - 1].x, allRoutes [i] [allRoutes [i].Count - 1].y].middlePiece;
					BasePiece lastPieceTop = GridManager.Instance ().m_grids [allRoutes [i] [allRoutes [i].Count - 1].x, allRoutes [i] [allRoutes [i].Count - 1].y].topPiece;
					BasePiece lastPieceBottom = GridManager.Instance ().m_grids [allRoutes [i] [allRoutes [i].Count - 1].x, allRoutes [i] [allRoutes [i].Count - 1].y].bottomPiece;
					GridManager.Instance ().m_grids [allRoutes [i] [allRoutes [i].Count - 1].x, allRoutes [i] [allRoutes [i].Count - 1].y].middlePiece = null;
					GridManager.Instance ().m_grids [allRoutes [i] [allRoutes [i].Count - 1].x, allRoutes [i] [allRoutes [i].Count - 1].y].topPiece = null;
					GridManager.Instance ().m_grids [allRoutes [i] [allRoutes [i].Count - 1].x, allRoutes [i] [allRoutes [i].Count - 1].y].bottomPiece = null;
					// The loop runs backwards so each destination is already emptied. With 4 cells
					// the order is 2→3, 1→2, 0→1, then saved 3→0.
					for (int j = allRoutes [i].Count - 1; j >= 0; j--) {
						int before = (j != 0) ? j - 1 : allRoutes [i].Count - 1;
						Point fromPoint = allRoutes [i] [before];
						Point toPoint = allRoutes [i] [j];
						BasePiece movePieceMiddle = GridManager.Instance ().m_grids [fromPoint.x, fromPoint.y].middlePiece;
						BasePiece movePieceTop = GridManager.Instance ().m_grids [fromPoint.x, fromPoint.y].topPiece;
						BasePiece movePieceBottom = GridManager.Instance ().m_grids [fromPoint.x, fromPoint.y].bottomPiece;
						if (j == 0) {
							movePieceMiddle = lastPieceMiddle;
							movePieceTop = lastPieceTop;
							movePieceBottom = lastPieceBottom;
						}
						// Top and bottom pieces that are mid-crush are not moved; a null middle
						// piece is ignored by moveGrid.
						if (movePieceTop != null && !movePieceTop.isCrushing) 
							moveGrid (movePieceTop, GridManager.Instance ().m_grids [toPoint.x, toPoint.y]);
						if (movePieceBottom != null && !movePieceBottom.isCrushing) 
							moveGrid (movePieceBottom, GridManager.Instance ().m_grids [toPoint.x, toPoint.y]);
						moveGrid (movePieceMiddle, GridManager.Instance ().m_grids [toPoint.x, toPoint.y]);
						// At j 0 the source is the last cell, which was refilled at j = last, so
						// clearing it here would lose those pieces.
						if (j != 0) {
							GridManager.Instance ().m_grids [fromPoint.x, fromPoint.y].middlePiece = null;
							GridManager.Instance ().m_grids [fromPoint.x, fromPoint.y].topPiece = null;
							GridManager.Instance ().m_grids [fromPoint.x, fromPoint.y].bottomPiece = null;
						}
						GridManager.Instance ().m_grids [allRoutes [i] [j].x, allRoutes [i] [j].y].moveConveyor ();
					}
				}
			}
		}

		/// <summary>
		/// Adjacency and piecePortalAnimation both read the piece's old x and y, so those are
		/// updated only afterwards.
		/// </summary>
		public void moveGrid (BasePiece from, Grid to)
		{
			if (from != null) {
				bool nearGrid =  isGridNear(GridManager.Instance().m_grids[from.x , from.y],to);
				if(from.layer=="middle")
					to.middlePiece = from;
				if(from.layer=="top")
					to.topPiece = from;
				if(from.layer=="bottom")
					to.bottomPiece = from;
				if (nearGrid) {
					from.isMoving = true;
					// isMoving and the destination's isDroping clear only when the slide ends.
					LeanTween.move (from.getGameObject (), Common.getPiecePosition (to.x, to.y) + new Vector3 (0, 0, from.getGameObject ().transform.position.z), Constants.conveyorMoveTime)
							.setOnComplete (() => {
						from.isMoving = false;
						to.isDroping = false;
					});
				}   
				else {
					piecePortalAnimation (from, to);
				}
				from.x = to.x;
				from.y = to.y;
				from.refreshComponent ();
				// Pieces named collect drop out after reaching their new cell.
				if(from.name =="collect")
				{
					((Collect)from).dropOut();
				}
			}
		}

		/// <summary>
		/// The first move takes zero time. The piece then shrinks, jumps to the destination minus
		/// twice the offset, regrows and slides in over conveyorMoveTime.
		/// </summary>
		public void piecePortalAnimation (BasePiece piece, Grid destination)
		{
			Vector3 piece1Position = Common.getPiecePosition (piece.x, piece.y)+new Vector3(0,0,piece.getGameObject().transform.position.z);
			Vector3 piece2Position = Common.getPiecePosition (destination.x, destination.y) + new Vector3(0,0,piece.getGameObject().transform.position.z);
			Vector3 offset = getPortalOffset(piece,destination);
			Vector3 firstPosition = piece1Position + offset*0;
			Vector3 secondPosition = piece2Position - offset*2;
			LeanTween.move (piece.getGameObject (), firstPosition, Constants.conveyorMoveTime*0)
						.setOnComplete (() => {
				LeanTween.scale(piece.getGameObject(),new Vector3(0,0,1),0);
				LeanTween.move(piece.getGameObject(),secondPosition,0);
				LeanTween.scale(piece.getGameObject(),new Vector3(1,1,1),0);
				LeanTween.move (piece.getGameObject (), piece2Position, Constants.conveyorMoveTime)
					.setOnComplete (() => {
					destination.isDroping = false;
				});
			});
		}

		public void unlockConveyor ()
		{
			haveMovedThisTurn = false;
		}
	}
}
