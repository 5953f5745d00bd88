/// <summary>
/// Sound table ids of the level panel.
/// </summary>
public enum GameSoundEnum
{
    selectMenu = 3,
    CreatNewObject = 5,
    targetOver = 6,
    EatGoal = 7,
}
