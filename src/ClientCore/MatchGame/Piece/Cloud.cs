/*
 * Runs a multi-hit cloud on the middle layer whose object comes from refreshPiece. Each hit plays
 * the cloud effect and a sound, and the hit that leaves hp at 1 also fires a random-coloured fish
 * as a special. The final hit hides the cloud, restores its scale after the effect and removes it
 * after 0.4 seconds.
 */
namespace ClientCore.MatchGame.Piece {
	using UnityEngine;
	
	
	public class Cloud : BaseObstacle {
		
		public Cloud(int _x, int _y, int _hp) : 
				base(_x, _y, _hp) {
			name = "yun";
			layer = "middle";
			moveable = false;
			disappearTime = 0;
			// Called here because createPiece is empty; refreshPiece builds the object.
			refreshPiece ();
			id = 261;
		}
		
		public override void createPiece() {
			
		}
		
		private void fireRocket() {
			// The created piece must be a Fish for the cast below; it is crushed at once as a
			// Special without its own effect.
			BasePiece piece = PieceCreater.createPieceByConfigName(GridManager.Instance().pieceControl.getRandomType() + "_fish", x, y);
			((Fish)(piece)).hitEffect = PIECE_EFFCT_TYPE.FISH_HIT_COLOR;
			piece.noEffect = true;
			piece.isHoldGrid = true;
			piece.onCrush("Special");
			EffectManager.playWeeklyRocketCollectEffect(Common.getPiecePosition(x, y), false);
		}
		
		public override void onCrush(string origin) {
			base.onCrush(origin);
			if ((hp <= 0) && (isCrushing == false)) {
				isCrushing = true;
				LeanTween.scale(m_piece, new Vector3(0, 0, 1), 0f);
				EffectManager.playWeeklyRocketCloudEffect(Common.getPiecePosition(x, y), m_piece.GetComponent<SpriteRenderer>().sprite, delegate() {
					LeanTween.scale(m_piece, new Vector3(1, 1, 1), 0.01f);
				});
				LeanTween.delayedCall(0.4f, delegate() {
					onDisappear();
				});
			}
			else if (hp > 0) {
				refreshPiece ();
				EffectManager.playWeeklyRocketCloudEffect(Common.getPiecePosition(x, y), m_piece.GetComponent<SpriteRenderer>().sprite, delegate() {
					LeanTween.scale(m_piece, new Vector3(1, 1, 1), 0.01f);
				});
				if (hp == 1) {
					fireRocket();
				}
				Common.shakeGameObject(m_piece, m_piece.transform.position, 0.06f, 0.05f, 3);
			}
			TSingleton<AudioMain>.Singleton.eventInit(204);
		}
		
		public override void onNormalAffect() {
			onCrush(string.Empty);
		}
		
		public override void refreshPiece() {
            base.refreshPiece();
			if ((hp > 0)) {
				m_piece = BasePiece.InstantiatePiece("yun_0");
                m_piece.transform.localScale = new Vector3(1, 1, 1);
				setPosition(x, y);
			}
		}
	}
}
