/*
 * Obstacle on the "under" layer whose sprite is chosen by its hit points: with hp 2, createPiece
 * loads the prefab "popsicle_2".
 */
using UnityEngine;

namespace ClientCore.MatchGame.Piece
{
	public class Popsicle : BaseObstacle
	{
		public Popsicle(int _x, int _y, int _hp)
			: base(_x, _y, _hp)
		{
			name = "popsicle";
			layer = "under";
			id = 361;
		}

		public override void createPiece()
		{
			pieceColor = "popsicle_" + hp;
			m_piece = InstantiatePiece("popsicle_" + hp);
			setPosition(x, y);
		}
	}
}
