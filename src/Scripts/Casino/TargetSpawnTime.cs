using System;
using UnityEngine;

[Serializable]
public class TargetSpawnTime
{
    public float timer;
    public GameObject lalatPrefab;
}
