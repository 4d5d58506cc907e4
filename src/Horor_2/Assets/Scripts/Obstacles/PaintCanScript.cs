/*
 * Tints a paint can mesh to match a paint entry looked up by ID from DataManager. Setting PaintID
 * reapplies the look. SetPaintData writes per-renderer MaterialPropertyBlock overrides rather than
 * editing the materials. One material slot always gets the paint color; the other gets the same
 * color for color paints, or the paint texture with a white tint for texture paints.
 */
using UnityEngine;

public class PaintCanScript : MonoBehaviour
{
    [SerializeField]
    private string _paintID;

    /// <summary>
    /// Only assignment through this property refreshes the visuals; a value set directly on the
    /// serialized field does not call SetPaintData.
    /// </summary>
    public string PaintID
    {
        get { return _paintID; }
        set 
        { 
            _paintID = value;

            //Makes sure to change the paint color once the ID is changed
            SetPaintData();
        }
    }

    public MeshRenderer paintCanMesh;
    public int materialIdxColor;
    public int materialIdxTexture;

    private bool isUsed;

    #region Functions

    public void SetPaintData()
    {
        PaintDataItem paintData = SceneInstance<DataManager>.Instance.GetPaintData(PaintID);

        MaterialPropertyBlock propertyBlock = new MaterialPropertyBlock();
        // Reading the existing block for this material index first keeps any other overrides
        // already on that slot.
        paintCanMesh.GetPropertyBlock(propertyBlock, materialIdxColor);
        propertyBlock.SetColor("_BaseColor", paintData.color);
        paintCanMesh.SetPropertyBlock(propertyBlock, materialIdxColor);

        if(paintData.type == PaintType.Color)
        {
            // The same block object is refilled from the texture slot, replacing what was read
            // from the color slot.
            paintCanMesh.GetPropertyBlock(propertyBlock, materialIdxTexture);
            propertyBlock.SetColor("_BaseColor", paintData.color);
            paintCanMesh.SetPropertyBlock(propertyBlock, materialIdxTexture);
        }
        else if(paintData.type == PaintType.Texture)
        {
            paintCanMesh.GetPropertyBlock(propertyBlock, materialIdxTexture);
            propertyBlock.SetTexture("_BaseMap", paintData.tex);
            // The white tint leaves the texture's own colors unchanged.
            propertyBlock.SetColor("_BaseColor", Color.white);
            paintCanMesh.SetPropertyBlock(propertyBlock, materialIdxTexture);
        }
    }

    #endregion

    #region Collider Functions

    private void OnCollisionEnter(Collision collision)
    {
    }


    #endregion
}
