using System;
using UnityEngine;

[Serializable]
public class SlotReward
{
    public float spawnRate;
    public RewardEnum rewardEnum;
    public RewardType rewardType;
    public GameObject objectPrefab;
    public float currenctValue;
    public Sprite spriteReward;
}
