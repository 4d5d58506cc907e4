/// <summary>
/// Object and Prefab are aliases of Item (0); Lp is 1, Sp 2 and Gold 3.
/// </summary>
public enum RewardEnum
{
    Item = 0,
    Object = Item,
    Prefab = Item,
    Lp,
    Sp,
    Gold
}
