/// <summary>
/// Scene table ids.
/// </summary>
public enum EnumScene
{
    GameScene = 3,
}
