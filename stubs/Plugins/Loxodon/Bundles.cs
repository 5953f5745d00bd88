// Stand-in for Loxodon.Framework.Bundles (Loxodon Framework asset bundles): IResources/BundleResources, IBundle,
// the bundle manifest and info, and the bundle downloader base (IDownloader/AbstractDownloader).
//
// How bundle names and asset names map to files (no bundle files exist; Application.dataPath is the Assets/ folder):
// - Any bundle name loads (e.g. "config/client", "ui/prefabs/map"); a bundle is a named view on Assets/ and holds
//   every asset whose path is given to it. LoadBundle and LoadAssetsAsync complete in the next frame.
// - An asset name containing '/' is the asset path relative to Assets/, exactly as the game writes it (a leading
//   "Assets/" is dropped): "03.UI/Prefabs/Map/MainPanel.prefab" -> Assets/03.UI/Prefabs/Map/MainPanel.prefab,
//   "Config/Client/Scene.txt" -> Assets/Config/Client/Scene.txt. The bundle name plays no part in finding it.
// - A name without '/' ("IconList", "Food_1.png") is the first file under Assets/ (paths in ordinal order) whose file
//   name, with or without its extension, equals it; if there is none the name is passed on as it is.
// - The file is read by UnityEngine.AssetFiles.Load(path, type): a missing asset gives null, except art (blank
//   placeholder named after the asset) and prefabs (blank GameObject when AssetFiles.BlankWhenMissing says so).
//
// Downloads: the manifest (BundleSetting.ManifestFilename, fetched from the downloader's base URI) is JSON:
//   {"version":"1","bundles":[{"name":"ui/db","filename":"ui_db.bundle","hash":"<32 hex>","fileSize":123,"encrypted":false}]}
// A bundle counts as present when BundleUtil.GetStorableDirectory() + Filename exists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Loxodon.Framework.Asynchronous;
using Loxodon.Framework.Execution;
using UnityEngine;
using UnityEngine.Networking;
using Object = UnityEngine.Object;

namespace Loxodon.Framework.Bundles
{
    public interface IBundle : IDisposable
    {
        string Name { get; }
        T LoadAsset<T>(string name) where T : Object;
    }

    public interface IResources
    {
        IProgressResult<float, IBundle[]> LoadBundle(string[] bundleNames, int priority);
        IProgressResult<float, T[]> LoadAssetsAsync<T>(params string[] paths) where T : Object;
    }

    public class BundleResources : IResources
    {
        public IProgressResult<float, IBundle[]> LoadBundle(string[] bundleNames, int priority)
        {
            var result = new ProgressResult<float, IBundle[]>();
            Executors.RunOnCoroutine(NextFrame(result, () =>
            {
                var bundles = new IBundle[bundleNames.Length];
                for (int i = 0; i < bundleNames.Length; i++) bundles[i] = new AssetFolderBundle(bundleNames[i]);
                return bundles;
            }));
            return result;
        }

        public IProgressResult<float, T[]> LoadAssetsAsync<T>(params string[] paths) where T : Object
        {
            var result = new ProgressResult<float, T[]>();
            Executors.RunOnCoroutine(NextFrame(result, () =>
            {
                var assets = new T[paths.Length];
                for (int i = 0; i < paths.Length; i++) assets[i] = BundleAssets.Load(paths[i], typeof(T)) as T;
                return assets;
            }));
            return result;
        }

        private static IEnumerator NextFrame<TR>(ProgressResult<float, TR> result, Func<TR> load)
        {
            yield return null;
            try
            {
                TR value = load();
                result.UpdateProgress(1f);
                result.SetResult(value);
            }
            catch (Exception e)
            {
                result.SetException(e);
            }
        }
    }

    internal sealed class AssetFolderBundle : IBundle
    {
        public AssetFolderBundle(string name) { Name = name; }

        public string Name { get; private set; }

        public T LoadAsset<T>(string name) where T : Object { return BundleAssets.Load(name, typeof(T)) as T; }

        public void Dispose() { }
    }

    internal static class BundleAssets
    {
        public static Object Load(string name, Type type) { return AssetFiles.Load(PathOf(name), type); }

        public static string PathOf(string name)
        {
            if (string.IsNullOrEmpty(name)) return name;
            name = name.Replace('\\', '/');
            if (name.Contains("/"))
                return name.StartsWith("Assets/", StringComparison.Ordinal) ? name.Substring(7) : name;
            string root = Player.DataPath;
            if (string.IsNullOrEmpty(root) || !Directory.Exists(root)) return name;
            var found = new List<string>();
            foreach (var file in Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories))
            {
                if (Path.GetFileName(file) == name || Path.GetFileNameWithoutExtension(file) == name)
                    found.Add(Path.GetRelativePath(root, file).Replace('\\', '/'));
            }
            if (found.Count == 0) return name;
            found.Sort(StringComparer.Ordinal);
            return found[0];
        }
    }

    public class BundleInfo
    {
        public string Name { get; set; }
        public string Filename { get; set; }
        public string FullName { get { return Name; } }
        public Hash128 Hash { get; set; }
        public long FileSize { get; set; }
        public bool IsEncrypted { get; set; }
    }

    public class BundleManifest
    {
        private readonly List<BundleInfo> _bundles = new List<BundleInfo>();

        public string Version { get; private set; }

        public BundleInfo[] GetAll() { return _bundles.ToArray(); }

        public static BundleManifest Parse(string json)
        {
            var manifest = new BundleManifest();
            using (var doc = JsonDocument.Parse(json))
            {
                JsonElement e;
                if (doc.RootElement.TryGetProperty("version", out e)) manifest.Version = e.ToString();
                if (!doc.RootElement.TryGetProperty("bundles", out e)) return manifest;
                foreach (var b in e.EnumerateArray())
                {
                    JsonElement v;
                    var info = new BundleInfo();
                    if (b.TryGetProperty("name", out v)) info.Name = v.GetString();
                    info.Filename = b.TryGetProperty("filename", out v) ? v.GetString() : info.Name;
                    if (b.TryGetProperty("hash", out v)) info.Hash = Hash128.Parse(v.GetString());
                    if (b.TryGetProperty("fileSize", out v)) info.FileSize = v.GetInt64();
                    if (b.TryGetProperty("encrypted", out v)) info.IsEncrypted = v.GetBoolean();
                    manifest._bundles.Add(info);
                }
            }
            return manifest;
        }
    }

    public static class BundleSetting
    {
        public static string ManifestFilename = "manifest.dat";
    }

    public static class BundleUtil
    {
        // Ends with '/'.
        public static string GetStorableDirectory()
        {
            return Application.persistentDataPath.Replace('\\', '/').TrimEnd('/') + "/bundles/";
        }

        public static bool Exists(BundleInfo bundleInfo)
        {
            return File.Exists(GetStorableDirectory() + bundleInfo.Filename);
        }
    }

    public interface IDownloader
    {
        IProgressResult<Progress, BundleManifest> DownloadManifest(string relativePath);
        IProgressResult<float, List<BundleInfo>> GetDownloadList(BundleManifest manifest);
        IProgressResult<Progress, bool> DownloadBundles(List<BundleInfo> bundles);
    }

    public abstract class AbstractDownloader : IDownloader
    {
        private readonly Uri _baseUri;

        protected AbstractDownloader(Uri baseUri, int maxTaskCount)
        {
            _baseUri = baseUri;
            MaxTaskCount = maxTaskCount;
        }

        public Uri BaseUri { get { return _baseUri; } }

        public int MaxTaskCount { get; set; }

        protected string GetAbsoluteUri(string relativePath)
        {
            string b = _baseUri.AbsoluteUri;
            return (b.EndsWith("/") ? b : b + "/") + relativePath;
        }

        public IProgressResult<Progress, BundleManifest> DownloadManifest(string relativePath)
        {
            var promise = new ProgressResult<Progress, BundleManifest>();
            Executors.RunOnCoroutine(DoDownloadManifest(promise, relativePath));
            return promise;
        }

        private IEnumerator DoDownloadManifest(ProgressResult<Progress, BundleManifest> promise, string relativePath)
        {
            var www = new UnityWebRequest(GetAbsoluteUri(relativePath));
            www.downloadHandler = new DownloadHandlerBuffer();
            www.Send();
            while (!www.isDone) yield return null;
            if (!string.IsNullOrEmpty(www.error))
            {
                promise.SetException(new Exception(www.error));
                yield break;
            }
            try { promise.SetResult(BundleManifest.Parse(www.downloadHandler.text)); }
            catch (Exception e) { promise.SetException(e); }
        }

        public IProgressResult<float, List<BundleInfo>> GetDownloadList(BundleManifest manifest)
        {
            var result = new ProgressResult<float, List<BundleInfo>>();
            var list = new List<BundleInfo>();
            foreach (var info in manifest.GetAll())
                if (!BundleUtil.Exists(info)) list.Add(info);
            result.UpdateProgress(1f);
            result.SetResult(list);
            return result;
        }

        public IProgressResult<Progress, bool> DownloadBundles(List<BundleInfo> bundles)
        {
            var promise = new ProgressResult<Progress, bool>();
            Executors.RunOnCoroutine(DoDownloadBundles(promise, bundles));
            return promise;
        }

        protected abstract IEnumerator DoDownloadBundles(IProgressPromise<Progress, bool> promise, List<BundleInfo> bundles);
    }
}
