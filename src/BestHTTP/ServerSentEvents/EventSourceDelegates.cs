/*
 * Declares the server-sent events callbacks, each receiving the EventSource that raised it, and
 * the States that source moves through.
 */
namespace BestHTTP.ServerSentEvents
{
    public delegate void OnGeneralEventDelegate(EventSource eventSource);
    public delegate void OnMessageDelegate(EventSource eventSource, Message message);
    public delegate void OnErrorDelegate(EventSource eventSource, string error);
    /// <summary>
    /// OnRetryDelegate is the only one here that returns a value, a bool handed back to the
    /// EventSource.
    /// </summary>
    public delegate bool OnRetryDelegate(EventSource eventSource);
    public delegate void OnEventDelegate(EventSource eventSource, Message message);
    /// <summary>
    /// State changes pass both the previous and the new States value.
    /// </summary>
    public delegate void OnStateChangedDelegate(EventSource eventSource, States oldState, States newState);

    /// <summary>
    /// Initial is 0, so an unset States value reads as Initial.
    /// </summary>
    public enum States
    {
        Initial,
        Connecting,
        Open,
        Retrying,
        Closing,
        Closed
    }
}
