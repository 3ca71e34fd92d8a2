/*
 * Defines the logging switches: which backends receive log output, the format of metrics log
 * items, and when responses are logged.
 */
using System;

using Amazon.Runtime;
using Amazon.Runtime.Internal.Util;
using Amazon.MissingTypes;

namespace Amazon
{
    /// <summary>
    /// Values combine with | and are tested with &amp;; None is zero, so a test against None always
    /// succeeds.
    /// </summary>
    [Flags]
    public enum LoggingOptions
    {
        None = 0,

        /// <summary>
        /// Use Log4Net to do the logging.
        /// </summary>
        Log4Net = 1 << 0,

        /// <summary>
        /// Use System.Diagnostics to do the logging.
        /// </summary>
        SystemDiagnostics = 1 << 1,

        /// <summary>
        /// Use Unity Logger to do the logging.
        /// </summary>
        UnityLogger = 1 << 2
    }

    /// <summary>
    /// Format of the metrics log
    /// </summary>
    public enum LogMetricsFormatOption
    {
        /// <summary>
        /// Use Standard formatting for log items; the output is compatible with log4net's PatternFormatter.
        /// </summary>
        Standard = 0,

        /// <summary>
        /// Use JSON format for log items.
        /// </summary>
        JSON = 1, 
    } 

    /// <summary>
    /// Determines whether the response is logged
    /// </summary>
    public enum ResponseLoggingOption
    {
        /// <summary>
        /// Ordered from least to most logging, with implicit values Never 0, OnError 1 and Always
        /// 2.
        /// </summary>
        Never,
        OnError,
        Always
    }
}
