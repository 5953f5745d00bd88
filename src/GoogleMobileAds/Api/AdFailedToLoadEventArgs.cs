namespace GoogleMobileAds.Api
{
    using System;

    /// <summary>
    ///  Defines an event args container for failed to load events.
    /// </summary>
    public class AdFailedToLoadEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the error message
        /// </summary>
        public string Message { get; set; }
    }
}
