// Stand-in for Loxodon.Log (Loxodon Framework logging): named loggers that write to UnityEngine.Debug.
using System;

namespace Loxodon.Log
{
    public interface ILog
    {
        bool IsErrorEnabled { get; }
        void ErrorFormat(string format, params object[] args);
    }

    public static class LogManager
    {
        public static ILog GetLogger(Type type) { return new UnityLog(type.FullName); }

        public static ILog GetLogger(string name) { return new UnityLog(name); }

        private sealed class UnityLog : ILog
        {
            private readonly string _name;
            public UnityLog(string name) { _name = name; }
            /// <summary>
            /// Always true here; Loxodon's loggers derive it from their configured log level.
            /// </summary>
            public bool IsErrorEnabled { get { return true; } }
            public void ErrorFormat(string format, params object[] args)
            {
                UnityEngine.Debug.LogError("[" + _name + "] " + string.Format(format, args));
            }
        }
    }
}
