/*
 * Runs the one-hit jam layer, spawned in the constructor; when crushed it is scaled to zero and
 * removed at once.
 */
namespace ClientCore.MatchGame.Piece {
	using UnityEngine;
	
	
	public class Jam : BaseObstacle {
		
		public Jam(int _x, int _y) : 
				base(_x, _y, 1) {
			name = "jam";
			layer = "jam";
			moveable = false;
			m_piece = BasePiece.InstantiatePiece("jam");
			setPosition(x, y);
		}
		
		/// <summary>
		/// Empty because the constructor already built the object.
		/// </summary>
		public override void createPiece() {
			
		}
		
		public override void onCrush(string origin) {
			base.onCrush(origin);
			if ((hp <= 0) && (isCrushing == false)) {
				isCrushing = true;
				getGameObject().transform.localScale = new Vector3(0f, 0f, 1f);
				onDisappear();
			}
		}
	}
}
