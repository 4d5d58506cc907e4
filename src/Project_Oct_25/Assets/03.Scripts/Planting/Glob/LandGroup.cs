/*
 * Gives each plot in a group a save key built from the group id and its index, then loads every
 * plot's saved state through OfflineDataManager. It also offers group-wide queries and watering.
 * Awake must have run before LoadLandData, because the loads look up the keys it builds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

[Serializable]
public class LandGroupData
{
    [HideInInspector] public string id;
    public LandSystem landSystem;
}

public class LandGroup : MonoBehaviour
{
    public string idMain;
    public LandGroupData[] landGroupDatas;
    void Awake()
    {
        // Keys follow array order: with idMain "farm" the plots become "farm-0", "farm-1" and so
        // on, so reordering the array swaps saved data between plots.
        for (int i = 0; i < landGroupDatas.Length; i++)
        {
            landGroupDatas[i].id = idMain + "-" + i;
        }
    }

    public void LoadLandData()
    {
        foreach (var item in landGroupDatas)
        {
            Land landData = Singleton<OfflineDataManager>.Instance.LoadLand(item.id);
            item.landSystem.LoadLandData(landData, item.id);
        }
    }
    
    public List<Land> GetUnlockLandData()
    {
        List<Land> lands = new List<Land>();
        foreach (var item in landGroupDatas)
        {
            lands.Add(item.landSystem.Land);
        }

        return lands;
    }

    public void RefillThirstAllPlant(float percent)
    {
        foreach (var item in landGroupDatas)
        {
            item.landSystem.AddThirst(percent);
        }
    }

    public bool IsPlantAvailable()
    {
        bool available = false;
        foreach (var item in landGroupDatas)
        {
            if (item.landSystem.State != PlantState.Empty)
            {
                available = true;
                break;
            }
        }

        return available;
    }
}
