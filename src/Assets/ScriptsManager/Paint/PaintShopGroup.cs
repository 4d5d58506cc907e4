/*
 * Serializable inspector record grouping paint items with the GameObject that holds their cans and
 * a floor flag.
 */
using UnityEngine;

[System.Serializable]
public class PaintShopGroup
{
    public PaintDataItem[] PaintDataItems;
    public GameObject PaintCanGroup;
    public bool isFloor;
}
