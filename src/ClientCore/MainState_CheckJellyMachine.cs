/*
 * Calls the jelly manager's CreateBlackchoc once when hasChecked has been cleared, then switches
 * to check-and-crush in the same update. No frame delay is scheduled and no result is read.
 * Otherwise it hands on to the digital bomb state.
 */
namespace ClientCore
{
	public class MainState_CheckJellyMachine : State<LogicMain>
	{
		public static MainState_CheckJellyMachine instance = null;
		public bool hasChecked = true;
		private bool hold = false;
		
		protected override void OnEnter(LogicMain Entity) {
			hold = false;
		}
		
		protected override void OnUpdate(LogicMain Entity) {
			if (!hold) {
				if (hasChecked) {
					Entity.GetFSM().ChangeState(MainStata_CheckDigitalBomb.Instance());
				} else {
					hasChecked = true;
					hold = true;
                    GridManager.Instance().jellyManager.CreateBlackchoc();
                    Entity.GetFSM().ChangeState(MainState_CheckAndCrush.Instance());
				}
			}
		}
		
		protected override void OnExit(LogicMain Entity) {
		}
		
		public static MainState_CheckJellyMachine Instance() {
			if(instance == null) {
				instance = new MainState_CheckJellyMachine();
			}
			return instance;
		}
	}
}
