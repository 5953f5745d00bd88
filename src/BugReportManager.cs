/*
 * Collects "key: value" lines about the device and the player for bug reports (shown and copied
 * in the settings window); Add sets or replaces one entry.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class BugReportManager
{
    private static BugReportManager _instance;

    private readonly List<KeyValuePair<string, string>> _entries = new List<KeyValuePair<string, string>>();

    public static BugReportManager instance
    {
        // Built on first read, so the constructor's device entries are gathered at that moment.
        get { return _instance ?? (_instance = new BugReportManager()); }
    }

    private BugReportManager()
    {
        // These four entries are added first, so they lead every report unless Add later replaces
        // their values.
        Add("DeviceID", NativeTools.instance.GetUniquePsuedoID());
        Add("Version", Application.version);
        Add("Platform", Application.platform.ToString());
        Add("Country", NativeTools.instance.GetCountryCode());
    }

    public void Add(string key, string value)
    {
        // A replaced key keeps its place, so entries stay in the order of first Add. Example:
        // Add("A","1"), Add("B","2"), Add("A","3") gives "A: 3\nB: 2\n".
        for (int i = 0; i < _entries.Count; i++)
        {
            if (_entries[i].Key == key)
            {
                _entries[i] = new KeyValuePair<string, string>(key, value);
                return;
            }
        }
        _entries.Add(new KeyValuePair<string, string>(key, value));
    }

    public string deviceReport
    {
        get
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < _entries.Count; i++)
            {
                // Every entry, the last included, ends with '\n'. No entries gives an empty
                // string.
                builder.Append(_entries[i].Key).Append(": ").Append(_entries[i].Value).Append('\n');
            }
            return builder.ToString();
        }
    }
}
