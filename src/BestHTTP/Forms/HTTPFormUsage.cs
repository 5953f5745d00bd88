 using System;

namespace BestHTTP.Forms
{
    /// <summary>
    /// Enum to select how the form should be sent to the server.
    /// </summary>
    public enum HTTPFormUsage
    { 
        /// <summary>
        /// Let HTTPRequest select which encoding to use. If there are any UploadStreams then Multipart encoding will be used.
        /// </summary>
        Automatic, 
        /// <summary>
        /// Forced to urlencoded.
        /// </summary>
        UrlEncoded,
        /// <summary>
        /// Forced to multipart.
        /// </summary>
        Multipart,
        /// <summary>
        /// Raw json object (or array) encoding.
        /// </summary>
        RawJSon, 
        /// <summary>
        /// Encodes a Dictionary or list as a JSon and sends it as a text/plain POST so it can be processed by UnityEngine's Form class.
        /// </summary>
        Unity
    }
}
