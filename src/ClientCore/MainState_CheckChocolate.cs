/*
 * Runs both chocolate checks once each time haveChecked is cleared, then switches to
 * check-and-crush after a delay. When nothing is pending, it moves on to the dye check.
 */
using UnityEngine;

namespace ClientCore
{
	public class MainState_CheckChocolate : State<LogicMain>
	{
		public static MainState_CheckChocolate instance = null;
		public bool haveChecked = true;
		private bool hold = false;
		
		protected override void OnEnter(LogicMain Entity) {
			hold = false;
		}
		
		protected override void OnUpdate(LogicMain Entity) {
			if (!hold) {
				if (haveChecked) {
					Entity.GetFSM ().ChangeState (MainState_CheckDye.Instance ());
				} else {
					haveChecked = true;
					hold = true;
					bool delay = GridManager.Instance().chocManager.checkBlackChoc();
					// The compound assignment evaluates checkWhiteChoc unconditionally, so the
					// white check runs even when the black one already returned true.
					delay |= GridManager.Instance().chocManager.checkWhiteChoc();
                    // If either check returns true, the state waits 40 frames before switching;
                    // the other check states in this chain wait only 2.
                    FrameScheduler.Instance().add(delay ? 40 : 0, delegate ()
					{
						Entity.GetFSM ().ChangeState (MainState_CheckAndCrush.Instance ());
					});

				}
			}
		}
		
		protected override void OnExit(LogicMain Entity) {

		}
		
		public static MainState_CheckChocolate Instance() {
			if(instance == null) {
				instance = new MainState_CheckChocolate();
			}
			return instance;
		}
	}
}
