/*
 * Contract for objects that receive periodic heartbeat calls, each call passing a TimeSpan
 * difference.
 */
using System;

namespace BestHTTP.Extensions
{
    public interface IHeartbeat
    {
        /// <summary>
        /// Called by HeartbeatManager
        /// </summary>
        void OnHeartbeatUpdate(TimeSpan dif);
    }
}
