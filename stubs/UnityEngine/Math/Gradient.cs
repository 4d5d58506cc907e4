// Stand-in for the Unity engine: Gradient with colour and alpha keys.
using System;

namespace UnityEngine
{
    public enum GradientMode { Blend = 0, Fixed = 1 }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient
    {
        [SerializeField] GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        [SerializeField] GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        [SerializeField] GradientMode m_Mode;

        public GradientColorKey[] colorKeys { get => (GradientColorKey[])m_ColorKeys.Clone(); set => m_ColorKeys = Sorted(value, k => k.time); }
        public GradientAlphaKey[] alphaKeys { get => (GradientAlphaKey[])m_AlphaKeys.Clone(); set => m_AlphaKeys = Sorted(value, k => k.time); }
        public GradientMode mode { get => m_Mode; set => m_Mode = value; }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        public Color Evaluate(float time)
        {
            Color c = EvalKeys(m_ColorKeys, time, k => k.time, k => k.color, Color.white, Color.LerpUnclamped);
            c.a = EvalKeys(m_AlphaKeys, time, k => k.time, k => k.alpha, 1f, Mathf.LerpUnclamped);
            return c;
        }

        T EvalKeys<K, T>(K[] keys, float time, Func<K, float> timeOf, Func<K, T> valueOf, T none, Func<T, T, float, T> lerp)
        {
            if (keys == null || keys.Length == 0) return none;
            if (time <= timeOf(keys[0])) return valueOf(keys[0]);
            for (int i = 1; i < keys.Length; i++)
            {
                if (time > timeOf(keys[i])) continue;
                if (m_Mode == GradientMode.Fixed) return valueOf(keys[i]);
                float t0 = timeOf(keys[i - 1]), t1 = timeOf(keys[i]);
                float t = t1 > t0 ? (time - t0) / (t1 - t0) : 1f;
                return lerp(valueOf(keys[i - 1]), valueOf(keys[i]), t);
            }
            return valueOf(keys[keys.Length - 1]);
        }

        static K[] Sorted<K>(K[] keys, Func<K, float> timeOf)
        {
            K[] copy = keys == null ? new K[0] : (K[])keys.Clone();
            Array.Sort(copy, (p, q) => timeOf(p).CompareTo(timeOf(q)));
            return copy;
        }
    }
}
