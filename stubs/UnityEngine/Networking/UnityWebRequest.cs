// Stand-in for UnityEngine.Networking (UnityWebRequest, download/upload handlers) and the older WWW/WWWForm. Requests are
// real: http(s) through HttpClient, file:// and plain paths from disk. A request sent in one frame is finished at the start
// of the next frame (the runner waits for it there), so runs take the same number of frames every time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data;
        internal bool m_Done;
        public bool isDone { get { return m_Done; } }
        public byte[] data { get { return GetData(); } }
        public string text { get { return GetText(); } }
        protected virtual byte[] GetData() { return m_Data; }
        protected virtual string GetText() { byte[] d = GetData(); return d == null ? null : Encoding.UTF8.GetString(d); }
        internal virtual void Receive(byte[] bytes) { m_Data = bytes; m_Done = true; }
        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public static string GetContent(UnityWebRequest www) { return www.downloadHandler != null ? www.downloadHandler.text : null; }
    }

    // The body would be a built asset bundle; this stand-in keeps the bytes and gives an empty bundle named after the request.
    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        private readonly string m_Url;
        private AssetBundle m_Bundle;
        /// <summary>
        /// The crc and hash are ignored, so no integrity check is made, unlike Unity, which fails
        /// the download when a non-zero CRC does not match.
        /// </summary>
        public DownloadHandlerAssetBundle(string url, uint crc) { m_Url = url; }
        public DownloadHandlerAssetBundle(string url, Hash128 hash, uint crc) { m_Url = url; }
        public AssetBundle assetBundle
        {
            get
            {
                if (m_Bundle == null && m_Done) m_Bundle = new AssetBundle { name = Path.GetFileNameWithoutExtension(new Uri(m_Url, UriKind.RelativeOrAbsolute).IsAbsoluteUri ? new Uri(m_Url).AbsolutePath : m_Url) };
                return m_Bundle;
            }
        }
        public static AssetBundle GetContent(UnityWebRequest www) { return ((DownloadHandlerAssetBundle)www.downloadHandler).assetBundle; }
        protected override string GetText() { throw new NotSupportedException("Raw text access is not supported for asset bundles"); }
    }

    public class UploadHandler : IDisposable
    {
        internal byte[] m_Data;
        public byte[] data { get { return m_Data; } }
        public string contentType { get; set; }
        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { m_Data = data; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET", kHttpVerbHEAD = "HEAD", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT", kHttpVerbDELETE = "DELETE";

        private static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true }) { Timeout = Timeout.InfiniteTimeSpan };

        private readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
        private Dictionary<string, string> m_ResponseHeaders;
        private Task<Response> m_Task;
        private CancellationTokenSource m_Cancel;
        private UnityWebRequestAsyncOperation m_Op;
        private bool m_Done, m_NetworkError, m_HttpError;
        private string m_Error;

        public UnityWebRequest() { method = kHttpVerbGET; }
        public UnityWebRequest(string url) : this() { this.url = url; }
        public UnityWebRequest(string url, string method) : this(url) { this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) : this(url, method)
        {
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public int timeout { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public long responseCode { get; private set; }
        public bool isDone { get { return m_Done; } }
        public bool isNetworkError { get { return m_NetworkError; } }
        public bool isHttpError { get { return m_HttpError; } }
        public string error { get { return m_Error; } }
        /// <summary>
        /// This reads 0 while the request is in flight and then jumps straight to 1, unlike Unity,
        /// which reports intermediate progress; uploadProgress below behaves the same way.
        /// </summary>
        public float downloadProgress { get { return m_Done ? 1f : m_Task != null ? 0f : -1f; } }
        public float uploadProgress { get { return m_Done ? 1f : m_Task != null ? 0f : -1f; } }
        public ulong downloadedBytes { get; private set; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }
        public static UnityWebRequest Get(Uri uri) { return Get(uri.AbsoluteUri); }
        public static UnityWebRequest Post(string uri, string postData)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(string.IsNullOrEmpty(postData) ? null : Encoding.UTF8.GetBytes(postData)));
            r.uploadHandler.contentType = "application/x-www-form-urlencoded";
            return r;
        }

        public static UnityWebRequest GetAssetBundle(string uri) { return GetAssetBundle(uri, 0u); }
        public static UnityWebRequest GetAssetBundle(string uri, uint crc) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerAssetBundle(uri, crc), null); }
        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc = 0) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerAssetBundle(uri, hash, crc), null); }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }

        public void SetRequestHeader(string name, string value) { m_Headers[name] = value; }
        public string GetRequestHeader(string name) { string v; return m_Headers.TryGetValue(name, out v) ? v : null; }
        public string GetResponseHeader(string name)
        {
            if (m_ResponseHeaders == null) return null;
            foreach (var kv in m_ResponseHeaders) if (string.Equals(kv.Key, name, StringComparison.OrdinalIgnoreCase)) return kv.Value;
            return null;
        }
        public Dictionary<string, string> GetResponseHeaders() { return m_ResponseHeaders; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Op != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its request can not be sent again");
            m_Op = new UnityWebRequestAsyncOperation { webRequest = this };
            m_Cancel = new CancellationTokenSource();
            if (timeout > 0) m_Cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            m_Task = Fetch(m_Cancel.Token);
            WebRequestRunner.Add(this);
            return m_Op;
        }

        [Obsolete("Use SendWebRequest")]
        public AsyncOperation Send() { return SendWebRequest(); }

        public void Abort()
        {
            if (m_Done || m_Cancel == null) return;
            m_Cancel.Cancel();
            Finish(new Response { error = "Request aborted", network = true });
        }

        public void Dispose()
        {
            if (disposeDownloadHandlerOnDispose && downloadHandler != null) downloadHandler.Dispose();
            if (m_Cancel != null && !m_Done) m_Cancel.Cancel();
        }

        internal sealed class Response
        {
            public long code;
            public byte[] body;
            public string error;
            public bool network;
            public Dictionary<string, string> headers;
        }

        private async Task<Response> Fetch(CancellationToken token)
        {
            string u = url ?? "";
            try
            {
                Uri abs;
                bool isHttp = Uri.TryCreate(u, UriKind.Absolute, out abs) && (abs.Scheme == Uri.UriSchemeHttp || abs.Scheme == Uri.UriSchemeHttps);
                if (!isHttp)
                {
                    string path = abs != null && abs.IsFile ? abs.LocalPath : u;
                    if (!File.Exists(path)) return new Response { error = "Cannot connect to destination host", network = true };
                    return new Response { code = 0, body = File.ReadAllBytes(path) };
                }
                var msg = new HttpRequestMessage(new HttpMethod(method ?? kHttpVerbGET), abs);
                if (uploadHandler != null && uploadHandler.data != null)
                {
                    msg.Content = new ByteArrayContent(uploadHandler.data);
                    if (!string.IsNullOrEmpty(uploadHandler.contentType))
                        msg.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
                }
                foreach (var kv in m_Headers)
                    if (!msg.Headers.TryAddWithoutValidation(kv.Key, kv.Value) && msg.Content != null)
                    {
                        msg.Content.Headers.Remove(kv.Key);
                        msg.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                    }
                using (HttpResponseMessage res = await s_Client.SendAsync(msg, token).ConfigureAwait(false))
                {
                    var r = new Response { code = (long)res.StatusCode, body = await res.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false) };
                    r.headers = new Dictionary<string, string>();
                    foreach (var h in res.Headers) r.headers[h.Key] = string.Join(", ", h.Value);
                    foreach (var h in res.Content.Headers) r.headers[h.Key] = string.Join(", ", h.Value);
                    if (r.code >= 400) r.error = "HTTP/1.1 " + r.code + " " + res.ReasonPhrase;
                    return r;
                }
            }
            catch (OperationCanceledException) { return new Response { error = "Request timeout", network = true }; }
            catch (HttpRequestException) { return new Response { error = "Cannot connect to destination host", network = true }; }
            catch (Exception e) { return new Response { error = e.Message, network = true }; }
        }

        // Waits (at most the timeout, or 60 s) for the transfer and completes the request on the main thread.
        internal void Complete()
        {
            if (m_Done) return;
            int wait = timeout > 0 ? timeout * 1000 : 60000;
            // This blocks the main thread until the transfer ends, unlike Unity, which never waits
            // on the main thread. A request with timeout 0 also fails here with "Request timeout"
            // after 60 s, while in Unity a timeout of 0 means no limit.
            Response r = m_Task.Wait(wait) ? m_Task.Result : new Response { error = "Request timeout", network = true };
            Finish(r);
        }

        private void Finish(Response r)
        {
            if (m_Done) return;
            m_Done = true;
            responseCode = r.code;
            m_ResponseHeaders = r.headers;
            m_NetworkError = r.network;
            m_HttpError = !r.network && r.code >= 400;
            m_Error = r.error;
            if (r.body != null)
            {
                downloadedBytes = (ulong)r.body.Length;
                if (downloadHandler != null && !r.network)
                {
                    try { downloadHandler.Receive(r.body); }
                    catch (Exception e) { m_Error = e.Message; }
                }
            }
            if (m_Op != null) m_Op.Complete();
        }
    }

    // Finishes the requests sent in earlier frames, at the start of each frame (before coroutines run).
    internal sealed class WebRequestRunner : MonoBehaviour
    {
        private static WebRequestRunner s_Runner;
        private static readonly List<Action> s_Pending = new List<Action>();

        internal static void Add(UnityWebRequest r) { Add(r.Complete); }

        internal static void Add(Action complete)
        {
            s_Pending.Add(complete);
            if (s_Runner == null)
            {
                var go = new GameObject("[WebRequests]");
                DontDestroyOnLoad(go);
                s_Runner = go.AddComponent<WebRequestRunner>();
            }
        }

        private void Update()
        {
            Action[] due = s_Pending.ToArray();
            s_Pending.Clear();
            foreach (Action a in due)
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
