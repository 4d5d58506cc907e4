/*
 * Shop item asset that unlocks its item ID as a skill when used.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[CreateAssetMenu(fileName = "Shop Unlock Data 1", menuName = "IxraTro Studio/Shop Unlock Data")]
public class ShopItemUnlockableData : ShopItemBase
{
    [Header("MANDATORY : Item ID")]
    public string itemID;
    
    [Header("Item Name")]
    public string[] itemNames;

    [Header("Item Descriptions")]
    public string[] itemDescriptions;
    
    [Header("Item Icon")]
    public Sprite iconSprite;
    
    [Header("Rarity")]
    public RewardType itemTier;
    
    public override void UseItem()
    {
        base.UseItem();
        // The ID goes into the skills list before SaveSkills so that the saved data includes it.
        // The game manager is then told to unlock it.
        SceneInstance<StatsSceneInstance>.Instance.listSkills.Add(itemID);
        Singleton<OfflineDataManager>.Instance.SaveSkills();
        SceneInstance<GameManager>.Instance.Unlock(itemID);
    }

    public override bool IsEquipped()
    {
        return false;
    }
}
