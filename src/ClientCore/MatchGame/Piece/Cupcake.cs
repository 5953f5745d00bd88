/*
 * Runs a multi-layer cupcake on the middle layer. Each crush hides the sprite while an effect for
 * the layer just lost plays, then shows it again. At zero hp the piece is removed from the effect
 * callback.
 */
namespace ClientCore.MatchGame.Piece {
	using UnityEngine;
	
	
	public class Cupcake : BaseObstacle {
		
		public Cupcake(int _x, int _y, int _hp) : 
				base(_x, _y, _hp) {
			name = "cupcake";
			layer = "middle";
			moveable = false;
			disappearTime = 0;
			id = 121;
		}
		
		public override void createPiece() {
			pieceColor = "cupcake_" + hp;
            m_piece = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("cupcake", PREFAB_TYPE.PIECE, 1);
			base.createPiece();
			refreshPiece();
		}
		
		public override void onCrush(string origin) {
			base.onCrush(origin);
			if ((isCrushing == false)) {
				m_piece.GetComponentInChildren<SpriteRenderer>().enabled = false;
				if ((hp == 0)) {
					isCrushing = true;
                    // hp + 1 is the layer just removed, so dropping to 0 plays level 1.
                    EffectManager.playCupcakeCrushEffect((Vector2)Common.getPiecePosition(x, y), hp + 1, delegate(){
                        m_piece.GetComponentInChildren<SpriteRenderer>().enabled = true;
						onDisappear();
					});
				}
				else if ((hp > 0)) {
                    EffectManager.playCupcakeCrushEffect((Vector2)Common.getPiecePosition(x, y), hp + 1, delegate()
                    {
                        m_piece.GetComponentInChildren<SpriteRenderer>().enabled = true;
					});
					// The new sprite is set now but stays hidden until the effect ends.
					refreshPiece();
				}
			}
		}
		
		public override void onNormalAffect() {
			onCrush(string.Empty);
		}
		
		/// <summary>
		/// Empty, so no base disappear effect plays.
		/// </summary>
		public override void playDisappearEffect() {
		}
		
		public override void refreshPiece() {
			if ((hp > 0)) {
				pieceColor = "cupcake_" + hp;
                spriteRender.sprite = blh.sprites[hp-1];
			}
		}
	}
}
