using System;

[Serializable]
public class InteractItemReward : SlotReward
{
}
