// Working replacement for Anti-Cheat Toolkit: the random per-value keys the obscured types hide their values with.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    internal static class ObscuredKey
    {
        internal static int Next() => Random.Shared.Next(1, int.MaxValue);
    }
}
