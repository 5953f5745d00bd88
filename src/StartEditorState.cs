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
    static readonly string[] COMMON_BUNDLE = new string[]{
        "config/client",
        "config/targets",
        "ui/prefabs/common",
        "ui/db",
        "piece/prefabs/element",
        "audio/prefabs/common",
        "effect/prefabs/common"
    };

    public override void Enter()
    {
        StartGameState.CreateSoundManager();
        var bundleManager = context.GetService<AssetBundleManager>();
        bundleManager.LoadBundles(COMMON_BUNDLE, () =>
        {
            TableDB.Singleton.LoadTables();
            bundleManager.PreLoadIcons();
            SceneManager.LoadScene(Global.EDIROT_LEVEL_NAME);
            context.GetService<IStateService>().ChangeState(StateType.In);
        });
    }
}
