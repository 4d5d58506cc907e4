using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

[Serializable]
public class LandGroupData
{
    [HideInInspector] public string id;
    public LandSystem landSystems;
}

public class LandGroup : MonoBehaviour
{
    public string idMain;
    public LandGroupData[] landGroupDatas;
    void Awake()
    {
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
            item.landSystems.LoadLandData(landData, item.id);
        }
    }
    
    public List<Land> GetUnlockLandData()
    {
        List<Land> land = new List<Land>();
        foreach (var item in landGroupDatas)
        {
            land.Add(item.landSystems.Land);
        }

        return land;
    }

    public void RefillThirstAllPlant(float percent)
    {
        foreach (var item in landGroupDatas)
        {
            item.landSystems.AddThirst(percent);
        }
    }

    public bool IsPlantAvailable()
    {
        bool available = false;
        foreach (var item in landGroupDatas)
        {
            if (item.landSystems.State != PlantState.Empty)
            {
                available = true;
                break;
            }
        }

        return available;
    }
}
