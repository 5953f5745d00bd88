// Stand-in for LeanTween (tweening library): LeanTween's static API, LTDescr, LTBezierPath, LTSpline and
// LeanTweenType as the game calls them. Tweens advance with the engine's frames (Time.deltaTime) on a hidden
// runner: after the delay the start value is read, the value is set every frame along the ease (linear unless set),
// and at the end the final value is set and the complete callback runs. A tween whose GameObject is destroyed is
// dropped without callbacks.
using System;
using System.Collections.Generic;
using StandIns;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType
{
    notUsed, linear, easeOutQuad, easeInQuad, easeInOutQuad, easeInSine, easeOutSine, easeInOutSine, easeOutQuint
}

public class LTDescr
{
    public float delay;
    public float time;
    public float passed;

    internal GameObject target;
    internal bool hasTarget;
    internal bool started;
    internal bool done;
    internal LeanTweenType tweenType = LeanTweenType.linear;
    internal Action init;
    internal Func<float, float> apply;   // eased ratio -> value given to onUpdate
    internal Action onComplete;
    internal Action<object> onCompleteObject;
    internal object onCompleteParam;
    internal Action<float> onUpdateFloat;

    public LTDescr setEase(LeanTweenType easeType) { tweenType = easeType; return this; }
    public LTDescr setEaseInSine() { return setEase(LeanTweenType.easeInSine); }
    public LTDescr setEaseInOutSine() { return setEase(LeanTweenType.easeInOutSine); }
    public LTDescr setEaseOutQuint() { return setEase(LeanTweenType.easeOutQuint); }
    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setOnCompleteParam(object onCompleteParam) { this.onCompleteParam = onCompleteParam; return this; }
    public LTDescr setOnUpdate(Action<float> onUpdate) { onUpdateFloat = onUpdate; return this; }

    internal void Complete()
    {
        if (onComplete != null) onComplete();
        if (onCompleteObject != null) onCompleteObject(onCompleteParam);
    }

    internal static float Ease(LeanTweenType type, float t)
    {
        switch (type)
        {
            case LeanTweenType.easeOutQuad: return 1f - (1f - t) * (1f - t);
            case LeanTweenType.easeInQuad: return t * t;
            case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            case LeanTweenType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case LeanTweenType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
            case LeanTweenType.easeInOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
            case LeanTweenType.easeOutQuint: return 1f - Mathf.Pow(1f - t, 5f);
            default: return t;
        }
    }
}

// setOnComplete taking the complete parameter is an extension, so that a parameterless anonymous method
// ("delegate { ... }") passed to setOnComplete picks the Action form instead of being ambiguous.
public static class LTDescrCompleteParam
{
    public static LTDescr setOnComplete(this LTDescr descr, Action<object> onComplete)
    {
        descr.onCompleteObject = onComplete;
        return descr;
    }
}

// Bezier curves given in fours: start point, end control, start control, end point (LeanTween's order).
public class LTBezierPath
{
    public Vector3[] pts;

    public LTBezierPath(Vector3[] pts) { this.pts = pts; }

    // Each curve takes an equal share of the ratio.
    public Vector3 point(float ratio)
    {
        // Each curve gets an equal share of the ratio here, unlike LeanTween, whose LTBezierPath
        // shares the ratio out by each curve's length. So with 8 points a ratio of 0.6 gives f =
        // 1.2, curve k = 1 and t = 0.2, however long either curve is.
        int curves = pts.Length / 4;
        if (curves == 0) return pts.Length > 0 ? pts[0] : Vector3.zero;
        float f = Mathf.Clamp01(ratio) * curves;
        int k = Mathf.Min((int)f, curves - 1);
        float t = f - k, u = 1f - t;
        Vector3 p0 = pts[4 * k], c1 = pts[4 * k + 2], c2 = pts[4 * k + 1], p1 = pts[4 * k + 3];
        return p0 * (u * u * u) + c1 * (3f * u * u * t) + c2 * (3f * u * t * t) + p1 * (t * t * t);
    }
}

// Catmull-Rom spline through pts[1]..pts[n-2]; the first and last points only shape the ends.
public class LTSpline
{
    public Vector3[] pts;

    public LTSpline(params Vector3[] pts) { this.pts = pts; }

    public Vector3 point(float ratio)
    {
        // The ratio is split evenly over the sections and runs through each one at its own curve
        // parameter. LeanTween's LTSpline moves at constant speed by default, so a point here can
        // lie elsewhere on the path than LeanTween would put it for the same ratio.
        int sections = pts.Length - 3;
        if (sections < 1) return pts[pts.Length - 1];
        float f = Mathf.Clamp01(ratio) * sections;
        int k = Mathf.Min((int)f, sections - 1);
        float t = f - k;
        Vector3 a = pts[k], b = pts[k + 1], c = pts[k + 2], d = pts[k + 3];
        return 0.5f * ((-a + 3f * b - 3f * c + d) * (t * t * t) + (2f * a - 5f * b + 4f * c - d) * (t * t) + (-a + c) * t + 2f * b);
    }
}

public class LeanTween
{
    private static readonly List<LTDescr> _tweens = new List<LTDescr>();
    private static int _world;

    /// <summary>
    /// LeanTween sizes a fixed pool of tweens here and logs an error when more run at once. This
    /// stub only raises the list's capacity, so the list grows without a limit.
    /// </summary>
    public static void init(int maxSimultaneousTweens)
    {
        if (_tweens.Capacity < maxSimultaneousTweens) _tweens.Capacity = maxSimultaneousTweens;
    }

    // ---- moves ----
    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Vec(gameObject, time, () => t.position, to, v => t.position = v);
    }

    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time)
    {
        return Vec(rectTrans.gameObject, time, () => rectTrans.anchoredPosition3D, to, v => rectTrans.anchoredPosition3D = v);
    }

    public static LTDescr move(GameObject gameObject, Vector3[] to, float time) { return move(gameObject, new LTBezierPath(to), time); }

    public static LTDescr move(GameObject gameObject, LTBezierPath to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, null, r => { t.position = to.point(r); return r; });
    }

    public static LTDescr move(GameObject gameObject, LTSpline to, float time) { return moveSpline(gameObject, to, time); }

    public static LTDescr moveSpline(GameObject gameObject, LTSpline to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, null, r => { t.position = to.point(r); return r; });
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Vec(gameObject, time, () => t.localPosition, to, v => t.localPosition = v);
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Num(gameObject, time, () => t.localPosition.y, to, f => { var p = t.localPosition; p.y = f; t.localPosition = p; });
    }

    public static LTDescr moveZ(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Num(gameObject, time, () => t.position.z, to, f => { var p = t.position; p.z = f; t.position = p; });
    }

    // ---- rotations (Euler angles, from the current ones to the given ones) ----
    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Vec(gameObject, time, () => t.eulerAngles, to, v => t.eulerAngles = v);
    }

    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Vec(gameObject, time, () => t.localEulerAngles, to, v => t.localEulerAngles = v);
    }

    public static LTDescr rotateZ(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Num(gameObject, time, () => t.localEulerAngles.z, to, f => { var e = t.localEulerAngles; e.z = f; t.localEulerAngles = e; });
    }

    // ---- scales ----
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Vec(gameObject, time, () => t.localScale, to, v => t.localScale = v);
    }

    public static LTDescr scaleZ(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Num(gameObject, time, () => t.localScale.z, to, f => { var s = t.localScale; s.z = f; t.localScale = s; });
    }

    // ---- colours and alpha ----
    // The sprite renderers of the object and its children (each from its own colour); with none, the materials of
    // its other renderers.
    public static LTDescr color(GameObject gameObject, Color to, float time)
    {
        return Colors(gameObject, time, c => to);
    }

    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        return Colors(gameObject, time, c => new Color(c.r, c.g, c.b, to));
    }

    // The UI graphics of the object and its children.
    public static LTDescr alpha(RectTransform rectTrans, float to, float time)
    {
        Graphic[] graphics = null;
        Color[] from = null;
        return Add(rectTrans.gameObject, time, () =>
        {
            graphics = rectTrans.GetComponentsInChildren<Graphic>();
            from = Array.ConvertAll(graphics, g => g.color);
        }, r =>
        {
            for (int i = 0; i < graphics.Length; i++)
                if (graphics[i]) { var c = from[i]; c.a = Lerp(c.a, to, r); graphics[i].color = c; }
            return r;
        });
    }

    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
    {
        return Num(canvasGroup.gameObject, time, () => canvasGroup.alpha, to, f => canvasGroup.alpha = f);
    }

    // ---- values and calls ----
    public static LTDescr value(float from, float to, float time) { return Value(null, from, to, time); }

    public static LTDescr value(GameObject gameObject, float from, float to, float time) { return Value(gameObject, from, to, time); }

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return Add(null, delayTime, null, r => r).setOnComplete(callback);
    }

    public static LTDescr delayedCall(float delayTime, Action<object> callback)
    {
        return Add(null, delayTime, null, r => r).setOnComplete(callback);
    }

    // ---- control ----
    public static bool isTweening(GameObject gameObject)
    {
        foreach (var d in _tweens)
            if (!d.done && d.hasTarget && d.target == gameObject) return true;
        return false;
    }

    public static void cancel(GameObject gameObject) { cancel(gameObject, false); }

    public static void cancel(GameObject gameObject, bool callOnComplete)
    {
        foreach (var d in _tweens.ToArray())
            if (!d.done && d.hasTarget && d.target == gameObject) Stop(d, callOnComplete);
    }

    public static void cancelAll(bool callComplete)
    {
        foreach (var d in _tweens.ToArray())
            if (!d.done) Stop(d, callComplete);
    }

    // ---- engine ----
    private static void Stop(LTDescr d, bool callComplete)
    {
        d.done = true;
        _tweens.Remove(d);
        if (callComplete) Call(d.Complete);
    }

    private static LTDescr Value(GameObject gameObject, float from, float to, float time)
    {
        return Add(gameObject, time, null, r => Lerp(from, to, r));
    }

    private static LTDescr Num(GameObject gameObject, float time, Func<float> get, float to, Action<float> set)
    {
        float from = 0f;
        return Add(gameObject, time, () => from = get(), r => { float f = Lerp(from, to, r); set(f); return f; });
    }

    private static LTDescr Vec(GameObject gameObject, float time, Func<Vector3> get, Vector3 to, Action<Vector3> set)
    {
        Vector3 from = Vector3.zero;
        return Add(gameObject, time, () => from = get(), r => { set(from + (to - from) * r); return r; });
    }

    private static LTDescr Colors(GameObject gameObject, float time, Func<Color, Color> target)
    {
        SpriteRenderer[] sprites = null;
        Renderer[] others = null;
        Color[] from = null;
        return Add(gameObject, time, () =>
        {
            sprites = gameObject.GetComponentsInChildren<SpriteRenderer>();
            others = sprites.Length > 0 ? new Renderer[0]
                : Array.FindAll(gameObject.GetComponentsInChildren<Renderer>(), x => x.sharedMaterial != null);
            from = sprites.Length > 0 ? Array.ConvertAll(sprites, s => s.color) : Array.ConvertAll(others, o => o.sharedMaterial.color);
        }, r =>
        {
            for (int i = 0; i < sprites.Length; i++)
                if (sprites[i]) sprites[i].color = LerpColor(from[i], target(from[i]), r);
            for (int i = 0; i < others.Length; i++)
                if (others[i]) others[i].sharedMaterial.color = LerpColor(from[i], target(from[i]), r);
            return r;
        });
    }

    private static float Lerp(float a, float b, float t) { return a + (b - a) * t; }

    private static Color LerpColor(Color a, Color b, float t)
    {
        return new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t));
    }

    private static LTDescr Add(GameObject gameObject, float time, Action init, Func<float, float> apply)
    {
        FrameRunner.AddTicker(Tick);
        if (FrameRunner.NewWorld(ref _world)) _tweens.Clear();
        var d = new LTDescr { target = gameObject, hasTarget = gameObject != null, time = time, init = init, apply = apply };
        _tweens.Add(d);
        return d;
    }

    private static void Tick()
    {
        if (FrameRunner.NewWorld(ref _world)) _tweens.Clear();
        float dt = Time.deltaTime;
        foreach (var d in _tweens.ToArray())
        {
            if (d.done) continue;
            if (d.hasTarget && !d.target) { d.done = true; _tweens.Remove(d); continue; }
            if (d.delay > 0f)
            {
                d.delay -= dt;
                if (d.delay > 0f) continue;
            }
            if (!d.started)
            {
                d.started = true;
                if (d.init != null && !Call(d.init)) { d.done = true; _tweens.Remove(d); continue; }
            }
            d.passed += dt;
            float r = d.time <= 0f ? 1f : Mathf.Clamp01(d.passed / d.time);
            Call(() =>
            {
                float v = d.apply(r >= 1f ? 1f : LTDescr.Ease(d.tweenType, r));
                if (d.onUpdateFloat != null) d.onUpdateFloat(v);
            });
            if (r >= 1f && !d.done)
            {
                d.done = true;
                _tweens.Remove(d);
                Call(d.Complete);
            }
        }
    }

    /// <summary>
    /// LeanTween does not catch exceptions thrown by tween callbacks. Here each init, update and
    /// complete call is caught and logged, so the other tweens still advance that frame. A throwing
    /// init drops its tween, and a throwing update still lets the tween reach its end and complete.
    /// </summary>
    private static bool Call(Action a)
    {
        try { a(); return true; }
        catch (Exception e) { Debug.LogException(e); return false; }
    }
}
