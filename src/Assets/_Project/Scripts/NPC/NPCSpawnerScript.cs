/*
 * Spawns the game's NPCs. Customers appear when SpawnCustomer is called. Thieves, gerobak thieves,
 * tuyul and hantu appear on per-type timers in Update, which run only while the GameManager's
 * gerobak is in work time, open and not in closed interaction, and the game is not in a tutorial.
 * Each timed type has a SpawnObstacleData whose curr values are seeded from its base values in
 * Awake; for hantu and tuyul they are recomputed whenever GameManager reports a new total
 * not-sleep count. Spawned instances are kept in per-type lists that AllObstaclesExit walks to
 * send them away, while lalat are only counted against a cap.
 */
using System.Collections.Generic;
using UnityEngine;

public class NPCSpawnerScript : MonoBehaviour
{
    /// <summary>
    /// Shared entry points for customers, thieves, gerobak thieves, tuyul and hantu. All of these
    /// except hantu are also handed their point through SetTarget.
    /// </summary>
    public Transform[] spawnPoints;

    #region Spawn Customer
    [Space]
    public Vector2 custCallDurMinMax;
    public RatingBasedCustomer[] customerPrefabs;
    public Transform spawnedCustomerParent;
    public float custRatingGoodThreshold = 0.005f;
    public float custRatingGreatThreshold = 0.01f;
    /// <summary>
    /// Every customer made by SpawnCustomer is appended here; nothing in this class removes them.
    /// </summary>
    public List<CustomerNPCScript> spawnedCustomers = new List<CustomerNPCScript>();
    [Space]
    public UnityEngine.Events.UnityEvent<CustomerNPCScript.CustomerPayAndRatingPayload> onCustomerPay = new UnityEngine.Events.UnityEvent<CustomerNPCScript.CustomerPayAndRatingPayload>();
    #endregion

    #region Spawn Thief
    [Header("Pencuri")]
    public SpawnObstacleData thiefSpawnData;
    public GameObject[] thiefPrefabs;
    public Transform[] thiefTargets;
    /// <summary>
    /// Filled by SpawnThief; entries leave only through RemoveSpawnedThief.
    /// </summary>
    private List<ThiefNPCScript> _currSpawnedThieves = new List<ThiefNPCScript>();
    #endregion

    #region Spawn Thief Gerobak
    [Header("Pencuri Gerobak")]
    public SpawnObstacleData gerobakThiefSpawnData;
    public GameObject[] gerobakThiefPrefabs;
    public Transform gerobakThiefTarget;
    public Transform[] gerobakThiefMuterTargets;
    /// <summary>
    /// While true, the gerobak-thief timer in Update is frozen and no further timed gerobak thief
    /// appears, until other code resets it through IsGerobakThiefSpawned.
    /// </summary>
    private bool _isGerobakThiefSpawned = false;
    public Transform gerobakThiefSpawnPosAtStart;
    public bool IsGerobakThiefSpawned { get => _isGerobakThiefSpawned; set => _isGerobakThiefSpawned = value; }
    public List<ThiefGerobakNPCScript> spawnedThiefGerobak = new List<ThiefGerobakNPCScript>();
    #endregion

    #region Spawn Tuyul
    [Header("Tuyul")]
    public SpawnObstacleData tuyulSpawnData;
    public float tuyulNyolongAnimDur;
    public float tuyulNyolongAmountPercent;
    public GameObject[] tuyulPrefab;
    public Transform tuyulTarget;
    public List<NPCTuyulScript> spawnedTuyul = new List<NPCTuyulScript>();
    #endregion

    #region Spawn Hantu
    [Header("Hantu")]
    public SpawnObstacleData hantuSpawnData;
    public float hantuIdleDur;
    public GameObject[] hantuPrefab;
    public Transform hantuTarget;
    public List<HantuNPCScript> spawnedHantu = new List<HantuNPCScript>();
    #endregion

    #region Lalat
    [Header("Lalat")]
    public float lalatSpawnChance;
    public LalatNPCScript[] lalatPrefabs;
    public int maxLalatSpawned;
    /// <summary>
    /// Counts lalat made by SpawnLalat against maxLalatSpawned; this class only ever increments it.
    /// </summary>
    private int _currLalatSpawned = 0;
    public int CurrLalatSpawned { get => _currLalatSpawned; set => _currLalatSpawned = value; }
    public Transform[] lalatSpawnPoints;
    #endregion


    /// <summary>
    /// Seeding the curr values before any Update means the timers compare against the configured
    /// durations from the first frame.
    /// </summary>
    private void Awake()
    {
        InitSpawnObstacleData();
    }

    void Start()
    {
        // The listener is added only if a GameManager exists at Start; without it, hantu and tuyul
        // keep the values set in Awake.
        if (SceneInstance<GameManager>.Instance)
        {
            SceneInstance<GameManager>.Instance.onTotalNotSleepChange.AddListener((int total) => {
                UpdateSpawnHantuChance(total);
            });
        }
    }

    void Update()
    {
        if (SceneInstance<GameManager>.Instance.gerobak.isWorkTime && SceneInstance<GameManager>.Instance.gerobak.isOpen && !SceneInstance<GameManager>.Instance.isInTutorial && !SceneInstance<GameManager>.Instance.gerobak.isClosedInteraction)
        {
            // The timer advances only while every gate condition holds, so gated time does not
            // count. It is reset to 0 at each expiry whether or not the roll succeeds.
            thiefSpawnData.spawnTimer += Time.deltaTime;
            if (thiefSpawnData.spawnTimer >= thiefSpawnData.currSpawnDuration)
            {
                thiefSpawnData.spawnTimer = 0;
                // The integer Random.Range(0, 100) yields 0 to 99, so a chance of 25 succeeds on
                // 25 of the 100 values, i.e. 25%.
                if (Random.Range(0, 100) < thiefSpawnData.currSpawnPercentageChance)
                {
                    SpawnThief();
                }

            }
        }

        // On top of the common gate, a gerobak thief needs none already spawned, the gerobak not
        // stolen and no SpawnedPocong present.
        if (!IsGerobakThiefSpawned && !SceneInstance<GameManager>.Instance.gerobak.IsStolen && SceneInstance<GameManager>.Instance.gerobak.SpawnedPocong.Count == 0
            && SceneInstance<GameManager>.Instance.gerobak.isWorkTime && SceneInstance<GameManager>.Instance.gerobak.isOpen && !SceneInstance<GameManager>.Instance.isInTutorial 
            && !SceneInstance<GameManager>.Instance.gerobak.isClosedInteraction)
        {
            
            gerobakThiefSpawnData.spawnTimer += Time.deltaTime;
            if (gerobakThiefSpawnData.spawnTimer >= gerobakThiefSpawnData.currSpawnDuration)
            {
                gerobakThiefSpawnData.spawnTimer = 0;
                if (Random.Range(0, 100) < gerobakThiefSpawnData.currSpawnPercentageChance)
                {
                    // The flag is set before spawning so this timer stops. SpawnGerobakThief
                    // neither sets the flag nor records the thief, so this call site does both.
                    IsGerobakThiefSpawned = true;
                    spawnedThiefGerobak.Add(SpawnGerobakThief().GetComponent<ThiefGerobakNPCScript>());   
                }
            }
        }

        // Tuyul and hantu run only at night with the gerobak not stolen; each keeps its own timer
        // inside this shared gate.
        if (SceneInstance<GameManager>.Instance.dayNightManager.IsNight && !SceneInstance<GameManager>.Instance.gerobak.IsStolen
                    && SceneInstance<GameManager>.Instance.gerobak.isWorkTime && SceneInstance<GameManager>.Instance.gerobak.isOpen && !SceneInstance<GameManager>.Instance.isInTutorial
                    && !SceneInstance<GameManager>.Instance.gerobak.isClosedInteraction)
        {
            tuyulSpawnData.spawnTimer += Time.deltaTime;
            if (tuyulSpawnData.spawnTimer >= tuyulSpawnData.currSpawnDuration)
            {
                tuyulSpawnData.spawnTimer = 0;
                if (Random.Range(0, 100) < tuyulSpawnData.currSpawnPercentageChance)
                {
                    SpawnTuyul();
                }
            }
            hantuSpawnData.spawnTimer += Time.deltaTime;
            if (hantuSpawnData.spawnTimer >= hantuSpawnData.currSpawnDuration)
            {
                hantuSpawnData.spawnTimer = 0;
                if (Random.Range(0, 100) < hantuSpawnData.currSpawnPercentageChance)
                {
                    SpawnHantu();
                }
            }
        }
    }

    /// <summary>
    /// Copies each base duration and chance into the curr fields that Update reads; no increments
    /// or clamps apply yet.
    /// </summary>
    void InitSpawnObstacleData()
    {
        thiefSpawnData.currSpawnDuration = thiefSpawnData.spawnDuration;
        thiefSpawnData.currSpawnPercentageChance = thiefSpawnData.spawnPercentageChance;

        gerobakThiefSpawnData.currSpawnDuration = gerobakThiefSpawnData.spawnDuration;
        gerobakThiefSpawnData.currSpawnPercentageChance = gerobakThiefSpawnData.spawnPercentageChance;

        tuyulSpawnData.currSpawnPercentageChance = tuyulSpawnData.spawnPercentageChance;
        tuyulSpawnData.currSpawnDuration = tuyulSpawnData.spawnDuration;

        hantuSpawnData.currSpawnPercentageChance = hantuSpawnData.spawnPercentageChance;
        hantuSpawnData.currSpawnDuration = hantuSpawnData.spawnDuration;
    }

    /// <summary>
    /// Starts again from the base values on every call, so repeated calls don't stack. Chance
    /// becomes base + increment × total, capped at maxSpawnChanceIncreament. Duration becomes base
    /// + durationIncrement × total, raised to minDurationIncreament if it falls below. For example,
    /// chance 10 with increment 5 and total 3 gives 25, cut to 20 if the max is 20. Duration 60
    /// with increment −10 gives 30, lifted to 40 if the min is 40. With a total of 0 the base
    /// values stand unclamped, and the running spawnTimer is not reset.
    /// </summary>
    void UpdateSpawnHantuChance(int totalNotSleep)
    {
        //Hantu
        hantuSpawnData.currSpawnPercentageChance = hantuSpawnData.spawnPercentageChance;
        hantuSpawnData.currSpawnDuration = hantuSpawnData.spawnDuration;
        //tuyul
        tuyulSpawnData.currSpawnPercentageChance = tuyulSpawnData.spawnPercentageChance;
        tuyulSpawnData.currSpawnDuration = tuyulSpawnData.spawnDuration;

        if (totalNotSleep > 0)
        {
            //hantu
            hantuSpawnData.currSpawnPercentageChance += (hantuSpawnData.spawnChanceIncrementalAfterNotSleep * totalNotSleep);
            hantuSpawnData.currSpawnDuration += (hantuSpawnData.durationIncrementalAfterNotSleep * totalNotSleep);
            //tuyul
            tuyulSpawnData.currSpawnPercentageChance += (tuyulSpawnData.spawnChanceIncrementalAfterNotSleep * totalNotSleep);
            tuyulSpawnData.currSpawnDuration += (tuyulSpawnData.durationIncrementalAfterNotSleep * totalNotSleep);
            //hantu
            if (hantuSpawnData.currSpawnPercentageChance > hantuSpawnData.maxSpawnChanceIncreament) hantuSpawnData.currSpawnPercentageChance = hantuSpawnData.maxSpawnChanceIncreament;
            //tuyul
            if (tuyulSpawnData.currSpawnPercentageChance > tuyulSpawnData.maxSpawnChanceIncreament) tuyulSpawnData.currSpawnPercentageChance = tuyulSpawnData.maxSpawnChanceIncreament;
            //hantu
            if (hantuSpawnData.currSpawnDuration < hantuSpawnData.minDurationIncreament) hantuSpawnData.currSpawnDuration = hantuSpawnData.minDurationIncreament;
            //tuyul
            if (tuyulSpawnData.currSpawnDuration < tuyulSpawnData.minDurationIncreament) tuyulSpawnData.currSpawnDuration = tuyulSpawnData.minDurationIncreament;
        }
    }

    public float GetRandomCustCallDur()
    {
        return Random.Range(custCallDurMinMax.x, custCallDurMinMax.y);
    }

    /// <summary>
    /// Builds a pool of entries whose minRating the current Rating meets and which either can spawn
    /// all the time or have timeOfDay inside their window. It picks one entry and one of its
    /// prefabs at random, spawns it and copies the entry's settings onto the new CustomerNPCScript.
    /// Bocah customers get bocahChairTarget instead of chairTarget.
    /// </summary>
    public GameObject SpawnCustomer(Transform chairTarget, Transform bocahChairTarget, Transform baksoTarget, ChairScript chair)
    {
        var eligibleCustomer = new List<RatingBasedCustomer>();

        foreach (var c in customerPrefabs)
        {
            if (SceneInstance<GameManager>.Instance.Rating >= c.minRating)
            {
                if (c.canSpawnAllTheTime)
                {
                    eligibleCustomer.Add(c);
                }
                else
                {
                    // A window with x < y means [x, y); otherwise it wraps past the end of the
                    // day. With spawnTime (20, 4), timeOfDay 22 and 2 qualify while 10 does not.
                    var isSpawnTimeInRange = c.spawnTime.x < c.spawnTime.y
                        ? (SceneInstance<GameManager>.Instance.dayNightManager.timeOfDay >= c.spawnTime.x
                        && SceneInstance<GameManager>.Instance.dayNightManager.timeOfDay < c.spawnTime.y)
                        : (SceneInstance<GameManager>.Instance.dayNightManager.timeOfDay >= c.spawnTime.x
                        || SceneInstance<GameManager>.Instance.dayNightManager.timeOfDay < c.spawnTime.y);

                    if (isSpawnTimeInRange)
                    {
                        eligibleCustomer.Add(c);
                    }
                }
            }
        }

        // If no entry qualifies, the list is empty and indexing it throws, so at least one entry
        // must match the current rating and time.
        var randomCustomer = eligibleCustomer[Random.Range(0, eligibleCustomer.Count)];
        var prefab = randomCustomer.customerPrefab[Random.Range(0, randomCustomer.customerPrefab.Length)];
        
        Transform spawnPoint;

        // While quest story0-3 is started but not complete, customers always enter from the first
        // spawn point.
        if (SceneInstance<QuestManager>.Instance.IsQuestStarted("story0-3") && !SceneInstance<QuestManager>.Instance.IsQuestComplete("story0-3"))
        {
            spawnPoint = spawnPoints[0];
        }
        else
        {
            spawnPoint = spawnPoints[Random.Range(0, spawnPoints.Length)];
        }

        // The prefab's own rotation is used, not the spawn point's.
        var spawned = Instantiate(prefab, spawnPoint.position, prefab.transform.rotation);

        var custNpc = spawned.GetComponent<CustomerNPCScript>();
        custNpc.SetTarget(custNpc.isBocah ? bocahChairTarget : chairTarget, baksoTarget, spawnPoint, chair);

        custNpc.menus = randomCustomer.menus;
        custNpc.eatDuration = randomCustomer.eatDuration;
        custNpc.maxWaitDuration = randomCustomer.waitDuration;
        // A fresh array is filled, so the customer's beverageDatas is a separate array from the
        // entry's. ratingDown, ratingUp and the item giver's buildItems are built the same way.
        custNpc.beverageDatas = new BuildSystem.BuildItem[randomCustomer.beverageDatas.Length];
        for (int i = 0; i < randomCustomer.beverageDatas.Length; i++)
        {
            custNpc.beverageDatas[i] = randomCustomer.beverageDatas[i];
        }
        custNpc.orderBeverageChance = randomCustomer.orderBeverageChance;
        
        custNpc.payDrinkMultiplier = randomCustomer.payDrinkMultiplier;

        custNpc.kaburChance = randomCustomer.kaburChance;
        custNpc.kaburMoveSpeed = randomCustomer.kaburMoveSpeed;
        custNpc.ratingDown = new float[randomCustomer.ratingDown.Length];
        for (int i = 0; i < randomCustomer.ratingDown.Length; i++)
        {
            custNpc.ratingDown[i] = randomCustomer.ratingDown[i];
        }
        custNpc.ratingUp = new float[randomCustomer.ratingUp.Length];
        for (int i = 0; i < randomCustomer.ratingUp.Length; i++)
        {
            custNpc.ratingUp[i] = randomCustomer.ratingUp[i];
        }
        // The GenericGiveItemScript is optional; when present, it gets the same beverage items as
        // the customer.
        var itemGiver = custNpc.GetComponent<GenericGiveItemScript>();
        if (itemGiver != null)
        {
            itemGiver.buildItems = new BuildSystem.BuildItem[randomCustomer.beverageDatas.Length];
            for (int i = 0; i < randomCustomer.beverageDatas.Length; i++)
            {
                itemGiver.buildItems[i] = randomCustomer.beverageDatas[i];
            }
        }
        spawnedCustomers.Add(custNpc);
        custNpc.transform.parent = spawnedCustomerParent;

        return spawned;
    }

    /// <summary>
    /// Picks a random prefab, entry point and thiefTargets entry, hands the thief its target and
    /// entry point, and records it for RemoveItemFromThievesList.
    /// </summary>
    public GameObject SpawnThief()
    {
        var prefab = thiefPrefabs[Random.Range(0, thiefPrefabs.Length)];
        var spawnPoint = spawnPoints[Random.Range(0, spawnPoints.Length)];
        var spawned = Instantiate(prefab, spawnPoint.position, prefab.transform.rotation);
        spawned.GetComponent<ThiefNPCScript>().SetTarget(thiefTargets[Random.Range(0, thiefTargets.Length)], spawnPoint);

        _currSpawnedThieves.Add(spawned.GetComponent<ThiefNPCScript>());
        return spawned;
    }

    public void RemoveSpawnedThief(ThiefNPCScript thief)
    {
        _currSpawnedThieves.Remove(thief);
    }

    /// <summary>
    /// Tells each tracked thief to drop item from its scanned items, skipping the given thief; with
    /// thief null, every thief is told.
    /// </summary>
    public void RemoveItemFromThievesList(GameObject item, ThiefNPCScript thief = null)
    {
        if (_currSpawnedThieves.Count == 0) return;

        foreach (var th in _currSpawnedThieves)
        {
            if (thief == null || th != thief)
            {
                th.RemoveItemFromScannedItemsList(item);
            }
        }
    }

    /// <summary>
    /// A null spawnPos means a random entry point. Callers must set IsGerobakThiefSpawned and add
    /// the result to spawnedThiefGerobak themselves.
    /// </summary>
    public GameObject SpawnGerobakThief(Transform spawnPos = null)
    {
        var prefab = gerobakThiefPrefabs[Random.Range(0, gerobakThiefPrefabs.Length)];
        if (spawnPos == null)
        {
            spawnPos = spawnPoints[Random.Range(0, spawnPoints.Length)];
        }       
        GameObject spawned = Instantiate(prefab, spawnPos.position, prefab.transform.rotation);
        spawned.GetComponent<ThiefGerobakNPCScript>().SetTarget(gerobakThiefTarget, gerobakThiefMuterTargets, spawnPos);

        return spawned;
    }

    /// <summary>
    /// Spawns at the fixed start position with no timer or gate check, and marks a gerobak thief as
    /// spawned, which also freezes the timed spawn in Update.
    /// </summary>
    public void SpawnGerobakThiefAtStart()
    {
        IsGerobakThiefSpawned = true;
        spawnedThiefGerobak.Add(SpawnGerobakThief(gerobakThiefSpawnPosAtStart).GetComponent<ThiefGerobakNPCScript>());
    }

    public void SpawnTuyul()
    {
        var idx = Random.Range(0, spawnPoints.Length);
        var spawnPoint = spawnPoints[idx];
        // Whichever tuyul prefab is picked spawns with the rotation of the first prefab in the
        // array.
        GameObject spawned = Instantiate(tuyulPrefab[Random.Range(0, tuyulPrefab.Length)], spawnPoint.position, tuyulPrefab[0].transform.rotation);
        spawned.GetComponent<NPCTuyulScript>().SetTarget(tuyulTarget, spawnPoint);

        spawnedTuyul.Add(spawned.GetComponent<NPCTuyulScript>());
    }

    public void SpawnHantu()
    {
        var idx = Random.Range(0, spawnPoints.Length);
        var spawnPoint = spawnPoints[idx];

        GameObject spawned = Instantiate(hantuPrefab[Random.Range(0, hantuPrefab.Length)], spawnPoint.position, hantuPrefab[0].transform.rotation);
        // Hantu receive only the shared hantuTarget, not their entry point.
        spawned.GetComponent<HantuNPCScript>().SetTarget(hantuTarget);

        spawnedHantu.Add(spawned.GetComponent<HantuNPCScript>());
    }

    /// <summary>
    /// Does nothing at the cap or in a tutorial. Otherwise it rolls lalatSpawnChance out of 100 and
    /// sends one lalat from a random lalat spawn point toward targetCustomer.
    /// </summary>
    public void SpawnLalat(CustomerNPCScript targetCustomer)
    {
        if (CurrLalatSpawned < maxLalatSpawned && !SceneInstance<GameManager>.Instance.isInTutorial)
        {
            if (Random.Range(0, 100) < lalatSpawnChance)
            {
                var prefab = lalatPrefabs[Random.Range(0, lalatPrefabs.Length)];
                var lalat = Instantiate(prefab, GetRandomSpawnPointLalat().position, Quaternion.identity);
                LalatNPCScript script = lalat.GetComponent<LalatNPCScript>();
                script.SetTarget(targetCustomer);
                CurrLalatSpawned++;
            }           
        }
    }
    private Transform GetRandomSpawnPointLalat()
    {
        return lalatSpawnPoints[Random.Range(0, lalatSpawnPoints.Length)];
    }

    /// <summary>
    /// Sends tracked obstacles away: gerobak thieves (only while the flag is set) and tuyul through
    /// Exit, hantu through ReduceHealth(100). Copies are iterated so the foreach loops don't throw
    /// if these calls remove list entries, and null checks skip destroyed objects. Neither the
    /// lists nor the flag are reset here.
    /// </summary>
    public void AllObstaclesExit()
    {
        if (IsGerobakThiefSpawned)
        {
            var spawnedThiefArray = spawnedThiefGerobak.ToArray();
            foreach (var te in spawnedThiefArray)
            {
                if (te != null)
                {
                    te.Exit();
                }
            }
        }
        
        var spawnedTuyulArray = spawnedTuyul.ToArray();
        foreach (var te in spawnedTuyulArray)
        {
            if (te != null)
            {
                te.Exit();
            }
        }

        var spawnedHantuArray = spawnedHantu.ToArray();
        foreach (var te in spawnedHantuArray)
        {
            if (te != null)
            {
                te.GetComponent<HealthController>().ReduceHealth(100);
            }
        }
    }
}

/// <summary>
/// Inspector entry for one customer type. SpawnCustomer filters on minRating and on
/// canSpawnAllTheTime or spawnTime, then copies the remaining settings onto the spawned customer.
/// </summary>
[System.Serializable]
public class RatingBasedCustomer
{
    [Tooltip("Editor Only")]
    [SerializeField]
    private string customerName;
    public float minRating;
    public GameObject[] customerPrefab;
    public MenuMakananData[] menus;
    [Header("Kabur")]
    public float kaburChance;
    public float kaburMoveSpeed;
    [Header("Rating")]
    public float[] ratingDown;
    public float[] ratingUp;
    /// <summary>
    /// x is the start and y the end of the window tested in SpawnCustomer; it is read only when
    /// canSpawnAllTheTime is false.
    /// </summary>
    public Vector2 spawnTime;
    [Header("Wait + Eat Duration")]
    public float eatDuration = 30f;
    public float waitDuration = 60f;
    [Header("Rating App")]
    public string[] customerTypeName = new string[2];
    [Header("Drink")]
    public float orderBeverageChance = 25f;
    public float payDrinkMultiplier = 1;
    public BuildSystem.BuildItem[] beverageDatas = new BuildSystem.BuildItem[3];
    [Header("Time")]
    public bool canSpawnAllTheTime = true;
}
