/*
 * Editor start: no BeginGame window. Loads the common bundles (tables, the Loading window, the
 * shared sounds), fills the tables, opens the editor scene (its EditorEntry builds the editor on
 * the loaded piece bundle) and enters In, whose client then ticks the level that the editor's Run
 * starts.
 */
using ClientCore;
using UnityEngine.SceneManagement;

public class StartEditorState : BaseGameState
{
    public override void Enter()
    {
        StartGameState.CreateSoundManager();
        var bundleManager = context.GetService<AssetBundleManager>();
        bundleManager.LoadBundles(AssetBundleManager.COMMON_BUNDLE, () =>
        {
            TableDB.Singleton.LoadTables();
            bundleManager.PreLoadIcons();
            SceneManager.LoadScene(Global.EDIROT_LEVEL_NAME);
            context.GetService<IStateService>().ChangeState(StateType.In);
        });
    }
}
