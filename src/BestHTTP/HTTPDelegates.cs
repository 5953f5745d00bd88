/*
 * Declares the HTTP client's callback signatures for header sending, redirects, download and
 * upload progress, header enumeration and request completion. Each one receives the HTTPRequest it
 * concerns, except the header enumerator and the internal connection-recycled callback.
 */
using System;
using System.Collections.Generic;

namespace BestHTTP
{
    internal delegate void HTTPConnectionRecycledDelegate(ConnectionBase conn);

    public delegate void OnBeforeHeaderSendDelegate(HTTPRequest req);
    /// <summary>
    /// Unlike the other callbacks here, it returns a bool, computed from the original request, the
    /// redirect response and the target Uri.
    /// </summary>
    public delegate bool OnBeforeRedirectionDelegate(HTTPRequest originalRequest, HTTPResponse response, Uri redirectUri);
    /// <summary>
    /// Counts are long, so transfers larger than int.MaxValue bytes still report correctly; the
    /// upload callback uses the same shape.
    /// </summary>
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, long downloaded, long downloadLength);
    public delegate void OnHeaderEnumerationDelegate(string header, List<string> values);
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);
    public delegate void OnUploadProgressDelegate(HTTPRequest originalRequest, long uploaded, long uploadLength);
}
