/*
 * Declares hub callbacks for incoming method calls and for failure, result and progress replies.
 * The replies are paired with the ClientMessage that started them.
 */
using BestHTTP.Extensions;
using BestHTTP.Logger;
using BestHTTP.SignalR.Messages;
using BestHTTP.SignalR.Hubs.NativeMethods;

namespace BestHTTP.SignalR.Hubs
{
    /// <summary>
    /// Because of params, the delegate can be invoked with arguments listed directly instead of a
    /// prebuilt array.
    /// </summary>
    public delegate void OnMethodCallDelegate(Hub hub, string method, params object[] args);
    public delegate void OnMethodCallCallbackDelegate(Hub hub, MethodCallMessage methodCall);
    /// <summary>
    /// Failure, result and progress callbacks receive the original ClientMessage, so a handler can
    /// match each reply to its call.
    /// </summary>
    public delegate void OnMethodFailedDelegate(Hub hub, ClientMessage originalMessage, FailureMessage error);
    public delegate void OnMethodResultDelegate(Hub hub, ClientMessage originalMessage, ResultMessage result);
    public delegate void OnMethodProgressDelegate(Hub hub, ClientMessage originialMessage, ProgressMessage progress);
}
