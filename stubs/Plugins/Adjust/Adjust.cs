// Stand-in for the Adjust SDK (com.adjust.sdk): start keeps the config; trackEvent records each event
// (token, revenue, transaction) in the public static list Tracked; nothing is sent anywhere.
using System;
using System.Collections.Generic;

namespace com.adjust.sdk
{
    public enum AdjustEnvironment
    {
        Sandbox,
        Production
    }

    public enum AdjustLogLevel
    {
        Verbose = 1,
        Debug,
        Info,
        Warn,
        Error,
        Assert,
        Suppress
    }

    public class AdjustConfig
    {
        public string appToken { get; private set; }
        public AdjustEnvironment environment { get; private set; }
        public bool allowSuppressLogLevel { get; private set; }
        public AdjustLogLevel logLevel { get; private set; }
        internal Action<string> logDelegate;
        internal long[] appSecret;

        public AdjustConfig(string appToken, AdjustEnvironment environment, bool allowSuppressLogLevel)
        {
            this.appToken = appToken;
            this.environment = environment;
            this.allowSuppressLogLevel = allowSuppressLogLevel;
            logLevel = AdjustLogLevel.Info;
        }

        /// <summary>
        /// The secret is only stored here, while the Adjust SDK uses the app secret to sign its
        /// requests.
        /// </summary>
        public void setAppSecret(long secretId, long info1, long info2, long info3, long info4)
        {
            appSecret = new[] { secretId, info1, info2, info3, info4 };
        }

        public void setLogLevel(AdjustLogLevel logLevel)
        {
            this.logLevel = logLevel;
        }

        public void setLogDelegate(Action<string> logDelegate)
        {
            this.logDelegate = logDelegate;
        }
    }

    public class AdjustEvent
    {
        public string eventToken { get; private set; }
        public double? revenue { get; private set; }
        public string currency { get; private set; }
        public string transactionId { get; private set; }

        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }

        public void setRevenue(double amount, string currency)
        {
            revenue = amount;
            this.currency = currency;
        }

        public void setTransactionId(string transactionId)
        {
            this.transactionId = transactionId;
        }
    }

    public static class Adjust
    {
        public static readonly List<AdjustEvent> Tracked = new List<AdjustEvent>();

        private static AdjustConfig config;

        public static void start(AdjustConfig adjustConfig)
        {
            config = adjustConfig;
            Log("started, environment " + adjustConfig.environment);
        }

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            if (config == null)
            {
                return;
            }
            Tracked.Add(adjustEvent);
            Log("event tracked: " + adjustEvent.eventToken);
        }

        private static void Log(string msg)
        {
            if (config != null && config.logDelegate != null && config.logLevel <= AdjustLogLevel.Info)
            {
                config.logDelegate(msg);
            }
        }
    }
}
