// Stand-in for Steamworks.NET: DLC ownership answers "not owned" unless a test set it; cleared on Engine.Reset.
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public static class SteamApps
    {
        private static readonly HashSet<uint> Owned = new HashSet<uint>();

        static SteamApps()
        {
            Engine.OnReset += () =>
            {
                lock (Owned) Owned.Clear();
            };
        }

        public static bool BIsDlcInstalled(uint appId)
        {
            lock (Owned) return Owned.Contains(appId);
        }

        /// <summary>
        /// Steamworks.NET has no such method; tests set ownership here.
        /// </summary>
        public static void SetDlcInstalled(uint appId, bool owned)
        {
            lock (Owned)
            {
                if (owned) Owned.Add(appId); else Owned.Remove(appId);
            }
        }
    }
}
