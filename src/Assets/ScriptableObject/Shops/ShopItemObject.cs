/*
 * Shop item asset backed by a single prefab; using it runs only the base behaviour, and it never
 * reports as equipped.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "Shop Data Object", menuName = "IxraTro Studio/Shop Item Object")]
public class ShopItemObject : ShopItemBase
{
    [Header("Mandatory")]
    public GameObject ItemPrefab;

    public override void UseItem()
    {
        base.UseItem();
        
    }

    public override bool IsEquipped()
    {
        return false;
    }
}
