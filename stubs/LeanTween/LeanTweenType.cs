// Working replacement for LeanTween: the ease/loop types and their easing functions.
using System;

public enum LeanTweenType
{
    notUsed, linear, easeOutQuad, easeInQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart, easeInOutQuart,
    easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc,
    easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic, easeSpring, easeShake, punch, once, clamp, pingPong, animationCurve
}

internal static class LTEase
{
    public static float Apply(LeanTweenType type, float t)
    {
        switch (type)
        {
            case LeanTweenType.easeInQuad: return Quad(t);
            case LeanTweenType.easeOutQuad: return Out(Quad, t);
            case LeanTweenType.easeInOutQuad: return InOut(Quad, t);
            case LeanTweenType.easeInCubic: return Cubic(t);
            case LeanTweenType.easeOutCubic: return Out(Cubic, t);
            case LeanTweenType.easeInOutCubic: return InOut(Cubic, t);
            case LeanTweenType.easeInQuart: return Quart(t);
            case LeanTweenType.easeOutQuart: return Out(Quart, t);
            case LeanTweenType.easeInOutQuart: return InOut(Quart, t);
            case LeanTweenType.easeInQuint: return Quint(t);
            case LeanTweenType.easeOutQuint: return Out(Quint, t);
            case LeanTweenType.easeInOutQuint: return InOut(Quint, t);
            case LeanTweenType.easeInSine: return Sine(t);
            case LeanTweenType.easeOutSine: return Out(Sine, t);
            case LeanTweenType.easeInOutSine: return InOut(Sine, t);
            case LeanTweenType.easeInExpo: return Expo(t);
            case LeanTweenType.easeOutExpo: return Out(Expo, t);
            case LeanTweenType.easeInOutExpo: return InOut(Expo, t);
            case LeanTweenType.easeInCirc: return Circ(t);
            case LeanTweenType.easeOutCirc: return Out(Circ, t);
            case LeanTweenType.easeInOutCirc: return InOut(Circ, t);
            case LeanTweenType.easeInBounce: return Bounce(t);
            case LeanTweenType.easeOutBounce: return Out(Bounce, t);
            case LeanTweenType.easeInOutBounce: return InOut(Bounce, t);
            case LeanTweenType.easeInBack: return Back(t);
            case LeanTweenType.easeOutBack: return Out(Back, t);
            case LeanTweenType.easeInOutBack: return InOut(x => Back(x, 1.70158f * 1.525f), t);
            case LeanTweenType.easeInElastic: return Elastic(t);
            case LeanTweenType.easeOutElastic: return Out(Elastic, t);
            case LeanTweenType.easeInOutElastic: return InOut(Elastic, t);
            // Linear, easeSpring, easeShake, punch and all the loop types fall through to t
            // unchanged here, while LeanTween gives spring, shake and punch curves of their own.
            default: return t;
        }
    }

    static float Out(Func<float, float> ease, float t) => 1f - ease(1f - t);
    static float InOut(Func<float, float> ease, float t) => t < 0.5f ? ease(2f * t) / 2f : 1f - ease(2f - 2f * t) / 2f;

    static float Quad(float t) => t * t;
    static float Cubic(float t) => t * t * t;
    static float Quart(float t) => t * t * t * t;
    static float Quint(float t) => t * t * t * t * t;
    static float Sine(float t) => 1f - MathF.Cos(t * MathF.PI / 2f);
    static float Expo(float t) => t <= 0f ? 0f : MathF.Pow(2f, 10f * t - 10f);
    static float Circ(float t) => 1f - MathF.Sqrt(MathF.Max(0f, 1f - t * t));
    static float Back(float t) => Back(t, 1.70158f);
    static float Back(float t, float s) => t * t * ((s + 1f) * t - s);
    static float Elastic(float t) => t <= 0f || t >= 1f ? t : -MathF.Pow(2f, 10f * t - 10f) * MathF.Sin((t * 10f - 10.75f) * (2f * MathF.PI / 3f));

    static float Bounce(float t)
    {
        float x = 1f - t;
        const float n = 7.5625f, d = 2.75f;
        float o;
        if (x < 1f / d) o = n * x * x;
        else if (x < 2f / d) { x -= 1.5f / d; o = n * x * x + 0.75f; }
        else if (x < 2.5f / d) { x -= 2.25f / d; o = n * x * x + 0.9375f; }
        else { x -= 2.625f / d; o = n * x * x + 0.984375f; }
        return 1f - o;
    }
}
