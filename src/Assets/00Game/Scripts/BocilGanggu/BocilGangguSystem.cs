/*
 * Decides when to spawn a disruptive NPC near the player's home and then spawns it. A timer runs
 * each frame while three things hold: the day-night clock is inside the configured window, nothing
 * has been spawned yet, and the player's current building is "Masuk Rumah". Each time the timer
 * reaches the current duration it resets and rolls against the current percentage chance. A spawn
 * shows a popup with a sound, instantiates the prefab at a random spawn point and gives it the
 * door and escape targets. SetSpawnData derives the current chance and duration from base values
 * plus a scaled increment.
 */
using UnityEngine;
using UnityEngine.Events;

public class BocilGangguSystem : SceneInstance<BocilGangguSystem>
{
    public SpawnObstacleData bocilGangguSpawnData;
    public GameObject bocilGangguPrefab;
    public string[] textPopup = { "ARGHHH! It's very noisy!", "ARGHHH! Berisik amat nih bocil!" };
    public Transform pintuTarget;
    public Transform kaburTarget;
    public Transform[] spawnPoints;
    [Space]
    public NPCIconData dataIcon;
    [HideInInspector]
    public bool spawnedBocilGanggu;
    [HideInInspector]
    public bool bocilGangguKabur;
    public GameObject bocil;
    public AudioSource audioInterior;

    [Header("Time")]
    public float timeStartAvailable;
    public float timeStopAvailable;

    // Start is called before the first frame update
    void Start()
    {
        SetSpawnData();
    }

    // Update is called once per frame
    void Update()
    {
        // spawnedBocilGanggu stays true after a spawn until something else clears it, so this loop
        // stops counting and spawning in the meantime.
        if(IsTimeToSpawn() && !spawnedBocilGanggu && SceneInstance<GameManager>.Instance.playerScript.currBuilding == "Masuk Rumah")
        {
            bocilGangguSpawnData.spawnTimer += Time.deltaTime;
            if(bocilGangguSpawnData.spawnTimer >= bocilGangguSpawnData.currSpawnDuration)
            {
                bocilGangguSpawnData.spawnTimer = 0;
                // Integer Random.Range excludes its upper bound and gives 0 to 99, so a chance of
                // 30 spawns on 30 of 100 rolls; 0 never spawns and 100 or more always does.
                if(Random.Range(0,100) < bocilGangguSpawnData.currSpawnPercentageChance)
                {
                    SpawnBocil();
                }
            }
        }
    }

    public void PopupText()
    {
        Singleton<AudioManager>.Instance.PlaySFX("duck");
        PopupTextData dataPopup = new PopupTextData(textPopup, dataIcon.iconNPC, 2);
        Singleton<PopupTextManager>.Instance.AddTextToQueue(dataPopup);
    }

    public void SpawnBocil()
    {
        PopupText();
        // Integer Random.Range returns an index from 0 to Length-1, so spawnPoints must not be
        // empty.
        int rndInt = Random.Range(0, spawnPoints.Length);
        Transform spawnPoint = spawnPoints[rndInt];
        bocil = Instantiate(bocilGangguPrefab, spawnPoint.position, bocilGangguPrefab.transform.rotation);
        bocil.GetComponent<BocilGanggu>().SetTarget(pintuTarget, kaburTarget);
        spawnedBocilGanggu = true;
        bocilGangguKabur = false;
    }

    /// <summary>
    /// value scales both increments. With a base chance of 20, an increment of 10 and a value of 3,
    /// the current chance is 50, capped at maxSpawnChanceIncreament. The duration gains its
    /// increment times value and is kept at or above minDurationIncreament. A value of 0 or below
    /// leaves the base values.
    /// </summary>
    public void SetSpawnData(int value = 0)
    {
        bocilGangguSpawnData.currSpawnPercentageChance = bocilGangguSpawnData.spawnPercentageChance;
        bocilGangguSpawnData.currSpawnDuration = bocilGangguSpawnData.spawnDuration;
        if(value > 0)
        {
            bocilGangguSpawnData.currSpawnPercentageChance = bocilGangguSpawnData.currSpawnPercentageChance + (bocilGangguSpawnData.spawnChanceIncrementalAfterNotSleep * value);
            bocilGangguSpawnData.currSpawnDuration = bocilGangguSpawnData.currSpawnDuration + (bocilGangguSpawnData.durationIncrementalAfterNotSleep * value);
            if(bocilGangguSpawnData.currSpawnPercentageChance > bocilGangguSpawnData.maxSpawnChanceIncreament)
            {
                bocilGangguSpawnData.currSpawnPercentageChance = bocilGangguSpawnData.maxSpawnChanceIncreament;
            }
            if(bocilGangguSpawnData.currSpawnDuration < bocilGangguSpawnData.minDurationIncreament)
            {
                bocilGangguSpawnData.currSpawnDuration = bocilGangguSpawnData.minDurationIncreament;
            }
        }
    }

    public bool IsTimeToSpawn()
    {
        bool isTime = false;
        // A start before stop gives a same-day window [start, stop). Otherwise the window wraps
        // past the end of the day: start 20 and stop 4 accept 22 and 2 but reject 10. Equal start
        // and stop take the wrapping branch and accept every time.
        if(timeStartAvailable < timeStopAvailable)
        {
            if (SceneInstance<GameManager>.Instance.dayNightManager.timeOfDay >= timeStartAvailable && SceneInstance<GameManager>.Instance.dayNightManager.timeOfDay < timeStopAvailable)
            {
                isTime = true;
            }
            else
            {
                isTime = false;
            }
        }
        else
        {
            if (SceneInstance<GameManager>.Instance.dayNightManager.timeOfDay >= timeStartAvailable || SceneInstance<GameManager>.Instance.dayNightManager.timeOfDay < timeStopAvailable)
            {
                isTime = true;
            }
            else
            {
                isTime = false;
            }
        }    
        
        return isTime;
    }
}
