/*
 * Shop rack for one PaintDataItem: on Start it shows the price on its canvas and tints the
 * displayed can mesh, and InteractPaint runs the purchase. A purchase checks the balance for the
 * item's money type through GameManager, deducts the price, then calls the virtual SuccessBuy and
 * plays the cash sound; otherwise it plays a different sound and queues PaintShopManager's
 * no-money popup. The base SuccessBuy spawns a paint can carrying the item ID, and subclasses
 * override BuyPaint and SuccessBuy to change where the popup and the bought can go.
 */
using UnityEngine;

public class PaintRackScript : MonoBehaviour
{
    public PaintDataItem data;
    [Header("Mesh")]
    [SerializeField]
    public GenericBuyableItemCanvas canvas;
    [SerializeField]
    protected MeshRenderer paintCanMesh;
    [SerializeField]
    public int materialIdxColor;

    /// <summary>
    /// Material slot on paintCanMesh that receives the color or texture for the paint's type;
    /// materialIdxColor is the slot that always gets the color.
    /// </summary>
    public int materialIdxTexture;

    public Color itemNameTextColor = new Color32(148, 255, 134, 200);

    [Header("Interaction Name")]
    public string interactionNameEn;
    public string interactionNameId;

    private void Start()
    {
        if (canvas != null)
        {
            canvas.SetPrice(data.Price, data.MoneyType);
        }

        SetPaintData();
    }


    /// <summary>
    /// Entry point for interaction; it only forwards to the virtual BuyPaint so overrides take
    /// effect.
    /// </summary>
    public void InteractPaint()
    {
        BuyPaint();
    }

    public virtual void BuyPaint()
    {
        if (data.CheckPurchase(out _, SceneInstance<GameManager>.Instance.GetCurrencyBasedOnType(data.MoneyType)))
        {
            SceneInstance<GameManager>.Instance.ReduceCurrencyBasedOnType(data.MoneyType, data.Price);
            // Currency is reduced before SuccessBuy, so the spawn or delivery always follows a
            // completed payment.
            SuccessBuy();
            Singleton<AudioManager>.Instance.PlaySFX("cash");
        }
        else
        {
            Singleton<AudioManager>.Instance.PlaySFX("duck");
            SceneInstance<PaintShopManager>.Instance.PopUpNoMoney();
        }
    }

    protected virtual void SuccessBuy()
    {
        // The spawn point is picked at random from PaintShopManager's list each purchase, so
        // several bought cans can land on the same point.
        Transform spawnPoint = SceneInstance<PaintShopManager>.Instance.GetRandomSpawnPoint();
        GameObject toSpawn = Instantiate(SceneInstance<PaintShopManager>.Instance.paintCanPrefab, spawnPoint.position, spawnPoint.rotation);
        // The spawned can only learns which paint it is through PaintID; DataManager later
        // resolves that ID to a color or texture.
        toSpawn.GetComponent<PaintCanScript>().PaintID = data.ItemID;
        // Parenting under pickableItemsParent groups the new can with the scene's other pickable
        // items.
        toSpawn.transform.parent = SceneInstance<GameManager>.Instance.pickableItemsParent;
    }

    private void SetPaintData()
    {
        MaterialPropertyBlock props = new MaterialPropertyBlock();
        paintCanMesh.GetPropertyBlock(props, materialIdxColor);
        props.SetColor("_BaseColor", data.color);
        paintCanMesh.SetPropertyBlock(props, materialIdxColor);

        // Color paint tints both slots with data.color; Texture paint puts data.tex as _BaseMap on
        // the texture slot; other types only tint the color slot.
        if (data.type == PaintType.Color)
        {
            paintCanMesh.GetPropertyBlock(props, materialIdxTexture);
            props.SetColor("_BaseColor", data.color);
            paintCanMesh.SetPropertyBlock(props, materialIdxTexture);
        }
        else if (data.type == PaintType.Texture)
        {
            paintCanMesh.GetPropertyBlock(props, materialIdxTexture);
            props.SetTexture("_BaseMap", data.tex);
            paintCanMesh.SetPropertyBlock(props, materialIdxTexture);
        }
    }
}
