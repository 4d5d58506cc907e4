/*
 * Spawns at most one crate at a time at a random child position of this object. While currentCrate
 * is null, Update counts spawnTimer down. At zero it rolls spawnChance and resets the timer to a
 * random duration; on success, Spawn picks a prefab by the dropRate weights read in Start. The
 * spawned crate links back through its spawner field and clears currentCrate in Bomb, which
 * restarts the countdown.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrateSpawner : MonoBehaviour
{
    [Header("Every child's transform will be used as random spawn position")]
    public GameObject[] cratePrefabs;
    public float minSpawnDuration;
    public float maxSpawnDuration;
    public float spawnChance;
    [Header("Text")]
    public string[] popUpText = { "Something dropped from the sky?!", "Ada yang jatuh dari angkasa?!" };
    [Header("Runtime Variable")]

    public CrateScript currentCrate;
    public float spawnTimer;
    List<Transform> spawnPositions;
    List<CrateScript> cratesList;
    private void Start()
    {
        
        spawnTimer = Random.Range(minSpawnDuration, maxSpawnDuration);
        cratesList = new List<CrateScript>();
        foreach (var item in cratePrefabs)
        {
            // Entry i here matches cratePrefabs[i], which Spawn relies on when it instantiates by
            // the same index.
            cratesList.Add(item.GetComponentInChildren<CrateScript>());
        }
        spawnPositions = new List<Transform>();
        foreach (Transform child in transform)
        {
            spawnPositions.Add(child);
        }
    }
    // Update is called once per frame
    void Update()
    {
        if(currentCrate == null)
        {
            spawnTimer -= Time.deltaTime;

            if (spawnTimer <= 0f)
            {
                RollSpawnChance();
                // The timer restarts after every roll, whether or not a crate appeared.
                spawnTimer = Random.Range(minSpawnDuration, maxSpawnDuration);
            }

        }
       
    }

    void RollSpawnChance()
    {
        // A spawnChance of 0.3 passes for rolls up to 0.3, which is about 30% of rolls.
        if(Random.Range(0f,1f) <= spawnChance)
        {
            Spawn();
        }
    }

    void Spawn()
    {
        // Requires at least one child transform.
        int spawnPositionNum = Random.Range(0, spawnPositions.Count);
       
        int totalDropRate = 0;
        foreach (var item in cratesList)
        {
            totalDropRate += item.dropRate;
        }
        int rand = Random.Range(0, totalDropRate);
        for (int i = 0; i < cratesList.Count; i++)
        {
            CrateScript crate = cratesList[i];
            if (rand < crate.dropRate)
            {
                
                var crateContainer = Instantiate(cratePrefabs[i], spawnPositions[spawnPositionNum].position, Quaternion.identity).GetComponent<CrateScript>();
                crateContainer.transform.parent = SceneInstance<GameManager>.Instance.pickableItemsParent;
                crateContainer.gameObject.layer =  LayerMask.NameToLayer("Default");
                currentCrate = crateContainer;
                currentCrate.spawner = this;
                break;
            }
            else
            {
                rand -= crate.dropRate;
            }
        }

        // The popup and sound play even when no prefab matched, such as when every dropRate is 0.
        PopupTextData data = new PopupTextData(popUpText, null);
        Singleton<PopupTextManager>.Instance.AddTextToQueue(data, "Left Popup Text", PopupTextManager.BackgroundTemplate.None);
        Singleton<AudioManager>.Instance.PlaySFX("crateAirDrop");
    }

}
