using System;
using BestHTTP.SignalR.Messages;

namespace BestHTTP.SignalR.Hubs
{
    /// <summary>
    /// Represents a Hub on the server.
    /// </summary>
    public interface IHub
    {
        /// <summary>
        /// Parent Connection instance that owns this IHub instance.
        /// </summary>
        BestHTTP.SignalR.Connection Connection { get; set; }

        /// <summary>
        /// Called by the connection. It sends a message to the server.
        /// </summary>
        bool Call(ClientMessage msg);

        /// <summary>
        /// Returns with true if this hub instance has initiated a call with the given id.
        /// </summary>
        bool HasSentMessageId(UInt64 id);

        /// <summary>
        /// Called by the connection to handle incoming hub method calls.
        /// </summary>
        void OnMethod(MethodCallMessage msg);

        /// <summary>
        /// Called by the owner connection if a message arrives for this Hub.
        /// </summary>
        void OnMessage(IServerMessage msg);

        /// <summary>
        /// Called by the connection when the connection is to abort.
        /// </summary>
        void Close();
    }
}
