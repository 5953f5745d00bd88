// Stand-in for swx.util.LoggerHelper (the swx logging helper): writes an info line to UnityEngine.Debug.
namespace swx.util
{
    public static class LoggerHelper
    {
        // withStack: also log the calling stack.
        public static void Info(string message, bool withStack)
        {
            UnityEngine.Debug.Log(withStack ? message + "\n" + System.Environment.StackTrace : message);
        }
    }
}
