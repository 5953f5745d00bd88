/*
 * Asset paths of the game's data, relative to the Assets folder (Application.dataPath). The same
 * string names the asset inside its bundle and, in the editor, the file under Assets.
 */
namespace ClientCore
{
    public static class PathUtils
    {
        public static string ClientTableWWWPath = "Config/Client";
        public static string LevelsWWWPath = "Config/Levels";
        public static string TargetsWWWPath = "Config/Targets";

        public static string CombinePath(string path, string name)
        {
            if (string.IsNullOrEmpty(path))
                return name;
            return path.TrimEnd('/') + "/" + name.TrimStart('/');
        }
    }
}
