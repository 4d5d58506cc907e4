/*
 * Serializable settings for spawn chance and spawn duration, with runtime fields for the current
 * duration, the current chance and a timer; it holds no logic, so whatever reads it decides how
 * the increment and cap values apply.
 */
using System;
using UnityEngine;

[Serializable]
public class SpawnObstacleData 
{
    [Header("Spawn Percentage default")]
    public float spawnPercentageChance;
    [Header("Duration default")]
    public float spawnDuration;
    public float minDurationIncreament;

    [Header("Gak perlu diganti, kalo butuh buat testing aja")]

    public float currSpawnDuration;
    public float currSpawnPercentageChance;
    public float spawnTimer;
    
    [Header("Apakah spawn chance bertambah (+)/berkurang (-)")]
    public float spawnChanceIncrementalAfterNotSleep = 2.5f;
    public float maxSpawnChanceIncreament = 100;

    [Header("Apakah durasi bertambah (+)/berkurang (-)")]
    public float durationIncrementalAfterNotSleep = -5;
}
