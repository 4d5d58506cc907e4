/*
 * Tracks pity counters for guaranteed rewards. pityList is ordered by priority, and pityCountList
 * holds one counter per entry, created in Start. GetGuaranteed picks a weighted reward from the
 * first entry whose counter has reached its threshold. GetReward resets or increments the counters
 * after each result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PitySystem : MonoBehaviour
{
    [Header("the top pity is set as higher priority")]
    public List<PityData> pityList;
    [Header("Getting a higher priority also resets a lower priority?")]
    public bool highPriorityResetLower;
    [Header("Runtime Variable")]
    public int[] pityCountList;

    private void Start()
    {
        pityCountList = new int[pityList.Count];
    }

    public bool GetGuaranteed(SlotReward[] rewardList, out SlotReward reward)
    {
        for(int i = 0; i < pityList.Count; i++)
        {
            // Entries are checked in list order, so the first one past its threshold wins.
            if(pityCountList[i] >= pityList[i].pityCount)
            {
                List<SlotReward> listRewardType = new List<SlotReward>();
                foreach(SlotReward slotReward in rewardList)
                {
                    if(slotReward.rewardType == pityList[i].rewardType)
                    {
                        listRewardType.Add(slotReward);
                    }
                }
                reward = new SlotReward();
                // A spawnRate of -1 marks the out value as no reward.
                reward.spawnRate = -1;

                // If no reward has the pity's type, this returns false at once and lower-priority
                // entries are not checked.
                if(listRewardType.Count <= 0) return false;

                float totalRate = 0;
                foreach(SlotReward slotReward in listRewardType)
                {
                    totalRate += slotReward.spawnRate;
                }

                float rand = UnityEngine.Random.Range(0, totalRate);
                // Weighted pick. For example, with rates 2 and 3 the total is 5. A roll of 3.5 is
                // above 2, so 2 is subtracted, leaving 1.5, which is within 3 and picks the second
                // reward.
                for(int j = 0; j < listRewardType.Count; j++)
                {
                    SlotReward slotReward = listRewardType[j];
                    if(rand <= slotReward.spawnRate)
                    {
                        reward = slotReward;
                        break;
                    }
                    else
                    {
                        rand -= slotReward.spawnRate;
                    }
                }
                return true;
            }
        }
        reward = new SlotReward();
        reward.spawnRate = -1;
        return false;
    }

    public void GetReward(RewardType reward)
    {
        bool shouldReset = false;
        for(int i = 0; i < pityList.Count; i++)
        {
            // Entries above the matched one are still incremented. For example, with [Legendary,
            // Epic] and an Epic result, Legendary goes up by one and Epic goes to 0.
            if(pityList[i].rewardType == reward)
            {
                pityCountList[i] = 0;
                shouldReset = highPriorityResetLower;
            }
            else if(shouldReset)
            {
                pityCountList[i] = 0;
            }
            else
            {
                pityCountList[i]++;
            }
        }
    }
}
