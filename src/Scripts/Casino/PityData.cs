using System;

[Serializable]
public class PityData
{
    public int pityCount;
    public RewardType rewardType;
}
