/*
 * Every entry first calls SplitCoom on the bees manager, whether or not a check follows. If
 * haveCheck is true, the state moves on to the chocolate check. Otherwise it runs checkBeesJump
 * once and then goes to check-and-crush.
 */
using UnityEngine;

namespace ClientCore
{
	public class MainState_CheckBees : State<LogicMain>
	{
		public static MainState_CheckBees instance = null;
		public bool haveCheck = true;
		private bool hold = false;
		public bool haveSplit = true;
		
		protected override void OnEnter(LogicMain Entity) {
			hold = false;
			GridManager.Instance().beesManager.SplitCoom();
		}
		
		protected override void OnUpdate(LogicMain Entity) {
			if (!hold) {
				if (haveCheck) {
					Entity.GetFSM ().ChangeState (MainState_CheckChocolate.Instance ());
				} else {
					haveCheck = true;
					// haveSplit is reset to true together with haveCheck, so both flags need
					// clearing again from outside before the next run.
					haveSplit = true;
					hold = true;
					bool delay = GridManager.Instance().checkBeesJump();
					// A true result from checkBeesJump delays the switch by 2 frames; false
					// switches on the next scheduler pass.
					FrameScheduler.Instance().add(delay ? 2 : 0, delegate()
					{
						Entity.GetFSM().ChangeState(MainState_CheckAndCrush.Instance());
					});
				}
			}
		}
		
		protected override void OnExit(LogicMain Entity) {

		}
		
		public static MainState_CheckBees Instance() {
			if(instance == null) {
				instance = new MainState_CheckBees();
			}
			return instance;
		}
	}
}
