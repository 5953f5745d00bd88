/*
 * Runs checkCooms once when haveChecked has been cleared. It then switches to check-and-crush,
 * after 2 frames if checkCooms returned true and after 0 frames otherwise. When nothing is
 * pending, it passes on to the bees state, the next link in the chain.
 */
using UnityEngine;

namespace ClientCore
{
	public class MainState_CheckCoom : State<LogicMain>
	{
		public bool haveChecked = true;
		private bool hold = false;
		public static MainState_CheckCoom instance = null;

		protected override void OnEnter(LogicMain Entity) {
			hold = false;
		}
		
		protected override void OnUpdate(LogicMain Entity) {
			if (!hold) {
				if (haveChecked) {
					Entity.GetFSM ().ChangeState (MainState_CheckBees.Instance ());
				} else {
					haveChecked = true;
					// Set before scheduling so the delayed switch is queued only once per entry.
					hold = true;
					bool delay = GridManager.Instance ().checkCooms ();
					FrameScheduler.Instance ().add (delay ? 2 : 0, delegate() {
						Entity.GetFSM ().ChangeState (MainState_CheckAndCrush.Instance ());
					});
				}
			}
		}
		
		protected override void OnExit(LogicMain Entity) {

		}
		
		public static MainState_CheckCoom Instance() {
			if(instance == null) {
				instance = new MainState_CheckCoom();
			}
			return instance;
		}
	}
}
