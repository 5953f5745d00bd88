/*
 * A small state machine: subclasses fill _statesDic in RegisterState, and the constructor then
 * enters Init. ChangeState exits the old state and enters the new one. Update, pause and quit
 * calls are passed only to the current state and are skipped while no state is set.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class BaseStateService : IStateService
{
    private BaseGameState _curGameState;
    protected Dictionary<StateType, BaseGameState> _statesDic = new Dictionary<StateType, BaseGameState>();

    public BaseStateService()
    {
        // RegisterState runs from the base constructor, before the subclass constructor body. It
        // may use the subclass's field initializers, but nothing that its constructor body sets.
        RegisterState();
        ChangeState(StateType.Init);
    }

    protected abstract void RegisterState();

    public void ChangeState(StateType stateType)
    {
        // A StateType with no registered state throws KeyNotFoundException, and the current state
        // is left as it was.
        BaseGameState newState = _statesDic[stateType];
        // Asking for the state that is already current does nothing; Exit and Enter are not called
        // again.
        if (_curGameState != newState)
        {
            if (_curGameState != null)
                _curGameState.Exit();
            _curGameState = newState;
            _curGameState.Enter();
        }

    }

    public void Update()
    {
        if (_curGameState != null)
            _curGameState.Update();
    }

    public virtual void OnApplicationPause(bool pauseStatus)
    {
        if (_curGameState != null)
            _curGameState.OnApplicationPause(pauseStatus);
    }

    public virtual void OnApplicationQuit()
    {
        if(_curGameState != null)
        {
            _curGameState.OnApplicationQuit();
        }
    }
}
