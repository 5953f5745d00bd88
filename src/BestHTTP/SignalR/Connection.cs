/*
 * Declares the public enums of the classic SignalR client: connection lifecycle states, message
 * kinds, protocol versions, request kinds and transport choices. All of them are numbered
 * implicitly from 0 in declaration order.
 */
using System;
using System.Collections.Concurrent;

using BestHTTP.Extensions;
using BestHTTP.SignalR.Hubs;
using BestHTTP.SignalR.Messages;
using BestHTTP.SignalR.Authentication;
using BestHTTP.Logger;

namespace BestHTTP.SignalR
{
    #region Public Enums

    /// <summary>
    /// These states are separate from BestHTTP.SignalRCore.ConnectionStates, which has no
    /// Connecting or Reconnecting; the two namespaces keep the names apart.
    /// </summary>
    public enum ConnectionStates
    {
        Initial,
        Authenticating,
        Negotiating,
        Connecting,
        Connected,
        Reconnecting,
        Closed
    }

    public enum MessageTypes
    {
        KeepAlive,
        Data,
        Multiple,
        Result,
        Failure,
        MethodCall,
        Progress
    }

    /// <summary>
    /// Backed by byte, with Protocol_2_0 at 0, Protocol_2_1 at 1 and Protocol_2_2 at 2, so the
    /// stored value is an index, not the version number.
    /// </summary>
    public enum ProtocolVersions : byte
    {
        Protocol_2_0,
        Protocol_2_1,
        Protocol_2_2
    }

    /// <summary>
    /// Passed to OnPrepareRequestDelegate, so a handler can tell which request, from Negotiate at 0
    /// to Ping at 7, it is handling.
    /// </summary>
    public enum RequestTypes
    {
        Negotiate,
        Connect,
        Start,
        Poll,
        Send,
        Reconnect,
        Abort,
        Ping
    }

    public enum TransportTypes
    {
        WebSocket,
        ServerSentEvents,
        LongPoll
    }

    #endregion
}
