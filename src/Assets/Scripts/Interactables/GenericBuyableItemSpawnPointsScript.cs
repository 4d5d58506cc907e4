/*
 * Picks a random child transform of this object as a spawn point.
 */
using System;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class GenericBuyableItemSpawnPointsScript : MonoBehaviour
{
    [Header("This will get spawn points from this child")]
    private Transform[] spawnPoints;
    private void Start()
    {
        // GetComponentsInChildren also returns this transform itself, so it is filtered out.
        spawnPoints = transform.GetComponentsInChildren<Transform>().Where(t => t != transform).ToArray();
    }

    public Transform GetRandomSpawnPoint()
    {
        return spawnPoints[Random.Range(0, spawnPoints.Length)];
    }
}
