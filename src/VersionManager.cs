/*
 * The installed version and where the hot-update bundles come from. localVersionCode is the build's
 * version code (saves older than some codes get adjusted on login); hasNewVersion, when set, makes
 * the login show the update notice. In a release build the version record (newest version code and
 * resource version) is read once from the server (<server>/version); debug builds and an unanswered
 * request keep the build's own values. The resource address is built from the server setting and
 * is only used by release builds.
 */
using System;
using System.Net.Http;
using UnityEngine;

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

    private VersionManager()
    {
        if (Debug.isDebugBuild)
        {
            return;
        }
        try
        {
            using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) })
            {
                var record = JsonUtility.FromJson<VersionRecord>(client.GetStringAsync(ServerConfig.instance.GetUrl("version")).Result);
                hasNewVersion = record.versionCode > localVersionCode;
                resourceVersion = record.resourceVersion;
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("Version record not read: " + e.Message);
        }
    }

    [Serializable]
    private class VersionRecord
    {
        public int versionCode;
        public string resourceVersion;
    }
}
