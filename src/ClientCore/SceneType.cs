/*
 * Kind of scene, as stored in Scene.txt's SceneType column. The values equal the scene table IDs
 * (1 StartScene, 2 MainScene, 3 GameScene), which the code uses interchangeably.
 */
namespace ClientCore
{
    public enum SceneType
    {
        INVALID = 0,
        LOGIN = 1,
        HALL = 2,
        GAME = 3,
    }
}
