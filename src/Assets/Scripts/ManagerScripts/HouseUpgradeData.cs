using System;
using UnityEngine;

// One level of the house (e.g. "rumahUnlock-2"): what appears and what goes away
[Serializable]
public class HouseUpgradeData
{
    public string itemID;
    public GameObject[] objectsToActivate = new GameObject[0];
    public GameObject[] objectsToDeactivate = new GameObject[0];
}
