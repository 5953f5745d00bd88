/*
 * Holds two check states built the same way. Each runs its GridManager check once when hasChanged
 * has been cleared and switches to check-and-crush in that same update, with no frame delay and no
 * result read. When hasChanged is already true, both move on to the jelly machine check. The two
 * differ only in whether they call CheckFlipDoor or CheckGridObstacle.
 */
using UnityEngine;

namespace ClientCore
{
	public class MainState_CheckFlipDoor : State<LogicMain>
	{


		public static MainState_CheckFlipDoor instance = null;
		public bool hasChanged = true;
		private bool hold = false;
		
		protected override void OnEnter(LogicMain entity) {
			hold = false;
		}
		
		protected override void OnUpdate(LogicMain entity) {
			if (!hold) {
				if (hasChanged) {
					entity.GetFSM().ChangeState(MainState_CheckJellyMachine.Instance());
				} else {
					hasChanged = true;
					hold = true;
					GridManager.Instance().CheckFlipDoor();
					// The switch happens immediately rather than through FrameScheduler, so hold
					// only matters until the next OnEnter resets it.
					entity.GetFSM().ChangeState(MainState_CheckAndCrush.Instance());
				}
			}
		}
		
		protected override void OnExit(LogicMain entity) {
		}
		
		public static MainState_CheckFlipDoor Instance() {
			if(instance == null) {
				instance = new MainState_CheckFlipDoor();
			}
			return instance;
		}
	}
	
	/// <summary>
	/// Same flow as the flip door state: a cleared hasChanged makes it run CheckGridObstacle once
	/// and go straight to check-and-crush. Its own singleton is reached through Instance().
	/// </summary>
	public class MainState_CheckGridObstacle : State<LogicMain>
	{
		
		
		public static MainState_CheckGridObstacle instance = null;
		public bool hasChanged = true;
		private bool hold = false;
		
		protected override void OnEnter(LogicMain entity) {
			hold = false;
		}
		
		protected override void OnUpdate(LogicMain entity) {
			if (!hold) {
				if (hasChanged) {
					entity.GetFSM().ChangeState(MainState_CheckJellyMachine.Instance());
				} else {
					hasChanged = true;
					hold = true;
					GridManager.Instance().CheckGridObstacle();
					entity.GetFSM().ChangeState(MainState_CheckAndCrush.Instance());
				}
			}
		}
		
		protected override void OnExit(LogicMain entity) {
		}
		
		public static MainState_CheckGridObstacle Instance() {
			if(instance == null) {
				instance = new MainState_CheckGridObstacle();
			}
			return instance;
		}
	}
}
