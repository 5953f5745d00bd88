/*
 * SignalR Core connection states numbered from Initial at 0 to Closed at 5, with CloseInitiated
 * between Connected and Closed.
 */
using BestHTTP.JSON;
using BestHTTP.Logger;
using BestHTTP.SignalRCore.Messages;

namespace BestHTTP.SignalRCore
{
    public enum ConnectionStates
    {
        Initial,
        Authenticating,
        Negotiating,
        Connected,
        CloseInitiated,
        Closed
    }
}
