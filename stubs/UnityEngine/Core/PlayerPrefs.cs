// Stand-in for Unity's PlayerPrefs and Resources. PlayerPrefs live in Player.PersistentDataPath/playerprefs.json
// (written on every change); Resources reads assets through AssetFiles.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class PlayerPrefsException : Exception { public PlayerPrefsException(string error) : base(error) { } }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Data;
        internal static void Reset() { s_Data = null; }
        static string FilePath => Path.Combine(Player.PersistentDataPath ?? ".", "playerprefs.json");

        static Dictionary<string, object> Data
        {
            get
            {
                if (s_Data != null) return s_Data;
                s_Data = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    using var doc = JsonDocument.Parse(File.ReadAllText(FilePath));
                    foreach (var p in doc.RootElement.EnumerateObject())
                    {
                        var v = p.Value;   // {"i": 1} / {"f": 1.5} / {"s": "x"}
                        if (v.TryGetProperty("i", out var i)) s_Data[p.Name] = i.GetInt32();
                        else if (v.TryGetProperty("f", out var f)) s_Data[p.Name] = f.GetSingle();
                        else if (v.TryGetProperty("s", out var s)) s_Data[p.Name] = s.GetString();
                    }
                }
                return s_Data;
            }
        }
        public static void Save()
        {
            if (s_Data == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            using var fs = File.Create(FilePath);
            using var w = new Utf8JsonWriter(fs, new JsonWriterOptions { Indented = true });
            w.WriteStartObject();
            foreach (var kv in s_Data)
            {
                w.WriteStartObject(kv.Key);
                if (kv.Value is int i) w.WriteNumber("i", i);
                else if (kv.Value is float f) w.WriteNumber("f", f);
                else w.WriteString("s", (string)kv.Value);
                w.WriteEndObject();
            }
            w.WriteEndObject();
        }
        /// <summary>
        /// Each Set call rewrites the whole playerprefs.json straight away, and so does any delete,
        /// whereas Unity keeps changes in memory until Save or quit.
        /// </summary>
        static void Set(string key, object value) { Data[key] = value; Save(); }
        static T Get<T>(string key, T def) => Data.TryGetValue(key, out var v) && v is T t ? t : def;

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key) => Get(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public static float GetFloat(string key) => Get(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
        public static string GetString(string key) => Get(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
        public static void DeleteAll() { Data.Clear(); Save(); }
    }

    public static class Resources
    {
        public static Object Load(string path) => AssetFiles.LoadResource(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance) => AssetFiles.LoadResource(path, systemTypeInstance);
        public static T Load<T>(string path) where T : Object => AssetFiles.LoadResource(path, typeof(T)) as T;
        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The asset is loaded synchronously and the request is already done when it is
            // returned, unlike Unity, which loads in the background and reports isDone later.
            var r = new ResourceRequest { m_Asset = AssetFiles.LoadResource(path, type) };
            r.Complete();
            return r;
        }
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static T[] LoadAll<T>(string path) where T : Object => Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o);
        public static Object[] LoadAll(string path, Type type)
        {
            var res = new List<Object>();
            var dir = Path.Combine(Player.DataPath ?? ".", path);
            if (Directory.Exists(dir))
                foreach (var f in Directory.GetFiles(dir))
                {
                    if (f.EndsWith(".meta")) continue;
                    var o = AssetFiles.Load(Path.GetRelativePath(Player.DataPath, f).Replace('\\', '/'), type);
                    if (o != null && type.IsInstanceOfType(o)) res.Add(o);
                }
            return res.ToArray();
        }
        public static T GetBuiltinResource<T>(string path) where T : Object => AssetFiles.Load(path, typeof(T)) as T;
        public static Object[] FindObjectsOfTypeAll(Type type) => Engine.FindObjects(type, true, false).ToArray();
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Engine.FindObjects(typeof(T), true, false).ConvertAll(o => (T)o).ToArray();
        /// <summary>
        /// Has an empty body here, whereas Unity frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        /// <summary>
        /// Completes at once without freeing anything; Unity's operation runs over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
    }
}
