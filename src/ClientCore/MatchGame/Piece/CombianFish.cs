/*
 * Makes a fish that carries a striped, wrapped or xshape special to a target grid. The constructor
 * sets its effect name and id from the special. On arrival, hitTarget may leave a stream on a
 * non-obstacle target, then fires the matching row, column, round or X event with its effect.
 */
namespace ClientCore.MatchGame.Piece {
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	
	
	public class CombianFish : Fish {
		
		private GameObject arrow;
		
		public string special;
		
		public bool vertical;
		
		public CombianFish(int _x, int _y, string color, string _special, bool isVertical) : 
				base(_x, _y, color) {
			special = _special;
			name = "fish";
			specialScore = 0;
			vertical = isVertical;
			setPosition(x, y);
			createEffect();
		}
		
		/// <summary>
		/// striped gives E_huojian_h or E_huojian_s by direction and id 50 + Type(); wrapped gives
		/// E_huojian_b and id 60 + Type(). With Type() 3, a striped fish gets id 53. Other
		/// specials, xshape included, leave both values unchanged here.
		/// </summary>
		private void createEffect() {
			string special = this.special;
			if ((special != null)) {
				int baseScore;
				Dictionary<string, int> StringSwitchCaseHelper = new Dictionary<string, int>(2);
				StringSwitchCaseHelper.Add("striped", 0);
				StringSwitchCaseHelper.Add("wrapped", 1);
				if (StringSwitchCaseHelper.TryGetValue(special, out baseScore)) {
					if ((baseScore == 0)) {
						effectName = (vertical==false)?"E_huojian_h":"E_huojian_s";
						id = (50 + Type());
					}
					else if ((baseScore == 1)) {
						effectName ="E_huojian_b";
						id = (60 + Type());
					}
				}
			}
		}
		
		public override void createPiece() {
			
		}
		
		private void createStripedEffect() {
			// Horizontal or vertical arrow hint, offset -0.1 in z and parented to the piece so it
			// follows it.
			arrow = EffectManager.initEffectByName((vertical==false)?"E_hengxiao_tishi":"E_suxiao_tishi");
			if (arrow != null) {
				arrow.transform.position = getGameObject().transform.position + new Vector3(0, 0, -0.1f);
				arrow.transform.SetParent(getGameObject().transform);
			}
		}
		
		private void createXshapeEffect() {
			arrow = EffectManager.initEffectByName("E_Xxiao_tishi");
			arrow.transform.position = getGameObject().transform.position + new Vector3(0, 0, -0.1f);
			arrow.transform.SetParent(getGameObject().transform);
		}
		
		public override void hitTarget() {
			// The stream is only copied onto targets that are not obstacles.
			if ((haveStream && !(targetGrid.isObstacle()))) {
				targetGrid.createStream();
			}
			string special = this.special;
			if ((special != null)) {
				int baseScore;
				Dictionary<string, int> StringSwitchCaseHelper = new Dictionary<string, int>(3);
				StringSwitchCaseHelper.Add("striped", 0);
				StringSwitchCaseHelper.Add("wrapped", 1);
				StringSwitchCaseHelper.Add("xshape", 2);
				if (StringSwitchCaseHelper.TryGetValue(special, out baseScore)) {
					switch (baseScore) {
						case 0:
							// Horizontal fish clear the target's row; vertical ones clear its
							// column.
							if ((vertical==false)) {
								SendEvent.sendEventToRow(targetGrid.x, targetGrid.y, "Striped");
								EffectManager.playStripedEffect(Common.getPiecePosition(targetGrid.x, targetGrid.y), false, 1);
							}
							else {
								SendEvent.sendEventToColumn(targetGrid.x, targetGrid.y, "Striped");
								EffectManager.playStripedEffect(Common.getPiecePosition(targetGrid.x, targetGrid.y), true, 1);
							}
							break;
						case 1:
							// Radius 1 around the target, passing the colour and stream state.
							SendEvent.sendEventToRound(targetGrid.x, targetGrid.y, 1, "Wrapped", pieceColor, haveStream);
							EffectManager.playWrappedEffect(Common.getPiecePosition(targetGrid.x, targetGrid.y));
							// Shows the fish sprite again after the wrapped blast.
							getGameObject().GetComponent<SpriteRenderer>().enabled = true;
							break;
						case 2:
							SendEvent.sendEventToX(targetGrid.x, targetGrid.y, "Xshape", pieceColor);
							// Played once with each flag value.
							EffectManager.playXshapeEffect(Common.getPiecePosition(targetGrid.x, targetGrid.y), true);
							EffectManager.playXshapeEffect(Common.getPiecePosition(targetGrid.x, targetGrid.y), false);
							break;
					}
				}
			}
		}
	}
}
