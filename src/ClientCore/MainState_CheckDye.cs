/*
 * Runs GridManager.checkTrees once each time haveChecked is cleared. After 2 frames if that
 * returned true, or 0 frames otherwise, it goes to check-and-crush. When nothing is pending, it
 * moves on to the flip door state.
 */
using UnityEngine;

namespace ClientCore
{
	public class MainState_CheckDye : State<LogicMain>
	{
		public bool haveChecked = true;
		private bool hold = false;
		public static MainState_CheckDye instance = null;
		
		protected override void OnEnter(LogicMain Entity) {
			hold = false;
        }
		
		protected override void OnUpdate(LogicMain Entity) {
			if (!hold) {
				if (haveChecked) {
					Entity.GetFSM ().ChangeState (MainState_CheckFlipDoor.Instance ());
				} else {
					haveChecked = true;
					// Guards against queueing the delayed switch twice before the state is entered
					// again.
					hold = true;
					bool delay = GridManager.Instance ().checkTrees ();
					FrameScheduler.Instance ().add (delay ? 2 : 0, delegate() {
						Entity.GetFSM ().ChangeState (MainState_CheckAndCrush.Instance ());
					});
				}
			}
		}
		
		protected override void OnExit(LogicMain Entity) {

		}
		
		public static MainState_CheckDye Instance() {
			if(instance == null) {
				instance = new MainState_CheckDye();
			}
			return instance;
		}
	}
}
