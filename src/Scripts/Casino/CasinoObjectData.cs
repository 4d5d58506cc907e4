/*
 * Turns a casino prize into a spawned object. It runs the base reward step, instantiates the
 * prefab at a given transform or at a random pickup spawn point, and reparents the object under
 * the scene's pickable-items parent.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Casino Object Data", menuName = "IxraTro Studio/Casino Object Data")]
public class CasinoObjectData : CasinoItemData
{
    [SerializeField] private GameObject _objectToSpawn;
    public GameObject ObjectToSpawn => _objectToSpawn;

    public override void GetReward()
    {
        base.GetReward();
        // The overload taking a Transform parent puts the new object at the random spawn point as
        // its child. The next line then moves it under the shared pickables parent.
        GameObject spawnObj = Instantiate(ObjectToSpawn, SceneInstance<GameManager>.Instance.pickupSpawn.GetRandomSpawnPoint());
        spawnObj.transform.parent = SceneInstance<GameManager>.Instance.pickableItemsParent;
    }

    public void GetReward(Transform spawnPoint)
    {
        // A null spawn point falls back to the random-point overload, so the base reward step
        // still runs exactly once.
        if (spawnPoint == null)
        {
            GetReward();
            return;
        }
        base.GetReward();
        GameObject spawnObj = Instantiate(ObjectToSpawn, spawnPoint.position, spawnPoint.rotation);
        spawnObj.transform.parent = SceneInstance<GameManager>.Instance.pickableItemsParent;
    }

    public override CasinoType GetCasinoType()
    {
        return CasinoType.Object;
    }
}
