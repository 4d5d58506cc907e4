using System;

// One level of farm land (e.g. "landUnlock-1"): the plot groups it opens
[Serializable]
public class LandUpgradeData
{
    public string itemID;
    public LandGroup[] landGroups = new LandGroup[0];
}
