/*
 * Callback signatures for futures: one receives the resulting value, one an Exception, and one the
 * IFuture itself.
 */
using System;

using BestHTTP.Extensions;

namespace BestHTTP.Futures
{
    public delegate void FutureValueCallback<T>(T value);
    public delegate void FutureErrorCallback(Exception error);
    public delegate void FutureCallback<T>(IFuture<T> future);
}
