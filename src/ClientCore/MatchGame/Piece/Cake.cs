/*
 * Runs a multi-layer cake on the top layer. After the base crush logic changes hp, a remaining
 * cake swaps sprite and wobbles, and an emptied one disappears. Every crush down to zero plays a
 * sound and a crush effect chosen by hp.
 */
namespace ClientCore.MatchGame.Piece {
	using UnityEngine;
	
	
	public class Cake : BaseObstacle {
		
		public Cake(int _x, int _y, int _hp) : 
				base(_x, _y, _hp) {
			name = "cake";
			layer = "top";
			moveable = false;
			id = 101;
		}
		
		public override void createPiece() {
			pieceColor = "cake_" + hp;
			m_piece = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("cake", PREFAB_TYPE.PIECE, 1);
			base.createPiece();
			refreshPiece();
		}
		
		public override void onCrush(string origin) {
			base.onCrush(origin);
			if ((hp <= 0) && (isCrushing == false)) {
				isCrushing = true;
				onDisappear();
			}
			else if (hp > 0) {				
				refreshPiece();
				shakePiece();
			}
            // Runs for both branches, including the final crush at hp 0; negative hp plays
            // nothing.
            if (hp >= 0)
            {
                playCrushEffect();
            }
		}
		
		public override void onNormalAffect() {
			onCrush(string.Empty);
		}
		
		public void playCrushEffect() {
            GSoundManager.instance.PlayAudio(36, 0f, false);
            // The effect row is 70 + hp, so the last crush uses row 70 and hp 2 uses row 72.
            GameObject effect = EffectManager.playEffectByName(TSingleton<TableDB>.Singleton.PieceEffctTable[70 + hp].m_PieceEffectName, Common.getPiecePosition(x, y) + new Vector3(0, 0, -0.1f), Vector3.zero, GameObject.Find("board/pieces"));
            // Tweening z to its own value serves as a one second timer before the effect returns
            // to the pool.
            LeanTween.moveZ(effect, effect.transform.position.z, 1f).setOnComplete(() =>
            {
                TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
            });
		}

        /// <summary>
        /// Jitters the piece 0.02 left and right four times over 0.32 seconds, then returns it to
        /// the captured start position over 0.1 seconds.
        /// </summary>
        public void shakePiece()
        {
            Vector3 pos = m_piece.transform.position;
            float shake = 0.02f;
            LeanTween.move(m_piece, pos + new Vector3(-shake, 0, 0), 0.06f).setOnComplete(() =>
                {
                    LeanTween.move(m_piece, pos + new Vector3(shake, 0, 0), 0.06f).setOnComplete(()=>
                        {
                            LeanTween.move(m_piece, pos + new Vector3(-shake, 0, 0), 0.1f).setOnComplete(()=>
                                {
                                    LeanTween.move(m_piece, pos + new Vector3(shake, 0, 0), 0.1f).setOnComplete(()=>
                                        {
                                            LeanTween.move(m_piece, pos, 0.1f);
                                        });
                                });
                        });
                });
        }
		
		public override void refreshPiece() {
			if ((hp > 0)) {
				pieceColor = "cake_" + hp;
				// hp 2 shows blh.sprites[1].
				spriteRender.sprite = blh.sprites[hp-1];
			}
		}
	}
}
