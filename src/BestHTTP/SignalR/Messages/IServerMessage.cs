/*
 * Server messages report their MessageTypes kind and fill themselves from decoded data through
 * Parse.
 */
using BestHTTP.Extensions;

using System;

namespace BestHTTP.SignalR.Messages
{
    public interface IServerMessage
    {
        MessageTypes Type { get; }

        /// <summary>
        /// Parse the message from the data.
        /// </summary>
        void Parse(object data);
    }
}
