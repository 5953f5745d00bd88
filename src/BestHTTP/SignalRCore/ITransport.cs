/*
 * Defines the SignalR Core transport contract along with its transfer modes, its transport types
 * and its states. Callers start and stop a transport through StartConnect and StartClose. They
 * follow its progress through State and the OnStateChanged event, and read ErrorReason as a
 * string.
 */
using System;
using BestHTTP.PlatformSupport.Memory;

namespace BestHTTP.SignalRCore
{
    public enum TransferModes
    {
        Binary,
        Text
    }

    /// <summary>
    /// WebSocket is the only member, so it is also the default value 0.
    /// </summary>
    public enum TransportTypes
    {
        WebSocket,
    }

    public enum TransportStates
    {
        Initial,
        Connecting,
        Connected,
        Closing,
        Failed,
        Closed
    }
    public interface ITransport
    {
        TransferModes TransferMode { get; }

        TransportTypes TransportType { get; }

        TransportStates State { get; }

        string ErrorReason { get; }

        /// <summary>
        /// The event carries two TransportStates values, with its Action type naming neither of
        /// them.
        /// </summary>
        event Action<TransportStates, TransportStates> OnStateChanged;

        void StartConnect();

        void StartClose();

        /// <summary>
        /// Send takes a whole byte array per message; TransferMode reports Binary or Text for the
        /// transport.
        /// </summary>
        void Send(byte[] msg);
    }
}
