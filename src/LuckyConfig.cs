/*
 * Lazily loads one shared weighted table from the "Cfg/Lucky" path and draws random entries from
 * it; RandomLuckyInfo returns null until Load has run.
 */
using UnityEngine;
using ClientCore;

public class LuckyConfig
{
    private static string FILE_PATH = "Cfg/Lucky";

    private static bool _isLoaded;
    private static ProbConfig _config;


    public static ProbConfig config { get { return _config; } }

    public static void Load()
    {
        if (_isLoaded) return;

        _config = new ProbConfig(FILE_PATH);

        _isLoaded = true;
    }

    public static ProbInfo RandomLuckyInfo()
    {
        if (_config != null)
            return _config.GetItem();

        return null;
    }
}
