/// <summary>
/// Holds string names of game events, such as the logo fade-out.
/// </summary>
public class GameEventNames
{
    public const string LOGO_FADEOUT ="LogoFadeOut";
}
