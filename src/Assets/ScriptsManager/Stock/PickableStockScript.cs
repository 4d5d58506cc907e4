/*
 * Marks a pickable object as stock of a type and amount, with English and Indonesian restock
 * names.
 */
using UnityEngine;

public class PickableStockScript : MonoBehaviour
{
    public StockType type;
    public float amount;

    public string restockStockNameEn;
    public string restockStockNameId;
}
