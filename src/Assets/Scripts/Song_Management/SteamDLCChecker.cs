/*
 * Tracks which DLCs count as claimed. LoadClaimedDLC rebuilds claimedDLC from the list saved in
 * OfflineDataManager, plus any listed DLC that Steam reports as installed. SaveClaimedDLC merges
 * claimedDLC back into the saved list without duplicates. Saved IDs are loaded without any check,
 * and saving never removes an ID, so a claim stays after the DLC is uninstalled. Both methods need
 * the OfflineDataManager singleton to exist.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class SteamDLCChecker : SceneInstance<SteamDLCChecker>
{
    [Header("DLC")]
    public List<uint> dlcAppIDs = new List<uint>();

    [Header("Runtime Variable")]
    public List<uint> claimedDLC = new List<uint>();

    public void LoadClaimedDLC()
    {
        claimedDLC.Clear();
        if (Singleton<OfflineDataManager>.Instance.claimedDLCList != null)
        {
            foreach (ObscuredUInt id in Singleton<OfflineDataManager>.Instance.claimedDLCList)
            {
                claimedDLC.Add(id);
            }
        }

        foreach (uint id in dlcAppIDs)
        {
            if (!claimedDLC.Contains(id) && Steamworks.SteamApps.BIsDlcInstalled(id))
            {
                claimedDLC.Add(id);
            }
        }
    }

    public void SaveClaimedDLC()
    {
        if (Singleton<OfflineDataManager>.Instance.claimedDLCList == null)
        {
            Singleton<OfflineDataManager>.Instance.claimedDLCList = new List<ObscuredUInt>();
        }

        List<ObscuredUInt> claimedList = Singleton<OfflineDataManager>.Instance.claimedDLCList;
        foreach (uint id in claimedDLC)
        {
            if (!claimedList.Exists(x => (uint)x == id))
            {
                claimedList.Add(id);
            }
        }
    }
}
