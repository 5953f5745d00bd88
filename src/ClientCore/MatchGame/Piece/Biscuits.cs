/*
 * Runs a multi-layer biscuit obstacle on the bottom layer. createPiece takes a pooled prefab and
 * its SpriteList. onCrush lets the base crush logic change hp, then either removes the piece at
 * zero or swaps its sprite. Both cases play the biscuit crush effect with the remaining hp.
 */
namespace ClientCore.MatchGame.Piece {
	using UnityEngine;
	
	
	public class Biscuits : BaseObstacle {
		
		private SpriteList _spriteList;
		
		public Biscuits(int _x, int _y, int _hp) : 
				base(_x, _y, _hp) {
			name = "biscuits";
			layer = "bottom";
			moveable = false;
			id = 181;
		}
		
		public override void createPiece() {
			pieceColor = ("biscuits_" + hp);
			m_piece = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("biscuits", PREFAB_TYPE.PIECE, 1);
			setPosition(x, y);
            // Fetched before refreshPiece, which indexes this list.
            _spriteList = m_piece.GetComponent<SpriteList>();
			base.createPiece();
			refreshPiece();
		}
		
		public override void onCrush(string origin) {
			if ((isCrushing == false)) {
				base.onCrush(origin);
				TSingleton<AudioMain>.Singleton.eventInit(43);
                if ((hp == 0))
                {
                    isCrushing = true;
                    onDisappear();
                    EffectManager.playBiscuitCrushEffect(Common.getPiecePosition(x, y), hp, delegate() { });
                }
                else if (hp > 0)
                {
                    refreshPiece();
                    EffectManager.playBiscuitCrushEffect(Common.getPiecePosition(x, y), hp, delegate() { });
                }
				
			}
		}
		
		public override void refreshPiece() {
            if ((hp > 0))
            {
				pieceColor = "biscuits_" + hp;
				// Sprites are ordered by remaining layers: hp 3 shows sprites[2] and hp 1 shows
				// sprites[0]. At hp 0 the sprite is left alone because the piece is leaving.
				spriteRender.sprite = _spriteList.sprites[hp - 1];
			}
		}
	}
}
