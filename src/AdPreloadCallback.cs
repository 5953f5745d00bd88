/*
 * Holder for optional preload callbacks, each given an integer ad id.
 */
using System;

public class AdPreloadCallback
{
    public Action<int> onProloadSuccess;
    public Action<int> onProloadFailed;
    public Action<int> onCPAdLoaded;
    public Action<int> onVideoAdLoaded;
}
