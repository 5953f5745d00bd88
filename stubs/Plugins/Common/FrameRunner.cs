// Stand-in support shared by the Loxodon, SharpCore, LeanTween and DOTween stand-ins (no outside library): one hidden
// runner object (DontDestroyOnLoad) whose Update calls the registered tickers and which hosts their coroutines.
// Player.Reset destroys it; it is made again on next use, and World then counts up, so the libraries' static state
// (application context, messenger, timers) starts afresh with the new world.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace StandIns
{
    internal static class FrameRunner
    {
        private static Runner s_Runner;
        private static int s_World;
        private static int s_MainThread = -1;
        private static readonly List<Action> s_Tickers = new List<Action>();

        public static MonoBehaviour Behaviour { get { Ensure(); return s_Runner; } }

        public static int World { get { Ensure(); return s_World; } }

        // The thread that made the runner (the one that runs the frames).
        public static bool OnMainThread
        {
            get { return s_MainThread < 0 || s_MainThread == Thread.CurrentThread.ManagedThreadId; }
        }

        public static void Ensure()
        {
            if (s_Runner) return;
            s_World++;
            s_MainThread = Thread.CurrentThread.ManagedThreadId;
            var go = new GameObject("[StandIns.FrameRunner]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            s_Runner = go.AddComponent<Runner>();
        }

        // True (once) when the world changed since 'world' was last seen: the caller then drops its old state.
        public static bool NewWorld(ref int world)
        {
            int w = World;
            if (w == world) return false;
            world = w;
            return true;
        }

        // Adds a per-frame ticker once (tickers are static methods, kept across worlds).
        public static void AddTicker(Action ticker)
        {
            if (!s_Tickers.Contains(ticker)) s_Tickers.Add(ticker);
            Ensure();
        }

        internal class Runner : MonoBehaviour
        {
            void Update()
            {
                for (int i = 0; i < s_Tickers.Count; i++) s_Tickers[i]();
            }
        }
    }
}
