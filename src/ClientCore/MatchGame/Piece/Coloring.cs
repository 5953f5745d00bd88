/*
 * Runs the colour-clearing special, shown as a big-bomb sprite with two hint effects attached.
 * When crushed it picks a second colour and sends Coloring events to every cell of both colours,
 * then finishes its own crush after a delay scaled by that count. runningSpecialCount rises on
 * entry and falls on each exit path; the delayed path also clears dropLock.
 */
namespace ClientCore.MatchGame.Piece {
	using System.Collections.Generic;
	using UnityEngine;

	public class Coloring : NormalPiece {
		
		public string searchColor;

        private GameObject effect;

        private GameObject effectBg;
		
		public Coloring(int _x, int _y, string color) : 
				base(_x, _y, color) {
			name = "coloring";
			searchColor = pieceColor;
			specialScore = Constants.score_special_coloring;
			m_piece = BasePiece.InstantiatePiece("bigboom_" + pieceColor);
			setPosition(x, y);
            createEffect();
            createEffectBg();
		}


        private void createEffect()
        {
			effect = EffectManager.initEffectByName("E_liugeyuansuxiaochutishi_guanqiuban");
            effect.transform.position = this.getGameObject().transform.position;
            effect.transform.SetParent(this.getGameObject().transform);
        }

        private void createEffectBg()
        {
            effect = EffectManager.initEffectByName("E_xiaochutishi_yuansudi_liuge");

			effect.transform.position = this.getGameObject().transform.position + new Vector3(0f, 0f, 0.1f);
            // Parented so it follows the piece.
            effect.transform.SetParent(this.getGameObject().transform);
        }
        
		
		public override void createPiece() {
			
		}
		
		public override void onCrush(string origin) {
			if ((isCrushing == false)) {
				GridManager manager = GridManager.Instance();
				manager.runningSpecialCount++;
                if (!this.noEffect)
                {
                    // Draws random types until one differs from the piece's own colour, so the
                    // pool must hold at least two types or this never ends.
                    while (searchColor == pieceColor)
                    {
                        searchColor = GridManager.Instance().pieceControl.getRandomType();
                    }
                    string[] searchColors = new string[] { searchColor, pieceColor };
                    List<Vector2> list = SendEvent.sendEventToSameColor(x, y, "Coloring", GridManager.Instance().m_grids[x, y].haveStream(), 0.2f, searchColors);
                    
                    // Waits 12 frames per affected cell plus 30, so 10 cells means 150 frames
                    // before the piece finishes.
                    FrameScheduler.Instance().add(((list.Count * 12) + 30), delegate() {
                        base.onCrush(origin);
                        isCrushing = true;
                        GridManager.Instance().dropLock = false;
                        GridManager manager1 = GridManager.Instance();
                        manager1.runningSpecialCount--;
                    });
                    
                        
                }
                else
                {
                    // With noEffect set, only the base crush runs and the counter is lowered
                    // straight away.
                    isCrushing = false;
                    base.onCrush(origin);
                    GridManager manager1 = GridManager.Instance();
                    manager1.runningSpecialCount--;
                }
			}
		}
	}
}
