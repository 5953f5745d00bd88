// Stand-in for Loxodon.Framework.Execution (Loxodon Framework): Executors runs coroutines on a hidden runner
// object and runs actions on the main thread (at once when already on it, else in the next frame's Update).
using System;
using System.Collections;
using StandIns;
using UnityEngine;

namespace Loxodon.Framework.Execution
{
    public static class Executors
    {
        private static readonly object _lock = new object();
        private static readonly System.Collections.Generic.List<Action> _queue = new System.Collections.Generic.List<Action>();
        private static int _world;

        public static Coroutine RunOnCoroutine(IEnumerator routine)
        {
            EnsureTicker();
            return FrameRunner.Behaviour.StartCoroutine(routine);
        }

        public static void RunOnMainThread(Action action)
        {
            if (action == null) return;
            if (FrameRunner.OnMainThread)
            {
                EnsureTicker();
                action();
                return;
            }
            lock (_lock) _queue.Add(action);
        }

        private static void EnsureTicker()
        {
            FrameRunner.AddTicker(Tick);
            if (FrameRunner.NewWorld(ref _world)) lock (_lock) _queue.Clear();
        }

        private static void Tick()
        {
            Action[] due;
            lock (_lock) { due = _queue.ToArray(); _queue.Clear(); }
            foreach (var a in due)
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
