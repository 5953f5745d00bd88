/*
 * Global game-loop state whose update ticks both frame schedulers, then the grid and piece
 * updates, in that order, every frame.
 */
using UnityEngine;
using LitJson;
using ClientCore;

namespace ClientCore
{
	public class MainState_Global : State<LogicMain>
	{
		public static GameObject empty;

		public static MainState_Global instance;

		protected override void OnEnter(LogicMain Entity)
		{
		}

		protected override void OnUpdate(LogicMain Entity)
		{
			FrameScheduler.Instance().update();
			FrameSchedulerEx.Instance().Update();
			GridUpdate.update();
			PieceUpdate.update();
		}

		protected override void OnExit(LogicMain Entity)
		{
		}

		public static MainState_Global Instance()
		{
			if (instance == null)
			{
				instance = new MainState_Global();
			}
			return instance;
		}

		/// <summary>
		/// Runs only the piece update, without the schedulers or the grid update.
		/// </summary>
		public static void update()
		{
			PieceUpdate.update();
		}
	}
}
