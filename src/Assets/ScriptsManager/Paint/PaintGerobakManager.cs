/*
 * Manages the cart's paint. GivePaintCan looks up a paint ID, updates the rack objects, tints or
 * retextures every cart mesh, and records the ID in gerobakPaintID. LoadGerobakPaint replays the
 * saved ID without a teleport, and SaveGerobakPaintData writes the current ID back to
 * OfflineDataManager. When a teleport is requested, the player is frozen, faded and moved to
 * teleportPosition.
 */
using System.Collections.Generic;
using UnityEngine;

public class PaintGerobakManager : SceneInstance<PaintGerobakManager>
{
    [SerializeField]
    private string gerobakPaintID;

    [Header("Paint Can Gerobak List")]
    public PaintGerobakScript[] paintGerobakScripts;

    [Header("Teleport Position")]
    public Transform teleportPosition;

    public float fadeToBlackDur = 0.5f;
    public LeanTweenType fadeToBlackEasing = LeanTweenType.linear;
    public float fadeInDur = 1f;
    public LeanTweenType fadeInEasing = LeanTweenType.easeInCubic;

    [Header("Audio/Visual")]
    public string audioIDToPlay;

    public MeshRenderer[] gerobakMeshes;
    public int materialIdx;

    [Header("Pop Up")]
    public string[] TEXT_NO_MONEY = new string[] { "CLERK:\"OOPS, YOUR MONEY ISN'T ENOUGH\"", "PEGAWAI:\"ADUH, DUITMU KURANG CUKUP\"" };
    public NPCIconData iconData;

    public string GerobakPaintID { get => gerobakPaintID; set => gerobakPaintID = value; }

    public void ApplyPaint(Color paintColor, string paintID)
    {
        foreach (var mesh in gerobakMeshes)
        {
            // GetPropertyBlock fills the fresh block with the renderer's existing overrides at
            // materialIdx, so only _BaseColor changes and the other overrides are kept.
            MaterialPropertyBlock props = new MaterialPropertyBlock();
            mesh.GetPropertyBlock(props, materialIdx);
            props.SetColor("_BaseColor", paintColor);
            mesh.SetPropertyBlock(props, materialIdx);
        }
        gerobakPaintID = paintID;
    }

    public void ApplyPaint(Texture tex, string paintID)
    {
        foreach (var mesh in gerobakMeshes)
        {
            MaterialPropertyBlock props = new MaterialPropertyBlock();
            mesh.GetPropertyBlock(props, materialIdx);

            // A null texture leaves the current base map unchanged, yet the ID is still recorded.
            if (tex != null)
            {
                props.SetTexture("_BaseMap", tex);
            }

            mesh.SetPropertyBlock(props, materialIdx);
        }
        gerobakPaintID = paintID;
    }

    public void LoadGerobakPaint()
    {
        string paintID = Singleton<OfflineDataManager>.Instance.gerobakPaintData.gerobakPaintID;
        GivePaintCan(paintID, false);
    }

    public void SetGerobakPantCan(string paintID)
    {
        // The first pass resets every rack to tag PaintRack on layer 6. The second pass clears the
        // tag and sets layer 0 on only the first rack whose ItemID matches, so at most one rack
        // differs from the rest.
        foreach (var paintScript in paintGerobakScripts)
        {
            paintScript.gameObject.tag = "PaintRack";
            paintScript.gameObject.layer = 6;
        }

        foreach (var paintScript in paintGerobakScripts)
        {
            if(paintScript.data.ItemID == paintID)
            {
                paintScript.gameObject.tag = "Untagged";
                paintScript.gameObject.layer = 0;
                break;
            }
        }
    }

    public void SaveGerobakPaintData()
    {
        // Replaces the saved record with a new one that holds only the current ID.
        Singleton<OfflineDataManager>.Instance.gerobakPaintData = new OfflineDataManager.Gerobak_Paint_Data
        {
            gerobakPaintID = gerobakPaintID
        };
    }

    public void GivePaintCan(string paintID, bool teleport)
    {
        PaintDataItem paintData = SceneInstance<DataManager>.Instance.GetPaintData(paintID);
        SetGerobakPantCan(paintData.ItemID);

        // A type other than Texture or Color changes no visuals and leaves gerobakPaintID as it
        // was, although the racks above are already updated.
        if (paintData.type == PaintType.Texture)
        {
            ApplyPaint(SceneInstance<DataManager>.Instance.GetPaintTexture(paintID), paintID);
        }
        else if (paintData.type == PaintType.Color)
        {
            ApplyPaint(SceneInstance<DataManager>.Instance.GetPaintColor(paintID), paintID);
        }

        // LoadGerobakPaint passes false, so loading returns here without any sound, fade or
        // teleport.
        if (!teleport)
            return;

        if (audioIDToPlay != "")
        {
            Singleton<AudioManager>.Instance.PlaySFX(audioIDToPlay);
        }

        // Movement is locked before the fade and restored only inside the FadeTransition callback
        // after the teleport, so the player cannot walk during the transition.
        SceneInstance<GameManager>.Instance.playerScript.SetPlayerCanMove(false, true, true);
        Singleton<UIUtilityManager>.Instance.
            FadeTransition(() =>
            {
                SceneInstance<GameManager>.Instance.playerScript.TeleportPlayer(teleportPosition, "");
                SceneInstance<GameManager>.Instance.playerScript.SetPlayerCanMove(true, true, true);
            }, null, -1, fadeToBlackDur, -1, fadeInDur, fadeToBlackEasing, fadeInEasing);
    }

    public void PopUpNoMoney()
    {
        PopupTextData buttonTextData = new PopupTextData(TEXT_NO_MONEY, iconData.iconNPC);
        Singleton<PopupTextManager>.Instance.AddTextToQueue(buttonTextData, "", PopupTextManager.BackgroundTemplate.None);
    }
}
