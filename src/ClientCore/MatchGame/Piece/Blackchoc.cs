/*
 * Drives a one-hit black chocolate obstacle. Normal and special effects both route to onCrush. At
 * zero hp it hides the piece and plays the chocolate disappear effect, and only then calls
 * onDisappear; it also flags the chocolate and jelly managers that a black chocolate was crushed.
 */
namespace ClientCore.MatchGame.Piece {
	using UnityEngine;
	
	
	public class Blackchoc : BaseObstacle {
		
		public Blackchoc(int _x, int _y) : 
				base(_x, _y, 1) {
			name = "blackchoc";
			layer = "middle";
			moveable = false;
			disappearTime = 0;
			id = 211;
			
		}
		
		public override void createPiece() {
			// refreshPiece runs first because it spawns the pooled object that base.createPiece
			// works on.
			refreshPiece ();
			base.createPiece ();
		}
		
		public override void onCrush(string origin) {
            base.onCrush(origin);
            if ((hp == 0) && (isCrushing == false))
            {
                isCrushing = true;
                // A near-instant shrink hides the piece while the effect plays; removal waits for
                // the effect callback.
                LeanTween.scale(m_piece, new Vector3(0, 0, 1), 0.01f);
                EffectManager.playChocolateDisappearEffect((Vector2)Common.getPiecePosition(x, y), delegate()
                {
                    onDisappear();
                });

                GridManager.Instance().chocManager.haveBlackChocCrushed = true;
                GridManager.Instance().jellyManager.isChocCrush = true;
            }
            else
            {
                refreshPiece();
            }
		}
		
		public override void onNormalAffect() {
			onCrush(string.Empty);
		}
		
		public override void onSpecialAffect() {
			onCrush(string.Empty);
		}
		
		public override void refreshPiece() {
            if ((hp > 0))
            {
                base.refreshPiece();
				pieceColor = "blackchoc";
                m_piece = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("blackchoc", PREFAB_TYPE.PIECE, 1);
				setPosition(x, y);
				refreshComponent();
			}
		}
	}
}
