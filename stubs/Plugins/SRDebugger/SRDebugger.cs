// Stand-in for SRDebugger and SRF (the in-game debug console library): SRServiceManager hands out one instance per
// service interface, made on first request. There is no panel here; the bug report sheet cannot be shown or sent,
// so its callback is told it failed.
using System;
using System.Collections.Generic;
using SRDebugger.Services;

namespace SRDebugger
{
    public delegate void ActionCompleteCallback(bool success, string message);
}

namespace SRDebugger.Services
{
    public interface IConsoleService { }

    public interface IDebugService
    {
        void ShowBugReportSheet(ActionCompleteCallback onComplete = null, bool takeScreenshot = true, string descriptionContent = null);
    }

    internal sealed class ConsoleService : IConsoleService { }

    internal sealed class DebugService : IDebugService
    {
        public void ShowBugReportSheet(ActionCompleteCallback onComplete = null, bool takeScreenshot = true, string descriptionContent = null)
        {
            UnityEngine.Debug.Log("[SRDebugger] bug report sheet requested");
            if (onComplete != null) onComplete(false, "No bug reporter in this build");
        }
    }
}

namespace SRF.Service
{
    public static class SRServiceManager
    {
        private static readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        public static T GetService<T>() where T : class
        {
            object service;
            if (!_services.TryGetValue(typeof(T), out service))
            {
                if (typeof(T) == typeof(IDebugService)) service = new DebugService();
                else if (typeof(T) == typeof(IConsoleService)) service = new ConsoleService();
                if (service != null) _services[typeof(T)] = service;
            }
            return service as T;
        }
    }
}
