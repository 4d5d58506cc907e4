/*
 * Unity component holding mobile tuning values and pedestrian system managers, calling
 * SetPedestrianSystemLimit once from Start.
 */
using PedestrianSystem;
using UnityEngine;

public class MobileBalancingManager : MonoBehaviour
{
    public float NPC_SpeedReductionPercent = 30;
    public int mobileMaxSpawnLimit = 2;
    public PedestrianSystemManager[] pedestrianSystems;

    void Start()
    {
        SetPedestrianSystemLimit();
    }

    void SetPedestrianSystemLimit()
    {
    }
}
