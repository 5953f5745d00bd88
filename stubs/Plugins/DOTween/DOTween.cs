// Stand-in for DG.Tweening (DOTween): generic tweens (DOTween.To), the Text typewriter shortcut (DOText) and
// pausing or killing by target (DOPause, DOKill). Tweens play at once and advance with the engine's frames
// (Time.deltaTime) on a hidden runner; the default ease is OutQuad, as in DOTween. A tween whose target is destroyed
// is dropped.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using StandIns;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Plugins { }

namespace DG.Tweening.Plugins.Options { }

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float elapsed;
        internal bool playing = true;

        // Sets the value for the eased position 0..1 (OutQuad).
        internal abstract void Apply(float t);
    }

    public class Tweener : Tween
    {
        private readonly Action<float> _apply;

        internal Tweener(Action<float> apply) { _apply = apply; }

        internal override void Apply(float t) { _apply(t); }
    }

    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static int _world;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = 0f;
            bool started = false;
            return Add(null, duration, t =>
            {
                if (!started) { start = getter(); started = true; }
                setter(start + (endValue - start) * t);
            });
        }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            Vector2 start = Vector2.zero;
            bool started = false;
            return Add(null, duration, t =>
            {
                if (!started) { start = getter(); started = true; }
                setter(start + (endValue - start) * t);
            });
        }

        internal static Tweener Add(object target, float duration, Action<float> apply)
        {
            FrameRunner.AddTicker(Tick);
            if (FrameRunner.NewWorld(ref _world)) _tweens.Clear();
            var tween = new Tweener(apply) { target = target, duration = duration };
            _tweens.Add(tween);
            return tween;
        }

        internal static int Pause(object target)
        {
            int n = 0;
            foreach (var t in _tweens)
                if (Equals(t.target, target) && t.playing) { t.playing = false; n++; }
            return n;
        }

        internal static int Kill(object target)
        {
            return _tweens.RemoveAll(t => Equals(t.target, target));
        }

        private static void Tick()
        {
            if (FrameRunner.NewWorld(ref _world)) _tweens.Clear();
            float dt = Time.deltaTime;
            foreach (var t in _tweens.ToArray())
            {
                if (t.target is UnityEngine.Object o && !o) { _tweens.Remove(t); continue; }
                if (!t.playing) continue;
                t.elapsed += dt;
                float r = t.duration <= 0f ? 1f : Mathf.Clamp01(t.elapsed / t.duration);
                // As DOTween's safe mode: a tween whose target went away is killed with a warning.
                try { t.Apply(1f - (1f - r) * (1f - r)); }
                catch (Exception e) { Debug.LogWarning("DOTween: tween killed: " + e.Message); _tweens.Remove(t); continue; }
                if (r >= 1f) _tweens.Remove(t);
            }
        }
    }

    public static class ShortcutExtensions
    {
        // Types endValue over the duration: the first n characters of endValue, then what is left of the old text.
        public static Tweener DOText(this Text target, string endValue, float duration)
        {
            string start = null;
            return DOTween.Add(target, duration, t =>
            {
                if (start == null) start = target.text ?? string.Empty;
                int n = Mathf.RoundToInt(endValue.Length * t);
                target.text = endValue.Substring(0, n) + (start.Length > n ? start.Substring(n) : string.Empty);
            });
        }

        // Pauses the tweens of this target; returns how many were paused.
        public static int DOPause(this Component target)
        {
            return DOTween.Pause(target);
        }

        // Kills the tweens of this target where they stand; returns how many were killed.
        public static int DOKill(this Component target)
        {
            return DOTween.Kill(target);
        }
    }
}
