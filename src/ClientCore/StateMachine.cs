/*
 * Generic state machine: one current state plus a global state that updates beside it every tick.
 * SetCurrentState enters the given state; ChangeState exits the old one and enters the new one (also
 * when it is the same state, so a state can restart itself). Each state learns its owner through Target.
 */
namespace ClientCore
{
	public class StateMachine<T>
	{
		private T m_pOwner;
		private State<T> m_pCurrentState;
		private State<T> m_pPreviousState;
		private State<T> m_pGlobalState;

		public StateMachine(T owner)
		{
			m_pOwner = owner;
		}

		public void SetCurrentState(State<T> state)
		{
			m_pCurrentState = state;
			if (state != null)
			{
				state.Target = m_pOwner;
				state.Enter(m_pOwner);
			}
		}

		public void SetGlobalStateState(State<T> state)
		{
			m_pGlobalState = state;
			if (state != null)
			{
				state.Target = m_pOwner;
				state.Enter(m_pOwner);
			}
		}

		public void SMUpdate()
		{
			if (m_pGlobalState != null)
				m_pGlobalState.Update(m_pOwner);
			if (m_pCurrentState != null)
				m_pCurrentState.Update(m_pOwner);
		}

		public void ChangeState(State<T> newState)
		{
			if (m_pCurrentState != null)
				m_pCurrentState.Exit(m_pOwner);
			m_pPreviousState = m_pCurrentState;
			newState.Target = m_pOwner;
			m_pCurrentState = newState;
			m_pCurrentState.Enter(m_pOwner);
		}

		public State<T> CurrentState()
		{
			return m_pCurrentState;
		}
	}
}
