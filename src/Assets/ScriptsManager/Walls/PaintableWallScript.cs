/*
 * Wall that can be painted with a color or a texture on one material slot of its renderer,
 * recording the applied paint IDs so they can be saved and restored. Awake resolves the renderer
 * and, if a GenericGiveItemScript is present, routes each given object to GivePaintCan. That
 * method looks up the can's paint type in DataManager, applies the matching color or texture, and
 * makes the player release the held object. Color and texture IDs are kept separately, so a wall
 * holds one of each at once.
 */
using UnityEngine;

//QUICK DOCUMENTATION:
//girik aja wallnya kalo mesh renderer wall ada di GameObject yang sama dengan wall script ini
//kalo mesh renderer wall ada di child dari GameObject yang sama dengan wall script ini,
//isi di inspector dan biarin girik wallMesh nya
public class PaintableWallScript : MonoBehaviour
{
    [SerializeField]
    private string wallID;
    public string appliedColorPaintID;
    public string appliedTexPaintID;

    [Header("Kosongin aja kalo mau ambil mesh dari diri sendiri")]
    public MeshRenderer wallMesh;
    public int materialIdx;

    /// <summary>
    /// Matches saved wall data to this wall; WallManager looks walls up by this value.
    /// </summary>
    public string WallID { get => wallID; set => wallID = value; }

	private void Awake()
	{
        if (wallMesh == null)
            wallMesh = GetComponent<MeshRenderer>();

        GenericGiveItemScript giveItemScript = GetComponent<GenericGiveItemScript>();
        if (giveItemScript != null)
        {
            // Every given object is passed on; GivePaintCan ignores any that carry no
            // PaintCanScript.
            giveItemScript.WhenGiveItem.AddListener(obj => GivePaintCan(obj));
        }
    }

	public void ApplyPaint(Color paintColor, string paintID)
    {
        var mesh = wallMesh;
        {
            MaterialPropertyBlock props = new MaterialPropertyBlock();
            // Reading the current block first keeps an earlier texture when only the color
            // changes.
            mesh.GetPropertyBlock(props, materialIdx);
            props.SetColor("_BaseColor", paintColor);
            mesh.SetPropertyBlock(props, materialIdx);
        }
        appliedColorPaintID = paintID;
    }

    public void ApplyPaint(Texture tex, string paintID)
	{
        var mesh = wallMesh;
        {
            MaterialPropertyBlock props = new MaterialPropertyBlock();
            mesh.GetPropertyBlock(props, materialIdx);

            // A null texture leaves the current _BaseMap as it was, yet paintID is still recorded
            // as the applied texture ID.
            if (tex != null)
            {
                props.SetTexture("_BaseMap", tex);
            }

            mesh.SetPropertyBlock(props, materialIdx);
        }
        appliedTexPaintID = paintID;
    }

    /// <summary>
    /// Packs wallID with both applied IDs; WallManager gathers these when saving.
    /// </summary>
    public OfflineDataManager.Wall_Paint_Data GetSavedWallPaintData()
    {
        return new OfflineDataManager.Wall_Paint_Data(wallID, appliedColorPaintID, appliedTexPaintID);
    }


    public void GivePaintCan(GameObject obj)
    {
        var paintCan = obj.GetComponent<PaintCanScript>();

        if (paintCan)
        {
            PaintDataItem paintData = SceneInstance<DataManager>.Instance.GetPaintData(paintCan.PaintID);
            // Paint types other than Texture and Color change nothing, and the player keeps
            // holding the can.
            if (paintData.type == PaintType.Texture)
            {
                ApplyPaint(SceneInstance<DataManager>.Instance.GetPaintTexture(paintCan.PaintID), paintCan.PaintID);
                SceneInstance<GameManager>.Instance?.playerScript.ReleaseHeldObj("splat");
            }
            else if (paintData.type == PaintType.Color)
            {
                ApplyPaint(SceneInstance<DataManager>.Instance.GetPaintColor(paintCan.PaintID), paintCan.PaintID);
                SceneInstance<GameManager>.Instance?.playerScript.ReleaseHeldObj("splat");
            }
        }
    }
}
