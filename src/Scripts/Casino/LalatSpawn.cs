using System;
using UnityEngine;

[Serializable]
public class LalatSpawn
{
    public float spawnChance;
    public GameObject lalatPrefab;
}
