/*
 * The game server's base address, read from a setting: the environment variable GAME_SERVER_URL,
 * else the PlayerPrefs key "ServerUrl", else a local server on port 5000. Requests, stats, the
 * rate switch and the player snapshot all go to paths under this base.
 */
using System;
using UnityEngine;

public class ServerConfig
{
    public const string ENV_KEY = "GAME_SERVER_URL";
    public const string PREFS_KEY = "ServerUrl";
    private const string DEFAULT_URL = "http://127.0.0.1:5000";

    private static ServerConfig _instance;

    public static ServerConfig instance
    {
        get { return _instance ?? (_instance = new ServerConfig()); }
    }

    /// <summary>
    /// The base address without a trailing '/', read each time so a changed setting applies at once.
    /// </summary>
    public string baseUrl
    {
        get
        {
            string url = Environment.GetEnvironmentVariable(ENV_KEY);
            if (string.IsNullOrEmpty(url))
            {
                url = PlayerPrefs.GetString(PREFS_KEY, string.Empty);
            }
            if (string.IsNullOrEmpty(url))
            {
                url = DEFAULT_URL;
            }
            return url.TrimEnd('/');
        }
    }

    public string GetUrl(string cmd)
    {
        return baseUrl + "/" + cmd;
    }
}
