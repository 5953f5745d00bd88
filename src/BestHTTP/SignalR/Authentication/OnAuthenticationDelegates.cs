/*
 * Success and failure callbacks for a SignalR authentication provider; the failure callback also
 * passes a reason string.
 */
namespace BestHTTP.SignalR.Authentication
{
    public delegate void OnAuthenticationSuccededDelegate(IAuthenticationProvider provider);
    public delegate void OnAuthenticationFailedDelegate(IAuthenticationProvider provider, string reason);
}
