/*
 * Transport state callback passing the transport, its old state and its new TransportStates value.
 */
namespace BestHTTP.SignalR.Transports
{
    public delegate void OnTransportStateChangedDelegate(TransportBase transport, TransportStates oldState, TransportStates newState);
}
