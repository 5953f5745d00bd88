/*
 * First state, entered from the state service's constructor (before IStateService is registered).
 * Registers the services the rest of the start resolves from the application context, in the order
 * their constructors need them: the bundle resources (read by AssetBundleManager and UIManager),
 * the AssetBundleManager, then the GameSceneManager. Also restores the ad tallies.
 */
using Loxodon.Framework.Bundles;

public class InitGameState : BaseGameState
{
    public override void Enter()
    {
        var container = context.GetContainer();
        container.Register<IResources>(CreateResources());
        container.Register<AssetBundleManager>(new AssetBundleManager());
        container.Register<GameSceneManager>(new GameSceneManager());
        AdManager.instance.Init();
    }

    protected virtual IResources CreateResources()
    {
        return new BundleResources();
    }
}
