using System;

namespace BestHTTP.SignalR.Messages
{
    /// <summary>
    /// Represents a message received from/to a server-side Hub.
    /// </summary>
    public interface IHubMessage
    {
        /// <summary>
        /// A unique ID. It's a simple incremental number.
        /// </summary>
        UInt64 InvocationId { get; }
    }
}
