using System;
using System.Collections.Generic;

[Serializable]
public class ShootingGameReward
{
    public int minScore;
    public int maxScore;
    public List<SlotReward> rewards = new List<SlotReward>();
}
