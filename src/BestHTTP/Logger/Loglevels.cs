using System;

namespace BestHTTP.Logger
{
    /// <summary>
    /// Available log level for the plugin.
    /// </summary>
    public enum Loglevels : byte
    {
        /// <summary>
        /// Every logging feature enabled.
        /// </summary>
        All = 0,

        /// <summary>
        /// Only informational, warning, error, and exception logging enabled.
        /// </summary>
        Information = 1,

        /// <summary>
        /// Only warning, error, and exceptions will be logged.
        /// </summary>
        Warning = 2,

        /// <summary>
        /// Only error and exceptions will be logged.
        /// </summary>
        Error = 3,

        /// <summary>
        /// Only exceptions are logged.
        /// </summary>
        Exception = 4,

        /// <summary>
        /// No logging enabled.
        /// </summary>
        None = 5
    }
}
