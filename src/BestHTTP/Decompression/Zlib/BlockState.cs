/*
 * Declares the zlib flush, strategy, block-progress, deflate-flavor and stream-flavor enums.
 * FlushType, BlockState and DeflateFlavor are numbered implicitly from 0, and CompressionStrategy
 * is explicit from 0 to 2.
 */
namespace BestHTTP.Decompression.Zlib
{
    /// <summary>
    /// Describes how OutputBuffer should be flushed.
    /// </summary>
    public enum FlushType
    {
        None,
        Partial, 
        Sync, 
        Full, 
        Finish,
    }

    public enum CompressionStrategy
    {
        Default = 0,
        Filtered = 1,
        HuffmanOnly = 2,
    }

    internal enum BlockState
    {
        NeedMore = 0,   // block not completed, need more input or more output
        BlockDone,     // block flush performed
        FinishStarted, // finish started, need only more output at next deflate
        FinishDone,    // finish done, accept no more input or output
    }

    internal enum DeflateFlavor
    {
        Store,
        Fast,
        Slow
    }

    /// <summary>
    /// The explicit int values 1950 to 1952 mean that a field left at its default 0 matches none of
    /// the named flavors.
    /// </summary>
    internal enum ZlibStreamFlavor : int { ZLIB = 1950, DEFLATE = 1951, GZIP = 1952 }

}
