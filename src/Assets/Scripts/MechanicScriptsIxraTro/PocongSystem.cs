/*
 * Spawns pocong pickups at night, but only while the gerobak is open, in work time, not stolen and
 * not in a closed interaction, and while no gerobak thief is spawned. Update advances a timer and,
 * each time it reaches the current duration, rolls against the current percentage chance.
 * SpawnPocong queues a popup, instantiates the prefab at a random spawn point and registers the
 * instance with the gerobak. Chance and duration are rebuilt from their base values on Start and
 * whenever the game manager reports a new not-sleep total.
 */
using UnityEngine;
using UnityEngine.Events;

public class PocongSystem : MonoBehaviour
{
    public string[] textPopup = new string[2] { "AHHHH! POCONG! Throw it back to the haunted house!", "AHHHH! POCONG! Lempar balik ke rumah hantu!" };
    public SpawnObstacleData pocongSpawnData;
    public GameObject pocongPrefab;
    public Transform[] spawnPoints;
    public GameObject rumahHantuEffect;
    [Space]
    public NPCIconData dataIcon;

    // Start is called before the first frame update
    void Start()
    {
        SetEffect(false);
        UpdateSpawnPocongChance(0);

        if (SceneInstance<GameManager>.Instance)
        {
            SceneInstance<GameManager>.Instance.onTotalNotSleepChange.AddListener((total) => {

                UpdateSpawnPocongChance(total);
            });
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (SceneInstance<GameManager>.Instance.dayNightManager.IsNight &&
            !SceneInstance<GameManager>.Instance.gerobak.IsStolen && !SceneInstance<GameManager>.Instance.npcSpawner.IsGerobakThiefSpawned
            && SceneInstance<GameManager>.Instance.gerobak.isWorkTime && SceneInstance<GameManager>.Instance.gerobak.isOpen
            && !SceneInstance<GameManager>.Instance.gerobak.isClosedInteraction)
        {

            // The timer only advances while every condition holds, so time outside them does not
            // count toward the next roll.
            pocongSpawnData.spawnTimer += Time.deltaTime;

            if (pocongSpawnData.spawnTimer >= pocongSpawnData.currSpawnDuration)
            {
                // The timer resets whether or not the roll succeeds, so each elapsed duration
                // gives exactly one roll.
                pocongSpawnData.spawnTimer = 0;

                // With int arguments this yields 0 to 99, so a chance of 30 succeeds on 30 of the
                // 100 values; 100 or more always spawns and 0 or less never does.
                if (Random.Range(0, 100) < pocongSpawnData.currSpawnPercentageChance)
                {
                    SpawnPocong();
                }
            }
        }
    }

    public void SpawnPocong()
    {
        // The conditions are checked again because this method is also called from outside Update,
        // for example when a thrown pocong is destroyed, and it must do nothing outside them.
        if (SceneInstance<GameManager>.Instance.dayNightManager.IsNight &&
            !SceneInstance<GameManager>.Instance.gerobak.IsStolen && !SceneInstance<GameManager>.Instance.npcSpawner.IsGerobakThiefSpawned
            && SceneInstance<GameManager>.Instance.gerobak.isWorkTime && SceneInstance<GameManager>.Instance.gerobak.isOpen
            && !SceneInstance<GameManager>.Instance.gerobak.isClosedInteraction)
        {
            PopupTextData pocongText = new(textPopup, dataIcon.iconNPC, 2f);
            Singleton<PopupTextManager>.Instance.AddTextToQueue(pocongText, "");

            int spawnIndex = UnityEngine.Random.Range(0, spawnPoints.Length);
            Transform spawnPoint = spawnPoints[spawnIndex];

            GameObject pocong = Instantiate(pocongPrefab, spawnPoint.position, pocongPrefab.transform.rotation);
            SceneInstance<GameManager>.Instance.gerobak.AddPocongSpawned(pocong);
        }
    }

    public void SetEffect(bool isActive)
    {
        rumahHantuEffect.SetActive(isActive);
    }
    private void UpdateSpawnPocongChance(int totalNotSleep)
    {
        // Starting from the base values on every call keeps increments from piling up across
        // repeated not-sleep updates.
        pocongSpawnData.currSpawnPercentageChance = pocongSpawnData.spawnPercentageChance;
        pocongSpawnData.currSpawnDuration = pocongSpawnData.spawnDuration;

        // A total of zero or less leaves the base chance and duration as they are.
        if (totalNotSleep > 0)
        {
            // For example, base chance 20, increment 5 and total 3 give 35, which is then capped
            // at maxSpawnChanceIncreament; the duration change is scaled by the same total.
            pocongSpawnData.currSpawnPercentageChance += pocongSpawnData.spawnChanceIncrementalAfterNotSleep * totalNotSleep;
            pocongSpawnData.currSpawnDuration += pocongSpawnData.durationIncrementalAfterNotSleep * totalNotSleep;

            if (pocongSpawnData.currSpawnPercentageChance > pocongSpawnData.maxSpawnChanceIncreament)
            {
                pocongSpawnData.currSpawnPercentageChance = pocongSpawnData.maxSpawnChanceIncreament;
            }

            // The duration is floored rather than capped, so this bound only limits increments
            // that shorten the interval between rolls.
            if (pocongSpawnData.currSpawnDuration < pocongSpawnData.minDurationIncreament)
            {
                pocongSpawnData.currSpawnDuration = pocongSpawnData.minDurationIncreament;
            }

        }
    }
}
