/*
 * Defines a paint shop item asset that holds a paint type with a color or a texture, and it never
 * reports itself as equipped.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PaintDataItem", menuName = "Paint/PaintDataItem", order = 1)]
public class PaintDataItem : ShopItemBase
{
    [Header("Paint")]
    public PaintType type;
    public Color color;
    public Texture tex;

    public override bool IsEquipped()
    {
        return false;
    }
}
