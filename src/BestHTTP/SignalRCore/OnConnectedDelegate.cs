/*
 * SignalR Core authentication success and failure callbacks, declared again in this namespace
 * alongside the classic SignalR pair.
 */
namespace BestHTTP.SignalRCore
{
    public delegate void OnAuthenticationSuccededDelegate(IAuthenticationProvider provider);
    public delegate void OnAuthenticationFailedDelegate(IAuthenticationProvider provider, string reason);
}
