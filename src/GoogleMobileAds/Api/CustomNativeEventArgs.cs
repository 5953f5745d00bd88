namespace GoogleMobileAds.Api
{
    using System;

    /// <summary>
    ///  Defines an event args container for custom native ad events.
    /// </summary>
    public class CustomNativeEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the custom native ad
        /// </summary>
        public CustomNativeTemplateAd nativeAd { get; set; }
    }
}
