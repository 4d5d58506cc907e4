using System;
using UnityEngine;

[Serializable]
public class CrateReward
{
    public RewardEnum rewardEnum;
    public GameObject objectPrefab;
    public int value;
}
