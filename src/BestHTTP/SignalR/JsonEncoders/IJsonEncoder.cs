/*
 * JSON codec contract: Encode turns any object into a string, and DecodeMessage turns a JSON
 * string into a string-keyed dictionary.
 */
using BestHTTP.Extensions;

using System.Collections.Concurrent;
using System.Collections.Generic;

namespace BestHTTP.SignalR.JsonEncoders
{
    public interface IJsonEncoder
    {
        string Encode(object obj);
        System.Collections.Generic.IDictionary<string, object> DecodeMessage(string json);
    }
}
