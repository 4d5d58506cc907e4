/*
 * Describes one gacha reward tier with separate PC and mobile chances and a pool of pickable
 * prefabs. GetReward(idx) runs the base reward, then spawns the prefab at idx at a random pickup
 * spawn point and parents it under the scene's pickable-items parent.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "Gacha Data", menuName = "WarnetKW/Gacha Data")]
public class GachaData : CasinoItemData
{
    public float ChancePC;
    public float ChanceMobile;

    [Space]
    [SerializeField] private PickablesScript[] _objectToSpawn;

    public PickablesScript[] PickupablePrefabs => _objectToSpawn;

    public override void GetReward()
    {
        base.GetReward();
    }

    public void GetReward(int idx = -1)
    {
        base.GetReward();
        Instantiate(PickupablePrefabs[idx], SceneInstance<GameManager>.Instance.pickupSpawn.GetRandomSpawnPoint()).transform.parent = SceneInstance<GameManager>.Instance.pickableItemsParent;
    }

    public override CasinoType GetCasinoType()
    {
        return CasinoType.Money;
    }
}
