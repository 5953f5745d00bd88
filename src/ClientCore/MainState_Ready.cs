/*
 * Game-loop state that prepares conveyors and weekly-match data on entry, then hands over to
 * MainState_CheckAndCrush on its first update.
 */
using LitJson;
using ClientCore;
using UnityEngine;

namespace ClientCore
{
	public class MainState_Ready : State<LogicMain>
	{
		public static MainState_Ready instance;

		public bool isReady;

		protected override void OnEnter(LogicMain Entity)
		{
			GridManager.Instance().conveyorManager.initConveyors();
			GridManager.Instance().weeklyMatch.afterGameInit();
			isReady = true;
		}

		protected override void OnUpdate(LogicMain Entity)
		{
			Entity.GetFSM().ChangeState(MainState_CheckAndCrush.Instance());
		}

		protected override void OnExit(LogicMain Entity)
		{
		}

		/// <summary>
		/// Created on the first call and shared afterwards.
		/// </summary>
		public static MainState_Ready Instance()
		{
			if (instance == null)
			{
				instance = new MainState_Ready();
			}
			return instance;
		}
	}
}
