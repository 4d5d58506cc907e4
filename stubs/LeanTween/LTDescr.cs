// Working replacement for LeanTween: one tween and the settings the scripts chain on it.
using System;
using UnityEngine;

public class LTDescr
{
    static int _lastId;

    internal Transform trans;                 // null for LeanTween.delayedCall(float, Action)
    internal UnityEngine.Object comp;         // the tweened component when it is not the transform
    internal float time, delay, passed;
    internal bool started, done, ignoreTimeScale, destroyOnComplete, hasFrom, useRecursion = true;
    internal int direction = 1, loopCount;
    internal LeanTweenType ease = LeanTweenType.linear, loopType = LeanTweenType.once;
    internal Vector3 from, to;
    internal Func<Action<float>> init;        // runs when the tween starts (after its delay); gives what applies an eased ratio
    internal Action<float> apply;
    internal Action onComplete, onStart;
    internal Action<float> onUpdateFloat;
    internal Action<Vector3> onUpdateVector3;
    internal Action<Color> onUpdateColor;

    internal LTDescr(Transform target, UnityEngine.Object component, float duration)
    {
        trans = target;
        comp = component;
        time = duration;
        id = ++_lastId;
    }

    /// <summary>
    /// Here uniqueId is the same number as id, taken from a count that all tweens share and that
    /// only grows; LeanTween packs a slot index and a reuse counter into uniqueId.
    /// </summary>
    public int id { get; }
    public int uniqueId => id;

    internal bool TargetGone => (trans is not null && trans == null) || (comp is not null && comp == null);

    public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
    public LTDescr setEaseInOutSine() => setEase(LeanTweenType.easeInOutSine);
    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setIgnoreTimeScale(bool useUnScaledTime) { ignoreTimeScale = useUnScaledTime; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setOnStart(Action onStart) { this.onStart = onStart; return this; }
    public LTDescr setOnUpdate(Action<float> onUpdate) { onUpdateFloat = onUpdate; return this; }
    public LTDescr setOnUpdate(Action<Vector3> onUpdate) { onUpdateVector3 = onUpdate; return this; }
    public LTDescr setOnUpdate(Action<Color> onUpdate) { onUpdateColor = onUpdate; return this; }
    public LTDescr setFrom(float from) => setFrom(new Vector3(from, 0f, 0f));
    public LTDescr setFrom(Vector3 from) { this.from = from; hasFrom = true; return this; }
    public LTDescr setDestroyOnComplete(bool doesDestroy) { destroyOnComplete = doesDestroy; return this; }
    public LTDescr setRecursive(bool useRecursion) { this.useRecursion = useRecursion; return this; }

    public LTDescr setLoopClamp() { loopType = LeanTweenType.clamp; if (loopCount == 0) loopCount = -1; return this; }
    public LTDescr setLoopClamp(int loops) { loopType = LeanTweenType.clamp; loopCount = loops; return this; }
    public LTDescr setLoopPingPong() { loopType = LeanTweenType.pingPong; if (loopCount == 0) loopCount = -1; return this; }
    public LTDescr setLoopPingPong(int loops) { loopType = LeanTweenType.pingPong; loopCount = loops == -1 ? -1 : loops * 2; return this; }
    public LTDescr setLoopCount(int loopCount) { this.loopCount = loopCount; if (loopType == LeanTweenType.once && loopCount != 1) loopType = LeanTweenType.clamp; return this; }
    public LTDescr setRepeat(int repeat) => setLoopCount(repeat);
}
