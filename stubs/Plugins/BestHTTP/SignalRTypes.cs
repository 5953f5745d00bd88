// Stand-in for the BestHTTP SignalR / SignalR Core / Server-Sent Events / Futures types that the BestHTTP
// pieces in src/BestHTTP refer to. They are plain declarations: the game opens no such connection.
namespace BestHTTP.PlatformSupport.Memory { }

namespace BestHTTP.SignalR.Hubs.NativeMethods { }

namespace BestHTTP.SignalR
{
    // A SignalR connection (not used at run time).
    public sealed class Connection
    {
    }
}

namespace BestHTTP.SignalR.Authentication
{
    public interface IAuthenticationProvider
    {
        bool IsPreAuthRequired { get; }
    }
}

namespace BestHTTP.SignalR.Hubs
{
    public class Hub
    {
        public string Name { get; private set; }

        public Hub(string name)
        {
            Name = name;
        }
    }
}

namespace BestHTTP.SignalR.Messages
{
    public sealed class ClientMessage
    {
    }

    public sealed class MethodCallMessage
    {
    }

    public sealed class ResultMessage
    {
    }

    public sealed class FailureMessage
    {
    }

    public sealed class ProgressMessage
    {
    }
}

namespace BestHTTP.SignalR.Transports
{
    public enum TransportStates
    {
        Initial,
        Connecting,
        Reconnecting,
        Starting,
        Started,
        Closing,
        Closed
    }

    public abstract class TransportBase
    {
        public TransportStates State { get; protected set; }
    }
}

namespace BestHTTP.SignalRCore
{
    public interface IAuthenticationProvider
    {
        bool IsPreAuthRequired { get; }
    }
}

namespace BestHTTP.SignalRCore.Messages
{
    public enum MessageTypes : int
    {
        Handshake = 0,
        Invocation = 1,
        StreamItem = 2,
        Completion = 3,
        StreamInvocation = 4,
        CancelInvocation = 5,
        Ping = 6,
        Close = 7
    }
}

namespace BestHTTP.ServerSentEvents
{
    public sealed class Message
    {
        public string Id { get; internal set; }
        public string Event { get; internal set; }
        public string Data { get; internal set; }
    }

    // A server-sent event source (not used at run time).
    public class EventSource
    {
        public System.Uri Uri { get; private set; }
        public States State { get; private set; }

        public EventSource(System.Uri uri)
        {
            Uri = uri;
        }
    }
}

namespace BestHTTP.Futures
{
    public interface IFuture<T>
    {
        FutureState state { get; }
        T value { get; }
        System.Exception error { get; }
    }
}
