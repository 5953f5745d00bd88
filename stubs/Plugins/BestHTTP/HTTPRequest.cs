// Stand-in for BestHTTP (HTTP client): HTTPRequest, HTTPResponse, HTTPMethods and HTTPManager, sent over
// System.Net.Http.HttpClient; the finished callback is delivered on the main loop (response null on a transport error).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using StandIns;

namespace BestHTTP
{
    public enum HTTPMethods : byte
    {
        Get,
        Head,
        Post,
        Put,
        Delete,
        Patch
    }

    public enum HTTPRequestStates
    {
        Initial,
        Queued,
        Processing,
        Finished,
        Error,
        Aborted,
        ConnectionTimedOut,
        TimedOut
    }

    public static class HTTPManager
    {
        private static HttpClient _client;

        /// <summary>
        /// This is read only when the shared client is first made, so later changes don't apply and
        /// requests have no timeout of their own. In BestHTTP each request carries its own Timeout.
        /// </summary>
        public static TimeSpan RequestTimeout = TimeSpan.FromSeconds(60);

        internal static HttpClient Client
        {
            get
            {
                if (_client == null)
                    _client = new HttpClient { Timeout = RequestTimeout };
                return _client;
            }
        }
    }

    public class HTTPRequest
    {
        private readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();

        public Uri Uri { get; private set; }
        public HTTPMethods MethodType { get; set; }
        public OnRequestFinishedDelegate Callback { get; set; }
        public HTTPResponse Response { get; private set; }
        public HTTPRequestStates State { get; private set; }
        public Exception Exception { get; private set; }
        public byte[] RawData { get; set; }

        public HTTPRequest(Uri uri) : this(uri, HTTPMethods.Get, null) { }

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback) { }

        public HTTPRequest(Uri uri, HTTPMethods methodType) : this(uri, methodType, null) { }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            Callback = callback;
            State = HTTPRequestStates.Initial;
        }

        public void AddField(string fieldName, string value)
        {
            _fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        }

        private string EncodedFields()
        {
            var sb = new StringBuilder();
            foreach (var f in _fields)
            {
                if (sb.Length > 0) sb.Append('&');
                sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
            }
            return sb.ToString();
        }

        private HttpRequestMessage BuildMessage()
        {
            bool hasBody = MethodType == HTTPMethods.Post || MethodType == HTTPMethods.Put || MethodType == HTTPMethods.Patch;
            Uri target = Uri;
            if (!hasBody && _fields.Count > 0)
            {
                var b = new UriBuilder(Uri);
                string q = b.Query.TrimStart('?');
                b.Query = q.Length > 0 ? q + "&" + EncodedFields() : EncodedFields();
                target = b.Uri;
            }
            var msg = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), target);
            if (hasBody)
            {
                if (RawData != null)
                    msg.Content = new ByteArrayContent(RawData);
                else
                    msg.Content = new StringContent(EncodedFields(), Encoding.UTF8, "application/x-www-form-urlencoded");
            }
            return msg;
        }

        public HTTPRequest Send()
        {
            MainLoop.Ensure();
            State = HTTPRequestStates.Queued;
            HttpRequestMessage msg;
            // Nothing leaves this machine: only loopback addresses are contacted.
            if (!Uri.IsLoopback) { Fail(new InvalidOperationException("not a loopback address: " + Uri.Host)); return this; }
            try { msg = BuildMessage(); }
            catch (Exception e) { Fail(e); return this; }
            State = HTTPRequestStates.Processing;
            HTTPManager.Client.SendAsync(msg).ContinueWith(t =>
            {
                if (t.IsFaulted || t.IsCanceled)
                {
                    // HttpClient's timeout ends the task as cancelled, which arrives here as
                    // TimedOut. This stub never sets ConnectionTimedOut or Aborted, which BestHTTP
                    // uses for a slow connect and for an aborted request.
                    Fail(t.Exception != null ? t.Exception.GetBaseException() : new TimeoutException());
                    return;
                }
                try
                {
                    var r = t.Result;
                    byte[] data = r.Content.ReadAsByteArrayAsync().Result;
                    var response = new HTTPResponse(this, (int)r.StatusCode, r.ReasonPhrase, data);
                    MainLoop.Post(() =>
                    {
                        Response = response;
                        State = HTTPRequestStates.Finished;
                        if (Callback != null) Callback(this, response);
                    });
                }
                catch (Exception e) { Fail(e); }
            });
            return this;
        }

        private void Fail(Exception e)
        {
            MainLoop.Post(() =>
            {
                Exception = e;
                State = e is TimeoutException ? HTTPRequestStates.TimedOut : HTTPRequestStates.Error;
                if (Callback != null) Callback(this, null);
            });
        }
    }

    public class HTTPResponse
    {
        public HTTPRequest baseRequest { get; private set; }
        public int StatusCode { get; private set; }
        public string Message { get; private set; }
        public byte[] Data { get; private set; }

        /// <summary>
        /// A 304 reply counts as a failure here, while BestHTTP's IsSuccess also accepts 304.
        /// </summary>
        public bool IsSuccess { get { return StatusCode >= 200 && StatusCode < 300; } }

        public string DataAsText
        {
            get { return Data == null ? string.Empty : Encoding.UTF8.GetString(Data); }
        }

        internal HTTPResponse(HTTPRequest request, int statusCode, string message, byte[] data)
        {
            baseRequest = request;
            StatusCode = statusCode;
            Message = message;
            Data = data;
        }
    }

    internal class ConnectionBase
    {
    }
}
