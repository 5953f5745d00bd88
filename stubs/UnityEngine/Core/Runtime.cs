// Stand-in for Unity's runtime services: yield instructions, Coroutine, AsyncOperation, Time, Debug/ILogger,
// Application, Screen, Input (fed by Player), SystemInfo.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_Method;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal bool m_Done, m_EndOfFrame;
        internal float m_Until;
        internal int m_Frame;
        internal Coroutine() { }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_P; public WaitUntil(Func<bool> predicate) { m_P = predicate; }
        public override bool keepWaiting => !m_P();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_P; public WaitWhile(Func<bool> predicate) { m_P = predicate; }
        public override bool keepWaiting => m_P();
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        float m_Until = -1;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_Until < 0) m_Until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < m_Until) return true;
                m_Until = -1; return false;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        internal float m_Progress;
        Action<AsyncOperation> m_Completed;
        public bool isDone => m_IsDone;
        public float progress => m_Progress;
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed
        {
            add { if (m_IsDone) value?.Invoke(this); else m_Completed += value; }
            remove { m_Completed -= value; }
        }
        // Marks the operation done (progress 1) and fires completed.
        internal void Complete()
        {
            if (m_IsDone) return;
            m_IsDone = true; m_Progress = 1f;
            var c = m_Completed; m_Completed = null;
            try { c?.Invoke(this); } catch (Exception e) { Debug.LogException(e); }
        }
    }
    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset => m_Asset;
    }

    public static class Time
    {
        internal static float s_Time, s_Unscaled, s_Delta, s_UnscaledDelta, s_Real;
        internal static int s_Frame;
        public static float time => s_Time;
        public static float timeSinceLevelLoad => s_Time - SceneManagement.SceneManager.s_LoadTime;
        public static float unscaledTime => s_Unscaled;
        public static float deltaTime => s_Delta;
        public static float unscaledDeltaTime => s_UnscaledDelta;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount => s_Frame;
        /// <summary>
        /// This advances only by the dt passed to Time.Advance, unlike Unity, where it follows the
        /// wall clock.
        /// </summary>
        public static float realtimeSinceStartup => s_Real;
        internal static void Reset() { s_Time = s_Unscaled = s_Delta = s_UnscaledDelta = s_Real = 0; s_Frame = 0; timeScale = 1f; }
        internal static void Advance(float dt)
        {
            s_Frame++;
            s_UnscaledDelta = dt; s_Delta = dt * timeScale;
            s_Time += s_Delta; s_Unscaled += dt; s_Real += dt;
        }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);
        void LogException(Exception exception, Object context);
    }
    public interface ILogger : ILogHandler
    {
        ILogHandler logHandler { get; set; }
        bool logEnabled { get; set; }
        LogType filterLogType { get; set; }
        bool IsLogTypeAllowed(LogType logType);
        void Log(LogType logType, object message);
        void Log(object message);
        void Log(string tag, object message);
        void LogWarning(string tag, object message);
        void LogError(string tag, object message);
        void LogException(Exception exception);
        void LogFormat(LogType logType, string format, params object[] args);
    }
    public class Logger : ILogger
    {
        public Logger(ILogHandler logHandler) { this.logHandler = logHandler; }
        public ILogHandler logHandler { get; set; }
        public bool logEnabled { get; set; } = true;
        public LogType filterLogType { get; set; } = LogType.Log;
        public bool IsLogTypeAllowed(LogType t) => logEnabled && (t == LogType.Exception || t <= filterLogType);
        public void Log(LogType t, object message) { if (IsLogTypeAllowed(t)) logHandler.LogFormat(t, null, "{0}", Debug.Str(message)); }
        public void Log(object message) => Log(LogType.Log, message);
        public void Log(string tag, object message) => Log(LogType.Log, tag + ": " + Debug.Str(message));
        public void LogWarning(string tag, object message) => Log(LogType.Warning, tag + ": " + Debug.Str(message));
        public void LogError(string tag, object message) => Log(LogType.Error, tag + ": " + Debug.Str(message));
        public void LogException(Exception e) => LogException(e, null);
        public void LogException(Exception e, Object context) { if (logEnabled) logHandler.LogException(e, context); }
        public void LogFormat(LogType t, string format, params object[] args) { if (IsLogTypeAllowed(t)) logHandler.LogFormat(t, null, format, args); }
        public void LogFormat(LogType t, Object context, string format, params object[] args) { if (IsLogTypeAllowed(t)) logHandler.LogFormat(t, context, format, args); }
    }

    public static class Debug
    {
        sealed class Handler : ILogHandler
        {
            public void LogFormat(LogType t, Object context, string format, params object[] args)
            {
                string msg;
                try { msg = args == null || args.Length == 0 ? format : string.Format(format, args); } catch (FormatException) { msg = format; }
                Write(t, msg, "");
            }
            public void LogException(Exception e, Object context) => Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace ?? "");
        }
        static readonly Logger s_Logger = new Logger(new Handler());
        public static ILogger unityLogger => s_Logger;
        [Obsolete] public static ILogger logger => s_Logger;
        public static bool isDebugBuild => Player.IsDebugBuild;

        internal static string Str(object o) => o == null ? "Null" : o.ToString();
        internal static void Write(LogType t, string msg, string stack)
        {
            if (t == LogType.Error || t == LogType.Exception || t == LogType.Assert) Player.Errors.Add(msg);
            Player.LogWriter?.WriteLine((t == LogType.Log ? "" : "[" + t + "] ") + msg + (stack.Length > 0 ? "\n" + stack : ""));
            Application.Raise(msg, stack, t);
        }
        // errors are always recorded for Player.Errors; the logger decides what is written
        static void Out(LogType t, Object ctx, string format, object[] args)
        {
            if (s_Logger.IsLogTypeAllowed(t)) s_Logger.logHandler.LogFormat(t, ctx, format, args);
            else if (t == LogType.Error || t == LogType.Assert)
                Player.Errors.Add(args == null || args.Length == 0 ? format : string.Format(format, args));
        }
        public static void Log(object message) => Out(LogType.Log, null, Str(message), null);
        public static void Log(object message, Object context) => Out(LogType.Log, context, Str(message), null);
        public static void LogFormat(string format, params object[] args) => Out(LogType.Log, null, format, args);
        public static void LogFormat(Object context, string format, params object[] args) => Out(LogType.Log, context, format, args);
        public static void LogWarning(object message) => Out(LogType.Warning, null, Str(message), null);
        public static void LogWarning(object message, Object context) => Out(LogType.Warning, context, Str(message), null);
        public static void LogWarningFormat(string format, params object[] args) => Out(LogType.Warning, null, format, args);
        public static void LogWarningFormat(Object context, string format, params object[] args) => Out(LogType.Warning, context, format, args);
        public static void LogError(object message) => Out(LogType.Error, null, Str(message), null);
        public static void LogError(object message, Object context) => Out(LogType.Error, context, Str(message), null);
        public static void LogErrorFormat(string format, params object[] args) => Out(LogType.Error, null, format, args);
        public static void LogErrorFormat(Object context, string format, params object[] args) => Out(LogType.Error, context, format, args);
        public static void LogException(Exception exception) => LogException(exception, null);
        public static void LogException(Exception exception, Object context)
        {
            if (s_Logger.logEnabled) s_Logger.logHandler.LogException(exception, context);
            else Player.Errors.Add(exception.GetType().Name + ": " + exception.Message);
        }
        public static void Assert(bool condition) { if (!condition) Out(LogType.Assert, null, "Assertion failed", null); }
        public static void Assert(bool condition, object message) { if (!condition) Out(LogType.Assert, null, Str(message), null); }
        public static void Assert(bool condition, string message) { if (!condition) Out(LogType.Assert, null, message, null); }
        public static void Assert(bool condition, object message, Object context) { if (!condition) Out(LogType.Assert, context, Str(message), null); }
        /// <summary>
        /// Draws nothing in this stub; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        static LogCallback s_Legacy, s_LegacyThreaded;
        [Obsolete] public static void RegisterLogCallback(LogCallback handler) { s_Legacy = handler; }
        [Obsolete] public static void RegisterLogCallbackThreaded(LogCallback handler) { s_LegacyThreaded = handler; }
        [ThreadStatic] static bool s_InCallback;
        internal static void Raise(string msg, string stack, LogType t)
        {
            if (s_InCallback) return;
            s_InCallback = true;
            try { s_Legacy?.Invoke(msg, stack, t); s_LegacyThreaded?.Invoke(msg, stack, t); logMessageReceived?.Invoke(msg, stack, t); logMessageReceivedThreaded?.Invoke(msg, stack, t); }
            catch (Exception e) { Player.Errors.Add("log callback: " + e.Message); }
            finally { s_InCallback = false; }
        }
        internal static void ResetCallbacks() { s_Legacy = s_LegacyThreaded = null; logMessageReceived = null; logMessageReceivedThreaded = null; }

        public static string dataPath => Player.DataPath;
        public static string persistentDataPath => Player.PersistentDataPath;
        public static string streamingAssetsPath => Player.DataPath + "/StreamingAssets";
        public static string temporaryCachePath => Player.PersistentDataPath + "/Cache";
        /// <summary>
        /// Returns a fixed value whatever the host is, unlike Unity, which reports the real
        /// platform.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isFocused => !Player.Paused;
        public static string version => "1.0";
        public static string identifier => "com.Company.ProductName";
        /// <summary>
        /// Only stores the value here and does not throttle frames, unlike Unity.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
        public static NetworkReachability internetReachability => Player.Reachability;
        public static void Quit() { if (!Player.QuitRequested) Player.Quit(); }   // OnApplicationQuit to the live scripts; the player stops
        /// <summary>
        /// The URL is only recorded in Player.OpenedUrls, while Unity opens it in the system's
        /// browser or handler.
        /// </summary>
        public static void OpenURL(string url) { Player.OpenedUrls.Add(url); }
        [Obsolete] public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
        [Obsolete] public static void LoadLevel(int index) => SceneManagement.SceneManager.LoadScene(index);
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        /// <summary>
        /// These start at a fixed portrait size and change only through SetResolution, unlike
        /// Unity, which reports the real window size.
        /// </summary>
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        /// <summary>
        /// Always the full screen here, while Unity returns a smaller area on devices with cutouts.
        /// </summary>
        public static Rect safeArea => new Rect(0, 0, width, height);
        /// <summary>
        /// Size changes at once and the fullscreen argument is ignored, whereas Unity applies the
        /// change at the end of the frame and sets the fullscreen mode.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public float pressure { get; set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>(), s_Held = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_Pressed = new HashSet<KeyCode>();     // queued by Player.PressKey
        internal static readonly Queue<(Vector2 pos, bool down)> s_Pointer = new Queue<(Vector2, bool)>();
        internal static Vector2 s_Pos, s_LastPos;
        internal static bool s_MouseHeld, s_MouseDown, s_MouseUp;
        internal static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        internal static void Reset()
        {
            s_Down.Clear(); s_Held.Clear(); s_Up.Clear(); s_Pressed.Clear(); s_Pointer.Clear(); s_Axes.Clear();
            s_Pos = s_LastPos = Vector2.zero; s_MouseHeld = s_MouseDown = s_MouseUp = false;
        }
        // start of a frame: pressed keys go down (and are held this frame), last frame's held keys come up
        internal static void BeginFrame()
        {
            s_Up.Clear(); s_Up.UnionWith(s_Held); s_Held.Clear(); s_Down.Clear();
            s_Down.UnionWith(s_Pressed); s_Held.UnionWith(s_Pressed); s_Up.ExceptWith(s_Held); s_Pressed.Clear();
            s_LastPos = s_Pos; s_MouseDown = s_MouseUp = false;
            if (s_Pointer.Count > 0)
            {
                var (pos, down) = s_Pointer.Dequeue();
                s_Pos = pos;
                s_MouseDown = down && !s_MouseHeld; s_MouseUp = !down && s_MouseHeld; s_MouseHeld = down;
            }
        }

        public static bool GetKey(KeyCode key) => key == KeyCode.Mouse0 ? s_MouseHeld : s_Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => key == KeyCode.Mouse0 ? s_MouseDown : s_Down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => key == KeyCode.Mouse0 ? s_MouseUp : s_Up.Contains(key);
        /// <summary>
        /// Only button 0 is tracked, so the right and middle buttons always read false, unlike
        /// Unity.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && s_MouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_MouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_MouseUp;
        /// <summary>
        /// An axis name that has no value gives 0 in this stub, unlike Unity, which throws an
        /// ArgumentException for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string name) => s_Axes.TryGetValue(name, out var v) ? v : 0f;
        public static Vector3 mousePosition => new Vector3(s_Pos.x, s_Pos.y, 0);
        public static bool touchSupported => false;    // the host is a desktop player: a mouse (pointer) and its wheel (axis "Mouse ScrollWheel")
        public static bool multiTouchEnabled { get; set; } = true;
        /// <summary>
        /// Counts the held or just-released mouse as one touch, unlike Unity on desktop, where the
        /// mouse yields no touches.
        /// </summary>
        public static int touchCount => s_MouseHeld || s_MouseUp ? 1 : 0;
        public static Touch GetTouch(int index)
        {
            if (index != 0 || touchCount == 0) throw new ArgumentException("Index out of bounds.");
            var d = s_Pos - s_LastPos;
            var ph = s_MouseDown ? TouchPhase.Began : s_MouseUp ? TouchPhase.Ended : d.sqrMagnitude > 0 ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch { fingerId = 0, position = s_Pos, deltaPosition = d, deltaTime = Time.deltaTime, tapCount = 1, phase = ph, pressure = 1 };
        }
        public static Touch[] touches => touchCount == 0 ? new Touch[0] : new[] { GetTouch(0) };
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Fixed text here, while Unity reports the device's real model.
        /// </summary>
        public static string deviceModel => "Stand-in";
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static int processorCount => Environment.ProcessorCount;
    }

    public static class GUIUtility
    {
        /// <summary>
        /// Holds the text in memory only, while Unity reads and writes the system clipboard.
        /// </summary>
        public static string systemCopyBuffer { get; set; } = "";
    }
    // the clipboard part of Unity's TextEditor: Copy puts the selected text (all of it after SelectAll/OnFocus) on GUIUtility.systemCopyBuffer
    public class TextEditor
    {
        public string text = "";
        bool m_All;
        public void OnFocus() { m_All = true; }
        public void SelectAll() { m_All = true; }
        public void Copy() { if (m_All) GUIUtility.systemCopyBuffer = text; }
        /// <summary>
        /// Replaces the whole text, while Unity inserts at the cursor, replacing any selection.
        /// </summary>
        public void Paste() { text = GUIUtility.systemCopyBuffer; }
    }
}
