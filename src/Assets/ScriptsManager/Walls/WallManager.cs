/*
 * Saves and restores wall paint through OfflineDataManager's wallPaintDataList, matching entries
 * to walls by WallID. LoadWallPaint copies saved IDs onto matching walls, then re-applies texture
 * and color to every wall in _walls. SaveWallPaint replaces the list with one entry per wall.
 * _walls comes from the inspector or, when isGetWallsOnStart is set, from a scene-wide search in
 * Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class WallManager : MonoBehaviour
{
    [Header("Kalo nambah wall baru, set true, play, copy list")]
    public bool isGetWallsOnStart;

    [SerializeField] private PaintableWallScript[] _walls;

    public static readonly string[] QUEST_WALLS_ID = new string[4]
    {
        "wall-top-quest",
        "wall-kiri-quest",
        "wall-kanan-quest",
        "wall-belakang-quest"
    };

    private void Start()
    {
        if(isGetWallsOnStart)
		{
            _walls = FindObjectsOfType<PaintableWallScript>();
        }
    }

    public void LoadWallPaint()
    {
        // Without an OfflineDataManager nothing is loaded and no wall is re-applied.
        if (Singleton<OfflineDataManager>.Instance == null)
        {
            return;
        }

        foreach(var savedWallData in Singleton<OfflineDataManager>.Instance.wallPaintDataList)
        {
            // Saved entries whose ID matches no wall are skipped; if several walls share an ID,
            // Array.Find returns the first.
            PaintableWallScript wall = System.Array.Find(_walls, x => savedWallData.wallID == x.WallID);

            if (wall)
            {
                // An empty saved texture ID keeps the wall's current texture ID, while the color
                // ID is overwritten even when empty.
                if (savedWallData.appliedTexPaintID != "")
                {
                    wall.appliedTexPaintID = savedWallData.appliedTexPaintID;
                }

                wall.appliedColorPaintID = savedWallData.appliedColorPaintID;
            }
		}

		// Every wall is re-applied, including walls with no saved entry, using whatever
		// DataManager returns for their current IDs; texture is set first, then color, each on its
		// own property.
		foreach (var wall in _walls)
		{
            wall.ApplyPaint(SceneInstance<DataManager>.Instance.GetPaintTexture(wall.appliedTexPaintID), wall.appliedTexPaintID);
            wall.ApplyPaint(SceneInstance<DataManager>.Instance.GetPaintColor(wall.appliedColorPaintID), wall.appliedColorPaintID);
        }
    }

    public void SaveWallPaint()
    {
        // The saved list is rebuilt rather than merged, so entries for walls not in _walls are
        // dropped.
        List<OfflineDataManager.Wall_Paint_Data> wall_Paint_Data_List = new List<OfflineDataManager.Wall_Paint_Data>();
        for (int i = 0; i < _walls.Length; i++)
        {
            wall_Paint_Data_List.Add(_walls[i].GetSavedWallPaintData());
        }

        Singleton<OfflineDataManager>.Instance.wallPaintDataList = wall_Paint_Data_List;
    }
}
