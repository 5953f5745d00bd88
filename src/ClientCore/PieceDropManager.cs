/*
 * Chooses which piece a spawn port produces and moves pieces down the board, including diagonal
 * slides and portal hops. DropPieceTo moves a grid's middle piece to another grid, refusing some
 * diagonal moves. It starts the animation only when pieceDropType is 2. isHavePieceTop walks
 * upward, following portals, to find a piece or port that will refill a cell.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace ClientCore
{
	public class PieceDropManager {



		/// <summary>
		/// Holds one entry per level port; initDropGroup builds it and resetDropGroupSpeed indexes
		/// it.
		/// </summary>
		public static List<float> dropGroupSpeed;

		public static void createPieceFromPort (Level level,Grid grid)
		{
			// Type 0 ports spawn nothing. The new piece starts one row above the port and falls
			// into it at the port's speed.
			if (grid.portType.type > 0) {
				BasePiece piece = level.pieceGenerator.GenerateElementPrototype (grid);
				piece.setPosition (grid.x, grid.y + 1);
				GridManager.Instance ().m_grids [grid.x, grid.y].middlePiece = piece;
				piece.refreshComponent ();
				piece.dropSpeed = grid.portSpeed;
				NormalDropPieceTo (piece, grid);
			}
		}
		public static bool DropPieceTo (Grid grid1, Grid grid2, bool isPortal)
		{
			if (grid1.getHighestPiece () == null)
				return false;
			// A diagonal move from a grid that is not a portal entry is refused when grid2 can
			// still be filled from above and is not in the top row.
			bool missRate = grid1.x != grid2.x && !grid1.isPortalIn
				&& isHaveHigherPriority (grid1, grid2) && grid2.y < GridManager.Instance ().getLevelConfig ().getRow () - 1;
			if ( missRate)
				return false;
			if (isPortal) {
				if (Constants.pieceDropType == 2)
					PortalDropPieceAnimation (grid1, grid2);
			} else {
				if (Constants.pieceDropType == 2)
					NormalDropPieceTo (grid1.getHighestPiece (), grid2);
			}
			// The board state moves whatever pieceDropType is; only the animation depends on it.
			BasePiece piece = grid1.middlePiece;
			piece.x = grid2.x;
			piece.y = grid2.y;
			piece.refreshComponent ();
			piece.dropFromGrid = grid1;
			grid2.middlePiece = piece;
			grid1.middlePiece = null;
			return true;
		}

		public static string getDropPieceType (Grid grid)
		{
			string nextPieceID = GridManager.Instance ().pieceControl.getFullRandomType ();
			// Type 2 ports hand out their queued piece IDs in order, removing the matching count
			// with each one.
			if (grid.portType.type == 2 && grid.portType.pieces.Count > 0) {
				nextPieceID = Common.getPiecePrefabNameByID (grid.portType.pieces [0]);
				grid.portType.pieces.RemoveAt (0);
				grid.portType.counts.RemoveAt (0);
				return nextPieceID;
			}
			// Type 3 ports pick randomly from the grid's tap list.
			if (grid.portType.type == 3) {
				nextPieceID = Common.getPiecePrefabNameByID (grid.tapList [ToolsFunctions.GetRandom (0, grid.tapList.Count)]);
                grid.playTapEffect ();
				return nextPieceID;
			}
			// Collect levels skip repeat tracking; piece 201 is used while collectManager reports
			// a collect type above zero.
			if (GridManager.Instance ().getLevelConfig ().getType () == "collect") {
				if (GridManager.Instance ().collectManager.getCollectType () > 0) {
					nextPieceID = Common.getPieceNameByID(201);
				}
				return nextPieceID;
			}
			if (nextPieceID == grid.lastPiece) {
				grid.lastPieceSameCount++;
			} else {
				grid.lastPieceSameCount = 0;
			}
			// After more than two repeats, a reroll happens when GetRandom(1,100) falls below
			// (count+1)*20, which is 80 at count 3 and 100 at count 4. The loop then draws until
			// the type differs.
			if (grid.lastPieceSameCount > 2 && ToolsFunctions.GetRandom (1, 100) < (grid.lastPieceSameCount + 1) * 20) {
				while (nextPieceID == grid.lastPiece) {
					nextPieceID = GridManager.Instance ().pieceControl.getFullRandomType ();
				}
			} 
			grid.lastPiece = nextPieceID;
			return nextPieceID;
		}

		public static void initDropGroup ()
		{
			dropGroupSpeed = new List<float> ();
			List<PortType> allPort = GridManager.Instance ().getLevelConfig ().getPortType ();
			for (int i = 0; i < allPort.Count; i++) {
				dropGroupSpeed.Add (Constants.pieceDropTime);
			}
		}

		/// <summary>
		/// True when grid1 is not the cell directly above grid2 and something above grid2 will
		/// still drop into it.
		/// </summary>
		public static bool isHaveHigherPriority(Grid grid1, Grid grid2)
		{
			return GridManager.Instance ().m_grids [grid2.x, grid2.y + 1] != grid1 && isHavePieceTop (grid2);
		}

		static bool isHavePieceTop (Grid grid)
		{
			var gm = GridManager.Instance ();
			Level levelConfig = gm.getLevelConfig ();
			// In weekly levels of weekly type 1, a bottom piece with id 291 counts as a source,
			// both on grid itself and on each scanned cell.
			if (gm.getLevelConfig().m_TargetType == TARGET_TYPE.WEEKLY && gm.getLevelConfig().getWeeklyType() == 1 && grid.bottomPiece != null && grid.bottomPiece.id == 291) {
				return true;
			}
			int highY = grid.y + 1;
			int highX = grid.x;
			// A portal exit is fed from its entry, so the scan starts there.
			if (grid.isPortalOut) {
				highX = (int)grid.portalType.portal_in.x;
				highY = (int)grid.portalType.portal_in.y;
			}
			while (levelConfig.isValid (highX, highY)) {
				Grid testGrid = gm.m_grids [highX, highY];
				BasePiece piece = testGrid.getHighestPiece ();

				if (gm.getLevelConfig().m_TargetType == TARGET_TYPE.WEEKLY && gm.getLevelConfig().getWeeklyType() == 1 && gm.m_grids[highX, highY].bottomPiece != null && gm.m_grids[highX, highY].bottomPiece.id == 291) {
					return true;
				}
				// An immovable piece on an obstacle or flip door, or an ice bottom with no piece,
				// blocks the column and returns false.
				if (piece != null) {
					if (gm.m_grids [highX, highY].isObstacle () && !piece.moveable)
						return false;
					if (gm.m_grids [highX, highY].bottomPiece != null && gm.m_grids [highX, highY].bottomPiece.name.Equals ("flipdoor") && !piece.moveable) {
						return false;
					}
				} else if (testGrid.bottomPiece != null && testGrid.bottomPiece.name.Equals ("ice")) {
					return false;
				}
				// Any port or remaining piece means the cell will be refilled.
				if (gm.m_grids [highX, highY].isPort || piece != null)
					return true;
				if (gm.m_grids [highX, highY].isPortalOut && gm.m_grids [highX, highY].portalType != null) {
					PortalType pt = gm.m_grids [highX, highY].portalType;
					highX = (int)pt.portal_in.x;
					highY = (int)pt.portal_in.y;
				} else {
					highY++;
				}
			}
			return false;
		}

		/// <summary>
		/// Diagonal drops start faster, at pieceDropSpeed plus two accelerations; straight drops
		/// undo any leftover rotation over 0.1 seconds.
		/// </summary>
		static void NormalDropPieceTo (BasePiece piece, Grid grid)
		{
			piece.dropDirection = new Vector2 (0, -1);
			if (piece.x != grid.x) {
				piece.dropSpeed = Constants.pieceDropSpeed + 2 * Constants.pieceDropAccelerate;
				piece.dropDirection = new Vector2 (grid.x > piece.x ? 1 : -1, -1);
			} else if (piece.getGameObject ().transform.rotation.z > 0) {
				LeanTween.rotate (piece.getGameObject (), new Vector3 (), 0.1f);
			}
			// A speed already set, such as the port speed from createPieceFromPort, is kept.
			if (piece.dropSpeed == 0) {
				piece.dropSpeed = Constants.pieceDropSpeed;
			}
            Vector3 newPos = Common.getPiecePosition (grid.x, grid.y);
			piece.targetPosX = newPos.x;
			piece.targetPosY = newPos.y;

            piece.StartDrop();
		}
        
		/// <summary>
		/// Sets the vanish point half a gap lower in y than grid1 and the reappear point half a gap
		/// higher than grid2. A drop is started only when the piece's dropSpeed is 0.
		/// </summary>
		public static void PortalDropPieceAnimation (Grid grid1, Grid grid2)
		{
			Vector3 piece1Position = Common.getPiecePosition (grid1.x, grid1.y);
			Vector3 piece2Position = Common.getPiecePosition (grid2.x, grid2.y);
			Vector3 firstPosition = new Vector3 (piece1Position.x,piece1Position.y - Constants.gap/2, piece1Position.z);
			Vector3 secondPosition = new Vector3 (piece2Position.x, piece2Position.y + Constants.gap/2, piece2Position.z);
			BasePiece bp = grid1.getHighestPiece ();
			bp.disappearPosX = firstPosition.x;
			bp.disappearPosY = firstPosition.y;
			bp.shownPos = secondPosition;
			bp.targetPosX = secondPosition.x; 
			bp.targetPosY = secondPosition.y;
			if (bp.dropSpeed == 0) {
				bp.dropDirection = new Vector2 (0, -1);
				bp.dropSpeed = Constants.pieceDropSpeed;
				bp.StartDrop ();
			}
		}
		/// <summary>
		/// Tween version: the piece moves to the vanish point over half of pieceDropTime, then
		/// shrinks, jumps and regrows at the reappear point at once. It takes the other half to
		/// reach grid2, then clears grid2.isDroping.
		/// </summary>
		public static void PortalDropPieceAnimationTween (Grid grid1, Grid grid2)
		{
			Vector3 piece1Position = Common.getPiecePosition (grid1.x, grid1.y);
			Vector3 piece2Position = Common.getPiecePosition (grid2.x, grid2.y);
			Vector3 firstPosition = new Vector3 (piece1Position.x,piece1Position.y - Constants.gap/2, piece1Position.z);
			Vector3 secondPosition = new Vector3 (piece2Position.x, piece2Position.y + Constants.gap/2, piece2Position.z);
			GameObject piece = grid1.getHighestPiece().getGameObject();
			LeanTween.move (piece, firstPosition, Constants.pieceDropTime/2)
				.setOnComplete (() => {
				LeanTween.scale(piece,new Vector3(0,0,1),0);
				LeanTween.move(piece,secondPosition,0);
				LeanTween.scale(piece,new Vector3(1,1,1),0);
				LeanTween.move (piece, piece2Position, Constants.pieceDropTime/2)
					.setOnComplete (() => {
					grid2.isDroping = false;
				});
			});
		}

		public static void resetDropGroupSpeed(int id)
		{
			PieceDropManager.dropGroupSpeed [id] = Constants.pieceDropTime;
		}
	}
}
