/*
 * Asks Steam, on each call, whether this one DLC is installed.
 */
using UnityEngine;

public class SteamDLCItemChecker : MonoBehaviour
{
    public uint dlcAppID;

    public bool isPurchased()
    {
        return Steamworks.SteamApps.BIsDlcInstalled(dlcAppID);
    }
}
