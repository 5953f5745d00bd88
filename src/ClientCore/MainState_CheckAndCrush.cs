/*
 * Resolves matches: it crushes on entry, waits until the board is still, and re-enters itself
 * while matches or delayed special pieces remain. When nothing is left, it passes to the conveyor
 * check and commits the combo. On exit it clears the saved swap and crushes hidden items that can
 * now be crushed.
 */
using UnityEngine;
using ClientCore.MatchGame.Util;

namespace ClientCore
{
	public class MainState_CheckAndCrush : State<LogicMain>
	{
		public static MainState_CheckAndCrush instance;
		public bool haveCrushed;
		public bool m_needToCrush=true;
		private int idleCount;
		
		public MainState_CheckAndCrush ()
		{
		
		}
			
		protected override void OnEnter (LogicMain Entity)
		{
			m_needToCrush = GridManager.Instance ().checkNeedToCrush ();
			
			if (m_needToCrush)
			{
				GridManager.Instance ().goCrush ();
				GridManager.Instance().logOperation();
                GridManager.Instance().collectManager.checkPieceSwitchedDrop();
			}
			
			idleCount = 0;
		}

		protected override void OnUpdate (LogicMain Entity)
		{
			// Nothing is judged until every piece is stable and drops are unlocked.
			if (GridManager.Instance ().IsAllPieceStable()&& !GridManager.Instance().dropLock)
			{
		
				if (m_needToCrush|| SpecialPiece.haveDelayedPiece ())
				{
					SpecialPiece.crushDelayedPieces ();
					// Changing to this same instance starts another check pass.
					Entity.GetFSM().ChangeState(Instance());
					haveCrushed = true;
				}	
				else
				{
					GridManager.Instance().getMatchResult();
					m_needToCrush = GridManager.Instance().checkNeedToCrush();
					if(m_needToCrush)
					{
						Entity.GetFSM().ChangeState(Instance());
					}
					else
					{
						
						Debug.Log("switch check conveyor state:" + Time.time);
						Entity.GetFSM().ChangeState(MainState_CheckConveyor.Instance());
						GridManager.Instance().comboManager.commitCombo();
					}
				}	
			}
		}

		protected override void OnExit (LogicMain Entity)
		{
			// When the last pass found nothing to crush, changebackPiece runs before the saved
			// swap is cleared below.
			if (!m_needToCrush)
			{
				Debug.Log("switch back:" + Time.time);
				GridManager.Instance().changebackPiece();
			}
			GridManager.Instance ().cleanSavedSwitchPiece ();
	    	GridManager.Instance().hiddenManager.crushHiddens ();
		}

		public static MainState_CheckAndCrush Instance()
		{
			if(null==instance)	
				instance = new MainState_CheckAndCrush();
			return instance;	
		}
	}
}
