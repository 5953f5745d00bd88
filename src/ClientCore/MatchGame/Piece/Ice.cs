/*
 * Runs a multi-layer ice sheet on the bottom layer. Every crush plays a sound and the ice crush
 * effect, and a remaining layer swaps sprite. The final crush drops the grid's bottom ice from
 * hiddenManager.icePiece before disappearing.
 */
namespace ClientCore.MatchGame.Piece {
	using System;
	using UnityEngine;
	
	
	public class Ice : BaseObstacle {
		
		private SpriteList _spriteList;
		
		public Ice(int _x, int _y, int _hp) : 
				base(_x, _y, _hp) {
			name = "ice";
			layer = "bottom";
			moveable = false;
			disappearTime = 0;
			id = 131;
		}
		
		public override void createPiece() {
			pieceColor = "ice_" + hp;

            m_piece = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("ice", PREFAB_TYPE.PIECE, 1);
            // The pooled object's scale is reset to 1 before use.
            m_piece.transform.localScale = new Vector3(1, 1, 1);
			setPosition(x, y);
			// Taken before refreshPiece, which indexes it.
			_spriteList = m_piece.GetComponent<SpriteList>();
			base.createPiece();
			refreshPiece();
		}
		
		public override void onCrush(string origin) {
			base.onCrush(origin);
			TSingleton<AudioMain>.Singleton.eventInit(41);
			if ((hp <= 0) && (isCrushing == false)) {
                // Keeps the hidden manager's ice list in step with ice leaving the board; the
                // grid's bottom piece is only removed when it is named ice and is in the list.
                if (gridManager.m_grids[x, y].bottomPiece != null && gridManager.m_grids[x, y].bottomPiece.name == "ice")
                {
                    if (gridManager.hiddenManager.icePiece.Contains(gridManager.m_grids[x, y].bottomPiece))
                        gridManager.hiddenManager.icePiece.Remove(gridManager.m_grids[x, y].bottomPiece);
                }
				isCrushing = true;
                EffectManager.playIceCrushEffect((Vector2)Common.getPiecePosition(x, y));
				onDisappear();
			}
			else if (hp > 0) {
				// Both branches play the same effect for any remaining hp.
				if (hp == 2)
                {
                    EffectManager.playIceCrushEffect((Vector2)Common.getPiecePosition(x, y));
				}
				else {

                    EffectManager.playIceCrushEffect((Vector2)Common.getPiecePosition(x, y));
				}
				refreshPiece();
			}
		}
		
		public override void refreshPiece() {
			if ((hp > 0)) {
				pieceColor = "ice_" + hp;
                // hp 2 shows sprites[1] and hp 1 shows sprites[0].
                spriteRender.sprite = _spriteList.sprites[hp-1];
			}
		}
	}
}
