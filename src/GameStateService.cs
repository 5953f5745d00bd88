/*
 * Registers the Init, Start and In states for device runs; the base constructor then enters Init.
 */
public class GameStateService : BaseStateService
{
    public GameStateService() : base()
    {
    }

    protected override void RegisterState()
    {
        _statesDic[StateType.Init] = new InitGameState();
        _statesDic[StateType.Start] = new StartGameState();
        _statesDic[StateType.In] = new InGameState();
    }
}
