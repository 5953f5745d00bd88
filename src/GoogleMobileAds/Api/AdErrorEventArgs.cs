namespace GoogleMobileAds.Api
{
    using System;

    /// <summary>
    ///  Provides an error message.
    /// </summary>
    public class AdErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the error message
        /// </summary>
        public string Message { get; set; }
    }
}
