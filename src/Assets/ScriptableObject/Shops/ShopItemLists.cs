/*
 * Groups shop item assets under one shop name and a serialized category.
 */
using UnityEngine;

public class ShopItemLists : MonoBehaviour
{
    public string ShopItemName;
    public ShopItemBase[] ListShopItems;
    [SerializeField] private CategoryShop _categoryShop;
    public CategoryShop CategoryShop => _categoryShop;
}
