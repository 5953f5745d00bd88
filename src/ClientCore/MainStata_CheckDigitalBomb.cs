/*
 * One step in a chain of main-loop check states. If haveCheck is already true, it passes straight
 * on to the honey pot check. Otherwise it runs GridManager.checkDigital once and, after a frame
 * delay, switches to the check-and-crush state.
 */
using UnityEngine;

namespace ClientCore
{
	public class MainStata_CheckDigitalBomb : State<LogicMain>
	{
		public static MainStata_CheckDigitalBomb instance = null;
		/// <summary>
		/// Starts true, so the check runs only after other code clears it; setting it back to true
		/// below means each clear triggers exactly one run.
		/// </summary>
		public bool haveCheck = true;
		private bool hold = false;

		protected override void OnEnter(LogicMain Entity)
		{
			hold = false;
		}

		protected override void OnUpdate(LogicMain Entity)
		{
			if (!hold)
			{
				if (haveCheck)
				{
					Entity.GetFSM().ChangeState(MainState_CheckHoneyPot.Instance());
				}
				else
				{
					haveCheck = true;
					// hold stops later updates from queueing a second switch while the scheduled
					// one is pending; OnEnter clears it again.
					hold = true;
					bool delay = GridManager.Instance().checkDigital();
					// Waits 2 frames when checkDigital returns true, and 0 frames otherwise.
					FrameScheduler.Instance().add(delay ? 2 : 0, delegate()
					{
						Entity.GetFSM().ChangeState(MainState_CheckAndCrush.Instance());
					});
				}
			}
		}

		protected override void OnExit(LogicMain Entity)
		{

		}

		public static MainStata_CheckDigitalBomb Instance()
		{
			if (instance == null)
			{
				instance = new MainStata_CheckDigitalBomb();
			}
			return instance;
		}
	}
}
