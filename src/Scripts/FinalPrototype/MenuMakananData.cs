/*
 * Defines an asset for one food menu: its ID, localized names, payment currency and base price,
 * bowl sprite, stock requirements, and whether it can trend. moneyMpy lists the price multipliers
 * that a trending pick chooses from.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Menu Makanan Data", menuName = "Game Data/Menu Data")]
[System.Serializable]
public class MenuMakananData : ScriptableObject
{
    public string menuID;
    [Space]
    public string[] menuName;
    public MoneyType payCustomerMoneyType;
    public int moneyAmount;
    public Sprite mangkokImage;

    [Header("Trending Makanan")]
    public bool canTrending;
    [Space]
    public MenuMakananStock[] menuMakananStock;

    public int GetStockAmount(StockType type)
    {
        // Returns the amount of the first stock entry whose type matches.
        var data = System.Array.Find(menuMakananStock, x => x.stockType == type);
        return data.stockAmount;
    }
    /// <summary>
    /// The trending logic picks one of these at random. For example, a base price of 10000 with 1.5
    /// is charged as 15000 while the menu trends.
    /// </summary>
    public float[] moneyMpy = new float[4] { 1.25f, 1.5f, 1.75f, 2.0f };
}

[System.Serializable]
public class MenuMakananStock
{
    public StockType stockType;
    public int stockAmount;
}
