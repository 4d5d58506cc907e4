using System;
using System.Collections.Generic;

[Serializable]
public class ShootingStage
{
    public int enterScoreReq;
    public float waveTime;
    public int minSpawnQuantity;
    public int maxSpawnQuantity;
    public float speedMultiplier = 1f;
    public List<LalatSpawn> LalatList = new List<LalatSpawn>();
}
