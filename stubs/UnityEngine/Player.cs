// The player loop driver of the engine stand-in (not a Unity API): settings, frames, input and the error log.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Player
    {
        public static string DataPath { get; set; } = "Assets";
        public static string PersistentDataPath { get; set; } = "PersistentData";
        public static bool IsDebugBuild { get; set; } = true;
        public static float DefaultDelta = 1f / 30f;
        public static readonly Dictionary<string, Action<Scene>> SceneSetup = new Dictionary<string, Action<Scene>>();
        public static readonly List<string> BuildScenes = new List<string>();   // scene names by build index
        public static readonly List<string> Errors = new List<string>();
        public static readonly List<string> OpenedUrls = new List<string>();   // Application.OpenURL
        public static System.IO.TextWriter LogWriter;
        public static bool QuitRequested { get; set; }                          // Application.Quit was called
        public static bool Paused { get; private set; }
        public static NetworkReachability Reachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        // New world: every object goes without messages; scenes (a first, empty active scene), time, input,
        // the PlayerPrefs cache, timers, logs and loaded assets are cleared.
        public static void Reset()
        {
            Engine.Clear();
            AssetFiles.ClearCache();
            SceneManager.Reset(BuildScenes.Count > 0 ? BuildScenes[0] : "");
            Time.Reset(); Input.Reset(); PlayerPrefs.Reset(); Random.Reset();
            Application.ResetCallbacks();
            Debug.unityLogger.logEnabled = true;
            Errors.Clear(); OpenedUrls.Clear();
            QuitRequested = false; Paused = false;
        }

        public static void Step() => Step(DefaultDelta);
        public static void Step(float dt)
        {
            if (QuitRequested) return;   // the player has quit: no more frames
            Time.Advance(dt);
            Input.BeginFrame();
            Engine.Frame();
        }
        public static void Run(int frames) { for (int i = 0; i < frames; i++) Step(); }

        public static void PressKey(KeyCode k) => Input.s_Pressed.Add(k);
        public static void SetPointer(Vector2 screenPos, bool down) => Input.s_Pointer.Enqueue((screenPos, down));
        public static void SetAxis(string name, float value) => Input.s_Axes[name] = value;

        // OnApplicationPause(paused) and OnApplicationFocus(!paused) to every live MonoBehaviour
        public static void Pause(bool paused)
        {
            Paused = paused;
            Engine.Broadcast("OnApplicationPause", paused);
            Engine.Broadcast("OnApplicationFocus", !paused);
        }
        // OnApplicationQuit to every live MonoBehaviour
        public static void Quit()
        {
            Engine.Broadcast("OnApplicationQuit", null);
            QuitRequested = true;
        }
    }
}
