/*
 * The installed version and where the hot-update bundles come from. localVersionCode is the build's
 * version code (saves older than some codes get adjusted on login); hasNewVersion, when set, makes
 * the login show the update notice. The resource address is built from the server setting and is
 * only used by release builds.
 */
public class VersionManager
{
    private static VersionManager _instance;

    public static VersionManager instance
    {
        get { return _instance ?? (_instance = new VersionManager()); }
    }

    public int localVersionCode = 60;

    public bool hasNewVersion;

    public string resourceVersion = "60";

    public string resourceUrl
    {
        get { return ServerConfig.instance.GetUrl("res") + "/"; }
    }
}
