// Stand-in support shared by the plugin stand-ins (no outside library): callbacks run on the main loop, by the
// FrameRunner's hidden object, after a number of frames; callbacks may be posted from other threads.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StandIns
{
    internal static class MainLoop
    {
        private static readonly object _lock = new object();
        private static readonly List<KeyValuePair<int, Action>> _pending = new List<KeyValuePair<int, Action>>();
        private static int _world;

        // A new runner means a new world (the old runner was destroyed with it).
        public static int World
        {
            get { Ensure(); return _world; }
        }

        // Makes sure the runner ticks the callbacks (call on the main thread); callbacks left from an old world are dropped.
        public static void Ensure()
        {
            if (FrameRunner.NewWorld(ref _world)) lock (_lock) _pending.Clear();
            FrameRunner.AddTicker(Tick);
        }

        // Runs action in the Update of the frame after 'frames' more frames (0 = next Update).
        public static void Post(Action action, int frames = 0)
        {
            lock (_lock) _pending.Add(new KeyValuePair<int, Action>(frames, action));
        }

        private static void Tick()
        {
            var due = new List<Action>();
            lock (_lock)
            {
                for (int i = 0; i < _pending.Count; i++)
                {
                    var p = _pending[i];
                    if (p.Key <= 0) { due.Add(p.Value); _pending.RemoveAt(i); i--; }
                    else _pending[i] = new KeyValuePair<int, Action>(p.Key - 1, p.Value);
                }
            }
            foreach (var a in due)
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
