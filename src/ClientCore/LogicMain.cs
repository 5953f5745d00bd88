/*
 * Sets up a level and drives it through a state machine. The constructor loads the level and
 * builds the board. waitForCreateBoard must then run before Tick, because it creates the machine
 * that Tick updates. That machine starts in the ready state, with a global state running beside
 * it.
 */
using System.Collections.Generic;
using UnityEngine;
using ClientCore.MatchGame.Util;

namespace ClientCore
{
	public class LogicMain
	{
		StateMachine<LogicMain> m_pStateMachine;

		public LogicMain(int level)
		{
			Init(level);
		}
		
		/// <summary>
		/// If any port has type 3, lowers the shared board offset by 0.8 of a gap; Constants is
		/// static, so each call shifts it again.
		/// </summary>
		void checkTap(Level level)
		{
			List<PortType> ports = level.getPortType();
			bool tapExist = false;
			for(int i=0; i<ports.Count; i++)
			{
				if(ports[i].type == 3) 
				{
					tapExist = true;
					break;
				}
			}
			
			if(tapExist)
			{
				Constants.boardOffset.y -= Constants.gap*0.8f;
			}
		}
		
		public StateMachine<LogicMain> GetFSM()
		{
			return m_pStateMachine;
		}

		void Init (int nlevel)
		{
			Constants.pieceDropSpeed = TSingleton<TableDB>.Singleton.LevelEffectTable[1].m_param;
			StatManager.instance.StartLevel (nlevel.ToString());
			StatManager.instance.OperateEvent(1);

			TSingleton<OperationLogger>.Singleton.init(nlevel);
			Level l = TSingleton<LevelManager>.Singleton.GetLevel (nlevel);
			GridManager.Instance().setGame(this, l );
			GridManager.Instance().createManager.CreateBoard();
		}

		public void waitForCreateBoard()
		{
			GridManager.Instance().CreateConnectedGraphs();
			MainState_Ready.Instance().isReady = false;
			GridManager.instance.gridObstacleManager.initGridObstacles();
			m_pStateMachine = new StateMachine<LogicMain>(this);
			m_pStateMachine.SetCurrentState(MainState_Ready.Instance());
			m_pStateMachine.SetGlobalStateState(MainState_Global.Instance());
			// Idle starts counting from the current step total.
			MainState_Idle.Instance().lastStep = GridManager.Instance().targetManager.getStep();
		}

		public void Tick(long deltaTimeInMillisecond)
		{
			m_pStateMachine.SMUpdate();
		}
	}
}
