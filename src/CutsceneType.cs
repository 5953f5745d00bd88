/// <summary>
/// The single cutscene kind, Film, which takes the value 0.
/// </summary>
public enum CutsceneType
{
    Film
}
