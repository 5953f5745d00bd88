/*
 * Carries the same singleton, haveChecked and hold fields as the other check states. It overrides
 * only OnEnter, which clears hold, and an empty OnExit.
 */
using UnityEngine;

namespace ClientCore
{
	public class MainState_CheckCrystalBall : State<LogicMain>
	{
		
		public static MainState_CheckCrystalBall instance = null;
		public bool haveChecked = true;
		private bool hold = false;
		
		protected override void OnEnter(LogicMain Entity) {
			hold = false;
		}
		
		protected override void OnExit(LogicMain Entity) {

		}
		
		public static MainState_CheckCrystalBall Instance() {
			if(instance == null) {
				instance = new MainState_CheckCrystalBall();
			}
			return instance;
		}
	}
}
