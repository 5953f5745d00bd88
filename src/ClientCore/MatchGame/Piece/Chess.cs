/*
 * Runs a movable one-hit chess obstacle whose object is spawned in the constructor, so createPiece
 * does nothing. When crushed it shrinks and plays its crush effect; in that callback it
 * disappears, reports the crush to its grid and leaves jam there. Neighbours receive origin plus
 * Affect, such as StripedAffect.
 */
namespace ClientCore.MatchGame.Piece {
	using System;
	using UnityEngine;
	
	
	public class Chess : BaseObstacle {
		
		public Chess(int _x, int _y) : 
				base(_x, _y, 1) {
			name = "chess";
			layer = "middle";
			moveable = true;
			setType(100);
			m_piece = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("chess", PREFAB_TYPE.PIECE, 1);
			setPosition(x, y);
			id = 111;
		}
		
		private void createJam() {
			getGrid().createJam();
		}
		
		public override void createPiece() {
			
		}
		
		public override void onCrush(string origin) {
			base.onCrush(origin);
			if ((hp <= 0) && (isCrushing == false)) {
				isCrushing = true;
				LeanTween.scale(this.m_piece, new Vector3(0, 0, 1), 0.2f);
                EffectManager.playChessCrushEffect((Vector2)Common.getPiecePosition(x, y), delegate ()
                {
                    onDisappear();
                    GridManager.Instance().m_grids[x, y].onPieceCrush(layer);
                    createJam();
                });
				SendEvent.sendEventToNeighbors(x, y, origin + "Affect");
			}
		}
		
		/// <summary>
		/// Empty, so no separate disappear effect plays.
		/// </summary>
		public override void playDisappearEffect() {
			
		}
	}
}
