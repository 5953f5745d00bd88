/*
 * Pending is 0, so a default-valued FutureState reads as Pending; Error is the last value, 3.
 */
namespace BestHTTP.Futures
{
    /// <summary>
    /// Denotes the state of the Future.
    /// </summary>
    public enum FutureState
    {
        Pending,
        Processing,
        Success,
        Error
    }
}
