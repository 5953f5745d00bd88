/*
 * Movable middle-layer obstacle. Each crush runs the base crush, then either hides and disappears
 * the piece once hp is 0 (guarded by isCrushing) or redraws it for the hp left.
 */
using UnityEngine;

namespace ClientCore.MatchGame.Piece
{
	public class Shield : BaseObstacle
	{
		public Shield(int _x, int _y, int _hp)
			: base(_x, _y, _hp)
		{
			name = "shield";
			layer = "middle";
			moveable = true;
			disappearTime = 0f;
			isObstacle = true;
			pieceColor = "shield";
			createSprite();
			setPosition(x, y);
			id = 221;
		}

		private void createSprite()
		{
			m_piece = InstantiatePiece(pieceColor);
		}

		public override void onCrush(string origin)
		{
			base.onCrush(origin);
			if (hp == 0 && !isCrushing)
			{
				isCrushing = true;
				LeanTween.scale(m_piece, new Vector3(0f, 0f, 1f), 0.01f);
				onDisappear();
			}
			else
			{
				refreshPiece();
			}
		}

		public override void onNormalAffect()
		{
			onCrush(string.Empty);
		}
	}
}
