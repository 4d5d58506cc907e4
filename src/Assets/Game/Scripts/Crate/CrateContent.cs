/*
 * Holds a crate's spawn rate and its reward array, which starts empty rather than null.
 */
using System;

[Serializable]
public class CrateContent
{
    public int spawnRate;
    public CrateReward[] rewardList = new CrateReward[0];
}
