using System;

// One level of a stat upgrade: the unlockable's item ID (e.g. "cook-2") and the stat's value at that level
[Serializable]
public class StatsUpgradeData
{
    public string itemID;
    public float value;
}
