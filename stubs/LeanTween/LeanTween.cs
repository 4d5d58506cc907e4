// Working replacement for LeanTween: tweens and delayed calls driven by the engine stand-in's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class LeanTween
{
    static readonly List<LTDescr> _tweens = new List<LTDescr>();

    /// <summary>
    /// Tweens advance from Engine.OnUpdate and are dropped on Engine.OnReset without their
    /// callbacks being called; LeanTween instead runs them from a hidden component of its own.
    /// </summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Hook()
    {
        Engine.OnUpdate += Update;
        Engine.OnReset += () => _tweens.Clear();
    }

    // ---- movement, rotation, scale ----
    public static LTDescr move(GameObject gameObject, Vector3 to, float time) =>
        Vector(gameObject, null, to, time, t => t.position, (t, v) => t.position = v);
    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time) =>
        rectTrans == null ? null : Vector(rectTrans.gameObject, rectTrans, to, time, t => rectTrans.anchoredPosition, (t, v) => rectTrans.anchoredPosition = v);
    public static LTDescr moveX(GameObject gameObject, float to, float time) =>
        Float(gameObject, null, to, time, t => t.position.x, (t, v) => t.position = new Vector3(v, t.position.y, t.position.z));
    public static LTDescr moveY(GameObject gameObject, float to, float time) =>
        Float(gameObject, null, to, time, t => t.position.y, (t, v) => t.position = new Vector3(t.position.x, v, t.position.z));
    public static LTDescr moveZ(GameObject gameObject, float to, float time) =>
        Float(gameObject, null, to, time, t => t.position.z, (t, v) => t.position = new Vector3(t.position.x, t.position.y, v));
    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time) =>
        Vector(gameObject, null, to, time, t => t.localPosition, (t, v) => t.localPosition = v);
    public static LTDescr moveLocalX(GameObject gameObject, float to, float time) =>
        Float(gameObject, null, to, time, t => t.localPosition.x, (t, v) => t.localPosition = new Vector3(v, t.localPosition.y, t.localPosition.z));
    public static LTDescr moveLocalY(GameObject gameObject, float to, float time) =>
        Float(gameObject, null, to, time, t => t.localPosition.y, (t, v) => t.localPosition = new Vector3(t.localPosition.x, v, t.localPosition.z));
    public static LTDescr moveLocalZ(GameObject gameObject, float to, float time) =>
        Float(gameObject, null, to, time, t => t.localPosition.z, (t, v) => t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, v));

    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time) =>
        Vector(gameObject, null, to, time, t => t.eulerAngles, (t, v) => t.eulerAngles = v, true);
    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time) =>
        Vector(gameObject, null, to, time, t => t.localEulerAngles, (t, v) => t.localEulerAngles = v, true);
    public static LTDescr rotateX(GameObject gameObject, float to, float time) =>
        Float(gameObject, null, to, time, t => t.eulerAngles.x, (t, v) => t.eulerAngles = new Vector3(v, t.eulerAngles.y, t.eulerAngles.z), true);
    public static LTDescr rotateY(GameObject gameObject, float to, float time) =>
        Float(gameObject, null, to, time, t => t.eulerAngles.y, (t, v) => t.eulerAngles = new Vector3(t.eulerAngles.x, v, t.eulerAngles.z), true);
    public static LTDescr rotateZ(GameObject gameObject, float to, float time) =>
        Float(gameObject, null, to, time, t => t.eulerAngles.z, (t, v) => t.eulerAngles = new Vector3(t.eulerAngles.x, t.eulerAngles.y, v), true);

    public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float add, float time)
    {
        Quaternion start = default;
        return Float(gameObject, null, add, time, t => { start = t.rotation; return 0f; }, (t, v) => t.rotation = Quaternion.AngleAxis(v, axis) * start);
    }

    public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float add, float time)
    {
        Quaternion start = default;
        return Float(gameObject, null, add, time, t => { start = t.localRotation; return 0f; }, (t, v) => t.localRotation = start * Quaternion.AngleAxis(v, axis));
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) =>
        Vector(gameObject, null, to, time, t => t.localScale, (t, v) => t.localScale = v);
    public static LTDescr scaleX(GameObject gameObject, float to, float time) =>
        Float(gameObject, null, to, time, t => t.localScale.x, (t, v) => t.localScale = new Vector3(v, t.localScale.y, t.localScale.z));
    public static LTDescr scaleY(GameObject gameObject, float to, float time) =>
        Float(gameObject, null, to, time, t => t.localScale.y, (t, v) => t.localScale = new Vector3(t.localScale.x, v, t.localScale.z));

    // ---- alpha ----
    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        // Only Image and SpriteRenderer colors on this object change here, and on its children too
        // when recursive; the materials of other renderers keep their alpha, unlike LeanTween. The
        // parts are collected when the tween starts, and the first part's alpha is the start
        // value, or 1 when there are no parts.
        List<Component> parts = null;
        LTDescr d = null;
        d = Float(gameObject, null, to, time,
            t => { parts = AlphaParts(t, d.useRecursion, true); return parts.Count > 0 ? GetAlpha(parts[0]) : 1f; },
            (t, v) => { foreach (var p in parts) SetAlpha(p, v); });
        return d;
    }

    public static LTDescr alpha(RectTransform rectTrans, float to, float time)
    {
        List<Component> parts = null;
        LTDescr d = null;
        d = Float(rectTrans == null ? null : rectTrans.gameObject, rectTrans, to, time,
            t => { parts = AlphaParts(t, d.useRecursion, false); return parts.Count > 0 ? GetAlpha(parts[0]) : 1f; },
            (t, v) => { foreach (var p in parts) SetAlpha(p, v); });
        return d;
    }

    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time) =>
        canvasGroup == null ? null : Float(canvasGroup.gameObject, canvasGroup, to, time, t => canvasGroup.alpha, (t, v) => canvasGroup.alpha = v);

    // ---- value tweens ----
    public static LTDescr value(GameObject gameObject, float from, float to, float time) =>
        Float(gameObject, null, to, time, null, null).setFrom(from);
    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time) =>
        value(gameObject, from, to, time)?.setOnUpdate(callOnUpdate);
    public static LTDescr value(GameObject gameObject, Vector3 from, Vector3 to, float time) =>
        Vector(gameObject, null, to, time, null, null).setFrom(from);
    public static LTDescr value(GameObject gameObject, Action<Vector3> callOnUpdate, Vector3 from, Vector3 to, float time) =>
        value(gameObject, from, to, time)?.setOnUpdate(callOnUpdate);

    public static LTDescr value(GameObject gameObject, Color from, Color to, float time)
    {
        var d = Add(gameObject, null, time);
        if (d != null)
            d.init = () => r => d.onUpdateColor?.Invoke(new Color(from.r + (to.r - from.r) * r, from.g + (to.g - from.g) * r, from.b + (to.b - from.b) * r, from.a + (to.a - from.a) * r));
        return d;
    }

    public static LTDescr value(GameObject gameObject, Action<Color> callOnUpdate, Color from, Color to, float time) =>
        value(gameObject, from, to, time)?.setOnUpdate(callOnUpdate);

    // ---- delayed calls ----
    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        var d = new LTDescr(null, null, delayTime);
        _tweens.Add(d);
        return d.setOnComplete(callback);
    }

    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback) =>
        Add(gameObject, null, delayTime)?.setOnComplete(callback);

    // ---- control ----
    public static void cancel(GameObject gameObject, bool callOnComplete = false)
    {
        Transform trans = gameObject.transform;
        Stop(_tweens.FindAll(d => ReferenceEquals(d.trans, trans)), callOnComplete);
    }

    public static void cancel(int uniqueId, bool callOnComplete = false) =>
        Stop(_tweens.FindAll(d => d.id == uniqueId), callOnComplete);

    public static void cancelAll(bool callComplete = false) => Stop(new List<LTDescr>(_tweens), callComplete);

    public static bool isTweening(GameObject gameObject = null)
    {
        if (gameObject is null) return _tweens.Count > 0;
        Transform trans = gameObject.transform;
        return _tweens.Exists(d => ReferenceEquals(d.trans, trans));
    }

    public static bool isTweening(int uniqueId) => _tweens.Exists(d => d.id == uniqueId);

    // ---- internals ----
    static LTDescr Add(GameObject gameObject, UnityEngine.Object comp, float time)
    {
        if (gameObject == null) return null;
        var d = new LTDescr(gameObject.transform, comp, time);
        _tweens.Add(d);
        return d;
    }

    static LTDescr Float(GameObject gameObject, UnityEngine.Object comp, float to, float time, Func<Transform, float> get, Action<Transform, float> set, bool rotation = false)
    {
        var d = Add(gameObject, comp, time);
        if (d == null) return null;
        d.to = new Vector3(to, 0f, 0f);
        d.init = () =>
        {
            float a = get != null ? get(d.trans) : d.from.x;
            if (d.hasFrom) a = d.from.x;
            float b = rotation ? ClosestRot(a, d.to.x) : d.to.x;
            return r => { float v = a + (b - a) * r; set?.Invoke(d.trans, v); d.onUpdateFloat?.Invoke(v); };
        };
        return d;
    }

    static LTDescr Vector(GameObject gameObject, UnityEngine.Object comp, Vector3 to, float time, Func<Transform, Vector3> get, Action<Transform, Vector3> set, bool rotation = false)
    {
        var d = Add(gameObject, comp, time);
        if (d == null) return null;
        d.to = to;
        d.init = () =>
        {
            Vector3 a = d.hasFrom || get == null ? d.from : get(d.trans);
            Vector3 b = rotation ? new Vector3(ClosestRot(a.x, d.to.x), ClosestRot(a.y, d.to.y), ClosestRot(a.z, d.to.z)) : d.to;
            return r => { Vector3 v = a + (b - a) * r; set?.Invoke(d.trans, v); d.onUpdateVector3?.Invoke(v); };
        };
        return d;
    }

    static float ClosestRot(float from, float to)
    {
        float minusWhole = 0 - (360 - to);
        float plusWhole = 360 + to;
        float toDiffAbs = Math.Abs(to - from);
        float minusDiff = Math.Abs(minusWhole - from);
        float plusDiff = Math.Abs(plusWhole - from);
        if (toDiffAbs < minusDiff && toDiffAbs < plusDiff) return to;
        return minusDiff < plusDiff ? minusWhole : plusWhole;
    }

    static List<Component> AlphaParts(Transform t, bool recursive, bool sprites)
    {
        var list = new List<Component>();
        Image image = t.GetComponent<Image>();
        if (image != null) list.Add(image);
        if (sprites)
        {
            SpriteRenderer sprite = t.GetComponent<SpriteRenderer>();
            if (sprite != null) list.Add(sprite);
        }
        if (recursive)
            for (int i = 0; i < t.childCount; i++) list.AddRange(AlphaParts(t.GetChild(i), true, sprites));
        return list;
    }

    static float GetAlpha(Component c) => c is Image i ? i.color.a : ((SpriteRenderer)c).color.a;

    static void SetAlpha(Component c, float a)
    {
        if (c == null) return;
        if (c is Image i) { Color col = i.color; col.a = a; i.color = col; }
        else if (c is SpriteRenderer s) { Color col = s.color; col.a = a; s.color = col; }
    }

    static void Stop(List<LTDescr> list, bool callOnComplete)
    {
        foreach (var d in list)
        {
            if (d.done) continue;
            d.done = true;
            _tweens.Remove(d);
            if (callOnComplete) d.onComplete?.Invoke();
        }
    }

    /// <summary>
    /// A tween whose step throws is dropped and the exception logged, and the rest still advance
    /// this frame; LeanTween has no such guard.
    /// </summary>
    static void Update()
    {
        foreach (var d in _tweens.ToArray())
        {
            if (d.done) continue;
            try { Advance(d); }
            catch (Exception e)
            {
                d.done = true;
                _tweens.Remove(d);
                Debug.LogException(e);
            }
        }
    }

    static void Advance(LTDescr d)
    {
        if (d.TargetGone) { d.done = true; _tweens.Remove(d); return; }
        float dt = d.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (d.delay > 0f)
        {
            d.delay -= dt;
            if (d.delay > 0f) return;
            dt = -d.delay;
            d.delay = 0f;
        }
        if (!d.started)
        {
            d.started = true;
            d.onStart?.Invoke();
            d.apply = d.init?.Invoke();
        }
        d.passed += dt;
        float ratio = d.time <= 0f ? 1f : Math.Min(1f, d.passed / d.time);
        d.apply?.Invoke(LTEase.Apply(d.ease, d.direction > 0 ? ratio : 1f - ratio));
        if (ratio < 1f || d.done) return;

        if (d.loopType == LeanTweenType.once || d.loopCount == 1)
        {
            d.done = true;
            _tweens.Remove(d);
            d.onComplete?.Invoke();
            if (d.destroyOnComplete && d.trans != null) UnityEngine.Object.Destroy(d.trans.gameObject);
            return;
        }
        if (d.loopCount > 1) d.loopCount--;
        if (d.loopType == LeanTweenType.pingPong) d.direction = -d.direction;
        d.passed = 0f;
    }
}
