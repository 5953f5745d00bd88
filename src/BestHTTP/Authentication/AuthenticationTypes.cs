/*
 * HTTP authentication schemes, Basic and Digest, with Unknown taking the default value 0.
 */
namespace BestHTTP.Authentication
{
    public enum AuthenticationTypes
    {
        Unknown,
        Basic,
        Digest
    }
}
