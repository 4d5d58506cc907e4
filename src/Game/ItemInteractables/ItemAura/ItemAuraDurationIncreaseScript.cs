/*
 * Stores a durationIncrease value and spawns particleEffectPrefab at a given transform's position,
 * or at its own when none is passed, keeping the prefab's rotation.
 */
using UnityEngine;

public class ItemAuraDurationIncreaseScript : MonoBehaviour
{
    public float durationIncrease;
    public GameObject particleEffectPrefab;

    public void SpawnDestroyParticle(Transform pos = null)
    {
        if (pos == null)
        {
            pos = transform;
        }

        if (particleEffectPrefab != null)
        {
            Instantiate(particleEffectPrefab, new Vector3(pos.position.x, pos.position.y, pos.position.z), particleEffectPrefab.transform.rotation);
        }
    }
}
