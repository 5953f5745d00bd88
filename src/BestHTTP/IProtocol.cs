/*
 * Declares the protocol contract, which callers poll with HandleEvents and check through IsClosed,
 * plus the protocol and retry-cause enums. RetryCauses is internal, so it is visible only inside
 * this assembly.
 */
namespace BestHTTP
{
    public interface IProtocol
    {
        bool IsClosed { get; }

        void HandleEvents();
    }

    public enum SupportedProtocols
    {
        Unknown,
        HTTP,
        WebSocket,
        ServerSentEvents
    }

    internal enum RetryCauses
    {
        None,
        Reconnect,
        Authenticate,
        ProxyAuthenticate
    }
}
