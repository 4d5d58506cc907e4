/*
 * Looks up build item prefabs and paint data by ID in inspector lists for the scene. Paint lookups
 * treat a null, empty or unknown ID as no paint. GetPaintData then returns defaultPaint, which
 * Awake creates as plain white color when none is assigned; GetPaintTexture returns null and
 * GetPaintColor returns white.
 */
using System.Collections.Generic;
using BuildSystem;
using UnityEngine;

public class DataManager : SceneInstance<DataManager>
{
    [Header("Items")]
    public List<BuildItem> buildItems = new List<BuildItem>();

    [Header("Paints")]
    public List<PaintDataItem> paintDatas = new List<PaintDataItem>();
    [Tooltip("Given for an empty or unknown paint ID (an unpainted wall or cart)")]
    public PaintDataItem defaultPaint;

    protected override void Awake()
    {
        base.Awake();
        if (defaultPaint == null)
        {
            defaultPaint = ScriptableObject.CreateInstance<PaintDataItem>();
            defaultPaint.type = PaintType.Color;
            defaultPaint.color = Color.white;
        }
    }

    public BuildItem GetBuildItemPrefab(string itemID)
    {
        // Null entries are skipped, and the first match wins if IDs repeat.
        return buildItems.Find(x => x != null && x.itemID == itemID);
    }

    public PaintDataItem GetPaintData(string paintID)
    {
        PaintDataItem paintData = FindPaint(paintID);
        return paintData != null ? paintData : defaultPaint;
    }

    public Texture GetPaintTexture(string paintID)
    {
        PaintDataItem paintData = FindPaint(paintID);
        return paintData != null ? paintData.tex : null;
    }

    public Color GetPaintColor(string paintID)
    {
        PaintDataItem paintData = FindPaint(paintID);
        return paintData != null ? paintData.color : Color.white;
    }

    private PaintDataItem FindPaint(string paintID)
    {
        if (string.IsNullOrEmpty(paintID))
            return null;
        return paintDatas.Find(x => x != null && x.ItemID == paintID);
    }
}
