// Stand-in for SharpCore.TimerHeap (SharpCore utility library): millisecond timers, fired by Tick() (the game
// calls it every frame). Time is the engine's unscaled time (UnityEngine.Time), never the wall clock. A timer
// first fires 'start' ms after it is added, then every 'interval' ms while interval > 0. Timers belong to the
// engine's world: a Player.Reset drops them.
using System;
using System.Collections.Generic;
using StandIns;
using UnityEngine;

namespace SharpCore
{
    public static class TimerHeap
    {
        private sealed class Timer
        {
            public uint Id;
            public double Due;
            public int Interval;
            public Action Handler;
        }

        private static readonly List<Timer> _timers = new List<Timer>();
        private static uint _nextId;
        private static int _world;

        private static double Now { get { return Time.unscaledTime * 1000.0; } }

        public static uint AddTimer(uint start, int interval, Action handler)
        {
            CheckWorld();
            var t = new Timer { Id = ++_nextId, Due = Now + start, Interval = interval, Handler = handler };
            _timers.Add(t);
            return t.Id;
        }

        public static void DelTimer(uint timerId)
        {
            _timers.RemoveAll(t => t.Id == timerId);
        }

        public static void Tick()
        {
            CheckWorld();
            double now = Now;
            while (true)
            {
                Timer next = null;
                foreach (var t in _timers)
                    if (t.Due <= now && (next == null || t.Due < next.Due || (t.Due == next.Due && t.Id < next.Id))) next = t;
                if (next == null) return;
                if (next.Interval > 0) next.Due += next.Interval;
                else _timers.Remove(next);
                if (next.Handler != null) next.Handler();
            }
        }

        private static void CheckWorld()
        {
            int world = FrameRunner.World;
            if (world == _world) return;
            _world = world;
            _timers.Clear();
        }
    }
}
