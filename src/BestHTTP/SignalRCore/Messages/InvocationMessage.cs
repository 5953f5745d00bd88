/*
 * Struct holding a hub invocation: message type, invocation id, non-blocking flag, target name and
 * argument array.
 */
using BestHTTP.JSON;

namespace BestHTTP.SignalRCore.Messages
{
    public struct InvocationMessage
    {
        public MessageTypes type;
        public string invocationId;
        public bool nonblocking;
        public string target;
        public object[] arguments;
    }
}
