/*
 * Base asset: a RewardType, a reward hook that does nothing by default, and its CasinoType.
 */
using UnityEngine;

public abstract class CasinoItemData : ScriptableObject
{
    public RewardType RewardType;

    public virtual void GetReward()
    {
    }

    public abstract CasinoType GetCasinoType();
}
