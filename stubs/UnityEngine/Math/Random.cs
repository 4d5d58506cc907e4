// Stand-in for the Unity engine: Random, backed by one seedable System.Random.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();
        static readonly object gate = new object();

        /// <summary>
        /// A given seed yields a different sequence than in Unity, whose generator is not
        /// System.Random.
        /// </summary>
        public static void InitState(int seed) { lock (gate) rng = new System.Random(seed); }

        static double Next() { lock (gate) return rng.NextDouble(); }

        public static float value => (float)Next();

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (maxExclusive > minInclusive) return minInclusive + (int)Math.Min((long)(Next() * ((long)maxExclusive - minInclusive)), (long)maxExclusive - minInclusive - 1);
            return maxExclusive + 1 + (int)Math.Min((long)(Next() * ((long)minInclusive - maxExclusive)), (long)minInclusive - maxExclusive - 1);
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f), angle = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(1f - z * z);
                return new Vector3(r * Mathf.Cos(angle), r * Mathf.Sin(angle), z);
            }
        }
        public static Vector3 insideUnitSphere => onUnitSphere * Mathf.Pow(value, 1f / 3f);
        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(value);
                return new Vector2(r * Mathf.Cos(angle), r * Mathf.Sin(angle));
            }
        }
        public static Quaternion rotation => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));
    }
}
