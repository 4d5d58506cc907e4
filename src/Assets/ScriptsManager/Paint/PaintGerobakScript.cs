/*
 * Gerobak variant of the paint rack: it shows the price, tints the displayed can the same way as
 * the base rack, and buys through GameManager currency. A failed purchase pops up
 * PaintGerobakManager's no-money text, and a successful one hands the paint ID to
 * PaintGerobakManager instead of spawning a can at a shop spawn point.
 */
using UnityEngine;

public class PaintGerobakScript : PaintRackScript
{
    private void Start()
    {
        if (canvas != null)
        {
            canvas.SetPrice(data.Price, data.MoneyType);
        }

        SetPaintData();
    }

    public override void BuyPaint()
    {
        // The balance passed in is the one for the item's own money type; the out value is
        // discarded, and only the returned bool decides the branch.
        if (data.CheckPurchase(out _, SceneInstance<GameManager>.Instance.GetCurrencyBasedOnType(data.MoneyType)))
        {
            SceneInstance<GameManager>.Instance.ReduceCurrencyBasedOnType(data.MoneyType, data.Price);
            SuccessBuy();
            Singleton<AudioManager>.Instance.PlaySFX("cash");
        }
        else
        {
            Singleton<AudioManager>.Instance.PlaySFX("duck");
            SceneInstance<PaintGerobakManager>.Instance.PopUpNoMoney();
        }
    }

    protected override void SuccessBuy()
    {
        // The null-conditional skips delivery silently when no PaintGerobakManager instance is
        // present.
        SceneInstance<PaintGerobakManager>.Instance?.GivePaintCan(data.ItemID, true);
    }

    private void SetPaintData()
    {
        // One property block is reused for both slots; each GetPropertyBlock refills it from that
        // slot first, so values from the color slot are not written onto the texture slot.
        MaterialPropertyBlock props = new MaterialPropertyBlock();
        paintCanMesh.GetPropertyBlock(props, materialIdxColor);
        props.SetColor("_BaseColor", data.color);
        paintCanMesh.SetPropertyBlock(props, materialIdxColor);

        // Color paint tints both slots with data.color; Texture paint sets data.tex as _BaseMap on
        // the texture slot; any other type changes only the color slot.
        if(data.type == PaintType.Color)
        {
            paintCanMesh.GetPropertyBlock(props, materialIdxTexture);
            props.SetColor("_BaseColor", data.color);
            paintCanMesh.SetPropertyBlock(props, materialIdxTexture);
        }
        else if(data.type == PaintType.Texture)
        {
            paintCanMesh.GetPropertyBlock(props, materialIdxTexture);
            props.SetTexture("_BaseMap", data.tex);
            paintCanMesh.SetPropertyBlock(props, materialIdxTexture);
        }
    }
}
