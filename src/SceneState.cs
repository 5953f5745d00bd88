/// <summary>
/// Scene ids the hall compares with Scene.fromSceneID. BigMap is the level (game) scene's table
/// id: coming back from it the hall builds its unlocked models itself, while the login paths call
/// MapObjectManager.PreLoad on their own.
/// </summary>
public enum SceneState
{
    BigMap = 3,
}
