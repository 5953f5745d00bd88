/*
 * Defines a fixed middle-layer obstacle with id 341 that cannot be moved, does nothing on crush or
 * bomb, and is hidden after creation unless the user is in demo mode.
 */
using UnityEngine;

namespace ClientCore.MatchGame.Piece
{
	public class GridObstacleMask :BaseObstacle
	{
		public GridObstacleMask(int _x,int _y) : base (_x,_y,1)
		{
			name = "jellymachine";
			layer = "middle";
			moveable = false;
			pieceColor = "jellymachine";
			id = 341;
		}
		public override void createPiece ()
		{
			m_piece = InstantiatePiece ("jellymachine");
			setPosition (x,y);
			base.createPiece ();
			if(!GameRecord.User.IsDemoMode)
			{
				m_piece.SetActive (false);
			}
		}
		public override void onCrush (string origin)
		{
			
		}
		public override void onBomb ()
		{
			
		}
	}
}
