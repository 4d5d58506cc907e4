/*
 * Shop item asset that spawns one or more prefabs. Its names and icon come from the single
 * prefab's PickablesScript, or for bundles from inspector fields and an icon prefab.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[CreateAssetMenu(fileName = "Shop Data Object UI", menuName = "IxraTro Studio/Shop Item Object UI")]
public class ShopItemObjectUIData : ShopItemBase
{
    [Header("Mandatory")] 
    public GameObject[] ItemPrefab = new GameObject[0];
    
    [Header("Descriptions")]
    public string[] ItemDescriptions = new string[2];

    [Header("Fill if array is more than 1")]
    public string[] itemNames= new string[2];

    /// <summary>
    /// A bundle (more than one prefab) returns the itemNames field. A single prefab yields its
    /// itemNameEn and itemNameId pair, so at least one prefab must be assigned.
    /// </summary>
    public string[] ItemNames
    {
        get
        {
            if (ItemPrefab.Length > 1)
            {
                return itemNames;
            }
            else
            {
                PickablesScript pickablesScript = ItemPrefab[0].GetComponent<PickablesScript>();
    
                return new[] { pickablesScript.itemToPlace.itemNameEn, pickablesScript.itemToPlace.itemNameId };
            }
        }
    }

    [Header("Rarity")] public RewardType itemTier;
    public GameObject iconPrefab;
    /// <summary>
    /// A bundle has no single sprite and returns null; ShopUIScript shows iconPrefab for it
    /// instead.
    /// </summary>
    public Sprite Icon
    {
        get
        {
            if (ItemPrefab.Length > 1)
            {
                return null;
            }
            else
            {
                PickablesScript pickablesScript = ItemPrefab[0].GetComponent<PickablesScript>();
                return pickablesScript.itemToPlace.UiPicture;
            }
        }
    }

    public override void UseItem()
    {
        base.UseItem();
        
    }

    public override bool IsEquipped()
    {
        return false;
    }
}
