/*
 * Bottom-layer, immovable obstacle with 1 hp. Its visual is the object returned by the stream
 * creation effect, and its empty onCrush leaves it in place when crushed.
 */
using UnityEngine;

namespace ClientCore.MatchGame.Piece
{
	public class Stream : BaseObstacle
	{
		public Stream(int _x, int _y)
			: base(_x, _y, 1)
		{
			name = "stream";
			layer = "bottom";
			moveable = false;
			pieceColor = "stream";
			setPosition(x, y);
			id = 161;
		}

		public override void createPiece()
		{
			m_piece = EffectManager.playStreamCreateEffect(Common.getPiecePosition(x, y));
			base.createPiece();
		}

		public override void onCrush(string origin)
		{
		}
	}
}
