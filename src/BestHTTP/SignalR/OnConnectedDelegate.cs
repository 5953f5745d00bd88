/*
 * Declares the classic SignalR connection callbacks, each passing the Connection that raised it.
 */
namespace BestHTTP.SignalR
{
    public delegate void OnStateChanged(Connection connection, ConnectionStates oldState, ConnectionStates newState);
    public delegate void OnNonHubMessageDelegate(Connection connection, object data);
    public delegate void OnConnectedDelegate(Connection connection);
    /// <summary>
    /// Shares its name with the ServerSentEvents OnErrorDelegate; the namespace decides which one
    /// is meant.
    /// </summary>
    public delegate void OnErrorDelegate(Connection connection, string error);
    public delegate void OnClosedDelegate(Connection connection);

    /// <summary>
    /// Receives the HTTPRequest together with its RequestTypes value, so handlers can tell
    /// negotiate, poll, send and other requests apart.
    /// </summary>
    public delegate void OnPrepareRequestDelegate(Connection connection, HTTPRequest req, RequestTypes type);
}
