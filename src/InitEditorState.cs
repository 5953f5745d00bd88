/*
 * Editor runs need the same services as the device, so the editor's Init state registers them the
 * same way.
 */
public class InitEditorState : InitGameState
{
}
