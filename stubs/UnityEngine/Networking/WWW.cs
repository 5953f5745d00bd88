// Stand-in for UnityEngine.WWW, over the UnityWebRequest stand-in (finished the frame after it starts).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly UnityWebRequest m_Request;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_Request = new UnityWebRequest(url, postData == null ? UnityWebRequest.kHttpVerbGET : UnityWebRequest.kHttpVerbPOST,
                new DownloadHandlerBuffer(), postData == null ? null : new UploadHandlerRaw(postData) { contentType = "application/x-www-form-urlencoded" });
            if (headers != null) foreach (var kv in headers) m_Request.SetRequestHeader(kv.Key, kv.Value);
            m_Request.SendWebRequest();
        }
        private WWW(UnityWebRequest request) { m_Request = request; m_Request.SendWebRequest(); }

        /// <summary>
        /// The version is ignored and nothing is cached, so every call downloads again, unlike
        /// Unity, which reuses a cached bundle of the same version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(UnityWebRequest.GetAssetBundle(url)); }
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc = 0) { return new WWW(UnityWebRequest.GetAssetBundle(url, hash, crc)); }
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
        public static string UnEscapeURL(string s) { return UnityWebRequest.UnEscapeURL(s); }

        public override bool keepWaiting { get { return !m_Request.isDone; } }
        public bool isDone { get { return m_Request.isDone; } }
        public string url { get { return m_Request.url; } }
        /// <summary>
        /// This reads only 0 or 1, unlike Unity, which reports the fraction downloaded.
        /// </summary>
        public float progress { get { return m_Request.isDone ? 1f : 0f; } }
        public int bytesDownloaded { get { return (int)m_Request.downloadedBytes; } }
        public string error
        {
            get
            {
                if (!m_Request.isDone) return null;
                if (m_Request.isNetworkError) return m_Request.error;
                return m_Request.responseCode >= 400 ? m_Request.error.Replace("HTTP/1.1 ", "") : null;
            }
        }
        public byte[] bytes { get { return m_Request.isDone && !(m_Request.downloadHandler is DownloadHandlerAssetBundle) ? m_Request.downloadHandler.data ?? new byte[0] : new byte[0]; } }
        public string text { get { return m_Request.isDone && !(m_Request.downloadHandler is DownloadHandlerAssetBundle) ? m_Request.downloadHandler.text ?? "" : ""; } }
        public AssetBundle assetBundle
        {
            get
            {
                var h = m_Request.downloadHandler as DownloadHandlerAssetBundle;
                return h != null ? h.assetBundle : null;
            }
        }
        public Dictionary<string, string> responseHeaders { get { return m_Request.GetResponseHeaders() ?? new Dictionary<string, string>(); } }
        public void Dispose() { m_Request.Dispose(); }
    }
}
