/// <summary>
/// Single-method contract for switching to one of the StateType values.
/// </summary>
public interface IStateService
{
    void ChangeState(StateType stateType);
}
