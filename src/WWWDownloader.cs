/*
 * Two downloaders fetch the bundles that are not yet stored locally and report byte-based progress
 * through a promise. UnityWebDownloader uses UnityWebRequest and WWWDownloader uses the older WWW
 * class; otherwise their code is the same. Each one starts requests in list order and keeps at
 * most MaxTaskCount of them in flight, polling once per frame. A finished bundle either goes to
 * Unity's hash-keyed cache or is written to the storable directory. The first failure sets an
 * exception on the promise and ends the coroutine; if every bundle succeeds, SetResult(true) is
 * called.
 */
using System;
using System.Collections.Generic;
using Loxodon.Framework.Asynchronous;
using Loxodon.Framework.Bundles;
using Loxodon.Log;
using Progress = Loxodon.Framework.Asynchronous.Progress;
using System.Collections;
using System.IO;
using UnityEngine.Networking;
using UnityEngine;
public class UnityWebDownloader : AbstractDownloader
{
    /// <summary>
    /// True sends unencrypted bundles through Unity's bundle cache; encrypted bundles are always
    /// written to disk as raw bytes.
    /// </summary>
    protected bool useCache;
    /// <summary>
    /// The default concurrency is twice the core count, for example 8 requests on a 4-core device.
    /// </summary>
    public UnityWebDownloader(Uri baseUri, bool useCache) : this(baseUri, SystemInfo.processorCount * 2, useCache)
    {
    }
    public UnityWebDownloader(Uri baseUri, int maxTaskCount, bool useCache) : base(baseUri, maxTaskCount)
    {
        this.useCache = useCache;
    }
    private static void DisposeTasks(List<KeyValuePair<BundleInfo, UnityWebRequest>> tasks)
    {
        foreach (KeyValuePair<BundleInfo, UnityWebRequest> task in tasks)
        {
            task.Value.Abort();
            task.Value.Dispose();
        }
        tasks.Clear();
    }
    protected override IEnumerator DoDownloadBundles(IProgressPromise<Progress, bool> promise, List<BundleInfo> bundles)
    {
        // Both totals are in bytes from BundleInfo.FileSize, not from response lengths. For
        // example, bundles of 100, 200 and 300 bytes, with the 100-byte one already present, give
        // TotalSize 600 and a starting CompletedSize of 100.
        long totalSize = 0;
        long downloadedSize = 0;
        Progress progress = new Progress();
        List<BundleInfo> tasks2Deal = new List<BundleInfo>();
        for (int i = 0; i < bundles.Count; i++)
        {
            BundleInfo bundleInfo = bundles[i];
            totalSize += bundleInfo.FileSize;
            if (BundleUtil.Exists(bundleInfo))
                downloadedSize += bundleInfo.FileSize;
            else
                tasks2Deal.Add(bundleInfo);
        }
        progress.TotalSize = totalSize;
        progress.CompletedSize = downloadedSize;
        // Yields one frame before any request starts. Progress that counts the bundles already
        // present is first reported at the first poll. If nothing needs downloading, no progress
        // is reported and the result is set straight away.
        yield return null;
        List<KeyValuePair<BundleInfo, UnityWebRequest>> tasks = new List<KeyValuePair<BundleInfo, UnityWebRequest>>();
        for (int num = 0; num < tasks2Deal.Count; num++)
        {
            BundleInfo bundleInfo = tasks2Deal[num];
            UnityWebRequest www;
            // Cached requests pass the bundle hash, so a cached copy with the same hash is reused
            // instead of fetched again.
            if (this.useCache && !bundleInfo.IsEncrypted)
            {
                www = UnityWebRequest.GetAssetBundle(this.GetAbsoluteUri(bundleInfo.Filename), bundleInfo.Hash);
            }
            else
            {
                www = new UnityWebRequest(this.GetAbsoluteUri(bundleInfo.Filename));
                www.downloadHandler = new DownloadHandlerBuffer();
            }
            // Starts the request without waiting; completion is seen later only through isDone in
            // the polling loop.
            www.Send();
            tasks.Add(new KeyValuePair<BundleInfo, UnityWebRequest>(bundleInfo, www));
            // Blocks once MaxTaskCount requests are open, and resumes as soon as one finishes.
            // After the last bundle is started, keeps polling until the list is empty. With a
            // limit of 8, the first 7 requests start without waiting.
            while (tasks.Count >= this.MaxTaskCount || (num == tasks2Deal.Count - 1 && tasks.Count > 0))
            {
                long tmpSize = 0L;
                // Walks the list backwards so that RemoveAt(j) does not shift entries that are
                // still unvisited.
                for (int j = tasks.Count - 1; j >= 0; j--)
                {
                    KeyValuePair<BundleInfo, UnityWebRequest> task = tasks[j];
                    BundleInfo bundle = task.Key;
                    UnityWebRequest www2 = task.Value;
                    if (www2.isDone)
                    {
                        tasks.RemoveAt(j);
                        // A finished bundle adds its full FileSize even before its error is
                        // checked.
                        downloadedSize += bundle.FileSize;
                        if (!string.IsNullOrEmpty(www2.error))
                        {
                            promise.SetException(new Exception(www2.error));
                            if (log.IsErrorEnabled)
                            {
                                log.ErrorFormat("Downloads AssetBundle '{0}' failure from the address '{1}'.Reason:{2}", new object[]
                                {
                                bundle.FullName,
                                this.GetAbsoluteUri(bundle.Filename),
                                www2.error
                                });
                            }
                            // Ends the coroutine at the first failure; SetResult is not reached,
                            // and other open requests are no longer polled.
                            www2.Dispose();
                            DisposeTasks(tasks);
                            yield break;
                        }
                        try
                        {
							if (this.useCache && !bundle.IsEncrypted)
                            {
								AssetBundle assetBundle = ((DownloadHandlerAssetBundle)www2.downloadHandler).assetBundle;
								if (assetBundle != null)
								{
									// The bundle is loaded only so that Unity stores it in its
									// cache; it is unloaded at once, including any loaded objects,
									// to free memory.
									assetBundle.Unload(true);
								}
							}
							else
							{
								// The directory string and file name are joined with no separator
								// added, so GetStorableDirectory must end with one.
								string path = BundleUtil.GetStorableDirectory() + bundle.Filename;
								FileInfo fileInfo = new FileInfo(path);
								if (fileInfo.Exists)
								{
									// Any older file with the same name is deleted first, and a
									// missing directory is created before the bytes are written.
									fileInfo.Delete();
								}
								if (!fileInfo.Directory.Exists)
								{
									fileInfo.Directory.Create();
								}
								File.WriteAllBytes(fileInfo.FullName, www2.downloadHandler.data);
                            }
                        }
                        catch (Exception ex)
                        {
                            promise.SetException(ex);
                            if (log.IsErrorEnabled)
                            {
                                log.ErrorFormat("Downloads AssetBundle '{0}' failure from the address '{1}'.Reason:{2}", new object[]
                                {
                                bundle.FullName,
                                this.GetAbsoluteUri(bundle.Filename),
                                ex
                                });
                            }
                            www2.Dispose();
                            DisposeTasks(tasks);
                            yield break;
                        }
                        www2.Dispose();
                    }
                    else
                    {
                        // Unfinished requests add a share of their size. A 200-byte bundle at 0.5
                        // adds 100, so with 100 present and 300 finished, CompletedSize becomes
                        // 500. The value is clamped at zero so that a negative progress cannot
                        // lower the sum.
                        tmpSize += (long)Math.Max(0L, www2.downloadProgress * bundle.FileSize);
                    }
                }
                // Recomputed on every pass from finished bytes plus partial bytes, so partial
                // amounts are never added twice.
                progress.CompletedSize = downloadedSize + tmpSize;
                promise.UpdateProgress(progress);
                yield return null;
            }
        }
        promise.SetResult(true);
        yield break;
    }
	private static readonly ILog log = LogManager.GetLogger(typeof(WWWDownloader));
}
/// <summary>
/// The same algorithm as UnityWebDownloader, using the WWW class; the cached path goes through
/// LoadFromCacheOrDownload with the bundle hash.
/// </summary>
public class WWWDownloader : AbstractDownloader
{
    protected bool useCache;
    public WWWDownloader(Uri baseUri, bool useCache) : this(baseUri, SystemInfo.processorCount * 2, useCache)
    {
    }
    public WWWDownloader(Uri baseUri, int maxTaskCount, bool useCache) : base(baseUri, maxTaskCount)
    {
        this.useCache = useCache;
    }
    private static void DisposeTasks(List<KeyValuePair<BundleInfo, WWW>> tasks)
    {
        foreach (KeyValuePair<BundleInfo, WWW> task in tasks)
        {
            task.Value.Dispose();
        }
        tasks.Clear();
    }
    protected override IEnumerator DoDownloadBundles(IProgressPromise<Progress, bool> promise, List<BundleInfo> bundles)
    {
        long totalSize = 0;
        long downloadedSize = 0;
        Progress progress = new Progress();
        List<BundleInfo> tasks2Deal = new List<BundleInfo>();
        for (int i = 0; i < bundles.Count; i++)
        {
            BundleInfo bundleInfo = bundles[i];
            totalSize += bundleInfo.FileSize;
            if (BundleUtil.Exists(bundleInfo))
                downloadedSize += bundleInfo.FileSize;
            else
                tasks2Deal.Add(bundleInfo);
        }
        progress.TotalSize = totalSize;
        progress.CompletedSize = downloadedSize;
        yield return null;
        List<KeyValuePair<BundleInfo, WWW>> tasks = new List<KeyValuePair<BundleInfo, WWW>>();
        for (int num = 0; num < tasks2Deal.Count; num++)
        {
            BundleInfo bundleInfo = tasks2Deal[num];
            // WWW starts downloading when it is constructed, so no explicit send step is needed
            // here.
            WWW www = (this.useCache && !bundleInfo.IsEncrypted) ? WWW.LoadFromCacheOrDownload(this.GetAbsoluteUri(bundleInfo.Filename), bundleInfo.Hash) : new WWW(this.GetAbsoluteUri(bundleInfo.Filename));
            tasks.Add(new KeyValuePair<BundleInfo, WWW>(bundleInfo, www));
            while (tasks.Count >= this.MaxTaskCount || (num == tasks2Deal.Count - 1 && tasks.Count > 0))
            {
                long tmpSize = 0L;
                for (int j = tasks.Count - 1; j >= 0; j--)
                {
                    KeyValuePair<BundleInfo, WWW> task = tasks[j];
                    BundleInfo bundle = task.Key;
                    WWW www2 = task.Value;
                    if (www2.isDone)
                    {
                        tasks.RemoveAt(j);
                        downloadedSize += bundle.FileSize;
                        if (!string.IsNullOrEmpty(www2.error))
                        {
                            promise.SetException(new Exception(www2.error));
                            if (log.IsErrorEnabled)
                            {
                                log.ErrorFormat("Downloads AssetBundle '{0}' failure from the address '{1}'.Reason:{2}", new object[]
                                {
                                bundle.FullName,
                                this.GetAbsoluteUri(bundle.Filename),
                                www2.error
                                });
                            }
                            www2.Dispose();
                            DisposeTasks(tasks);
                            yield break;
                        }
                        try
                        {
							if (this.useCache && !bundle.IsEncrypted)
							{
								// Reads the loaded bundle only to release it; the cached copy
								// stays in Unity's cache.
								AssetBundle assetBundle = www2.assetBundle;
								if (assetBundle != null)
								{
									assetBundle.Unload(true);
								}
							}
							else
							{
								string path = BundleUtil.GetStorableDirectory() + bundle.Filename;
								FileInfo fileInfo = new FileInfo(path);
								if (fileInfo.Exists)
								{
									fileInfo.Delete();
								}
								if (!fileInfo.Directory.Exists)
								{
									fileInfo.Directory.Create();
								}
								File.WriteAllBytes(fileInfo.FullName, www2.bytes);
                            }
                        }
                        catch (Exception ex)
                        {
                            promise.SetException(ex);
                            if (log.IsErrorEnabled)
                            {
                                log.ErrorFormat("Downloads AssetBundle '{0}' failure from the address '{1}'.Reason:{2}", new object[]
                                {
                                bundle.FullName,
                                this.GetAbsoluteUri(bundle.Filename),
                                ex
                                });
                            }
                            www2.Dispose();
                            DisposeTasks(tasks);
                            yield break;
                        }
                        www2.Dispose();
                    }
                    else
                    {
                        // Partial bytes are truncated to a whole long; unlike the UnityWebRequest
                        // path, this value is not clamped at zero.
                        tmpSize += (long)(www2.progress * bundle.FileSize);
                    }
                }
                progress.CompletedSize = downloadedSize + tmpSize;
                promise.UpdateProgress(progress);
                yield return null;
            }
        }
        promise.SetResult(true);
        yield break;
    }
	private static readonly ILog log = LogManager.GetLogger(typeof(WWWDownloader));
}
