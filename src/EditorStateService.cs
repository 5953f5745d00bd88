/*
 * Registers the Init, Start and In states for editor runs; the base constructor then enters Init.
 */
using UnityEngine;

public class EditorStateService : BaseStateService
{
    public EditorStateService() : base()
    {

    }
    protected override void RegisterState()
    {
        _statesDic[StateType.Init] = new InitEditorState();
        _statesDic[StateType.Start] = new StartEditorState();
        _statesDic[StateType.In] = new InGameState();
    }
}
