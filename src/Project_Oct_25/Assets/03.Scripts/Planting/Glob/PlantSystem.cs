/*
 * Shows at most one plant model at a time: Awake and EmptyPlant hide every model in landModelList,
 * and InitPlantModel hides all of them before activating one.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlantSystem : MonoBehaviour
{
    public SeedItemData seedItemData;
    
    [Header("Model Land List (0-100%) ")]
    public GameObject[] landModelList;

    void Awake()
    {
        foreach (var model in landModelList)
        {
            model.SetActive(false);
        }
    }

    public void InitPlantModel(int state)
    {
        foreach (var model in landModelList)
        {
            model.SetActive(false);
        }
        // state must be between 0 and landModelList.Length - 1, or the array access throws.
        landModelList[state].SetActive(true);
    }

    public void EmptyPlant()
    {
        foreach (var model in landModelList)
        {
            model.SetActive(false);
        }
    }
}
