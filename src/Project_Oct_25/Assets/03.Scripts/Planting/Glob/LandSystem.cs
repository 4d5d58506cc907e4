/*
 * Runs one planting plot as a state machine: a held seed plants it, watering cans fill its thirst,
 * and two coroutines grow the plant while water lasts until it reaches Plant100 and can be
 * harvested. Land is the saved record, and each change is pushed through the Land setter, which
 * reapplies State and refreshes the model, bars, tag, prompt and offered items. SetTimer is where
 * both coroutines start: growth needs the thirst drain running, and when thirst hits zero both
 * stop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Firebase.Database;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

[Serializable]
public class InteractionDescription
{
    public string interactionNameEn;
    public string interactionNameId;
}

public class LandSystem : InteractableRaycastBaseClass
{
    private PlantState _state;

    private Land currentLand;
    private PlantSystem currentPlantData;

    [Header("Plant description")]
    public InteractionDescription interactionPlant;
    public InteractionDescription interactionWater;
    public InteractionDescription interactionHarvest;

    [Header("Plant type list ")]
    public PlantSystem[] plantSystems;
    public Transform spawnResultPosition;
    
    [Header("UI Land")]
    public GameObject durationCanvas;
    public GameObject waterIcon;
    public Image durationBarIndicator;
    public Image thristBarIndicator;

    [Header("Effect Land")] 
    public ParticleSystem tanamParticle;
    public AudioClip tanamSound;
    public ParticleSystem siramParticle;
    public AudioClip siramSound;
    public ParticleSystem panenParticle;
    public AudioClip panenSound;

    /// <summary>
    /// These arrays are fed to GenericGiveItemScript.buildItems: seeds while the plot is empty,
    /// water items while it grows, and none once it is ripe.
    /// </summary>
    [Header("Data List")] public BuildSystem.BuildItem[] seedItemData;
    public BuildSystem.BuildItem[] waterItemData;

    private GenericGiveItemScript itemScript;
    private AudioSource _audio;
    
    public PlantState State
    {
        get => _state;
        set
        {
            _state = value;
            // The state is mirrored into the saved record, so currentLand must be set first, which
            // LoadLandData ensures.
            Land.currentState = (int)_state;

            PlantItem?.InitPlantModel((int)_state);
            // The tag is cleared on every change and set again only for Plant100, so harvest
            // raycasts hit ripe plots alone.
            gameObject.tag = "Untagged";
            
            // An empty or ripe plot has no timers, so the bars and the stored thirst and duration
            // are zeroed here, which also clears a plot after harvest.
            if (_state == PlantState.Empty || _state == PlantState.Plant100)
            {
                durationCanvas.SetActive(false);
                waterIcon.SetActive(false);
                SetThristBar(0);
                SetDurationBar(0);
                Land.currentThrist = Land.currentDuration = 0;
            }
            else
            {
                durationCanvas.SetActive(true);
                waterIcon.SetActive(true);
            }

            if (_state == PlantState.Empty)
            {
                itemScript.buildItems = seedItemData;
                SetInteraction(interactionPlant);
            }
            else if (_state == PlantState.Plant100)
            {
                itemScript.buildItems = new BuildSystem.BuildItem[0];
                gameObject.tag = "InteractableRaycast";
                SetInteraction(interactionHarvest);
            }
            else
            {
                itemScript.buildItems = waterItemData;
                SetInteraction(interactionWater);
            }
        }
    }
    
    /// <summary>
    /// Assigning Land, even the same object, re-derives State, so the code mutates currentLand and
    /// then reassigns it to refresh everything State drives.
    /// </summary>
    public Land Land
    {
        get => currentLand;
        set
        {
            currentLand = value;
            State = (PlantState)currentLand.currentState;
        }
    }
    
    public PlantSystem PlantItem
    {
        get => currentPlantData;
        set => currentPlantData = value;
    }

    void Awake()
    {
        _audio = GetComponent<AudioSource>();
        itemScript = GetComponent<GenericGiveItemScript>();
    }
    
    public void InitSeedData(SeedItemData data)
    {
        SetPlant(data.itemID);
        currentLand.seedID = PlantItem.seedItemData.itemID;
    }

    /// <summary>
    /// A null record means no save exists, so a fresh Empty land keyed by landId is made. A saved
    /// record with a seedID restores its plant model and restarts the coroutines its thirst and
    /// duration allow.
    /// </summary>
    public void LoadLandData(Land landData, string landId)
    {
        if (landData == null)
        {
            currentLand = new Land();
            currentLand.itemID = landId;
            currentLand.currentState = (int)PlantState.Empty;
        }
        else
        {
            currentLand = landData;
            if(!string.IsNullOrEmpty(landData.seedID))
            {
                SetPlant(landData.seedID);
                SetTimer();
            }
        }
        
        Land = currentLand;
    }
    
    /// <summary>
    /// Only pickables with an EntityEnumFlag react. A Seed on an empty plot plants it, and a
    /// Beverage on a growing plot waters it while thirst is below the seed's maximum. Anything else
    /// stays held and changes nothing.
    /// </summary>
    public void PlantingItem(GameObject obj)
    {
        PickablesScript pickableItem = obj.GetComponent<PickablesScript>();

        if (pickableItem != null)
        {
            EntityEnumFlag entityFlag = pickableItem.GetComponent<EntityEnumFlag>();
            
            if (State == PlantState.Empty)
            {
                if (entityFlag.EntityEnum.HasFlag(EntityEnum.Seed))
                {

                    PickableSeedScript seed =   pickableItem.GetComponent<PickableSeedScript>();
                    InitSeedData(seed.seedItemData);
                    
                    // This moves the plot from Empty to the first growth state. Thirst is still
                    // zero here, so SetTimer only refreshes the bars until the plot is watered.
                    currentLand.currentState++;
                    Land = currentLand;

                    SetTimer();
                
                    SceneInstance<GameManager>.Instance?.playerScript.ReleaseHeldObj("");                
                
                    PlaySFX(tanamSound);
                    
                    tanamParticle.gameObject.SetActive(true);
                    tanamParticle.Play();
                
                }
            }
            else
            {
                if(State != PlantState.Plant100)
                {
                    if(entityFlag.EntityEnum.HasFlag(EntityEnum.Beverage))
                    {
                        if (Land.currentThrist < PlantItem.seedItemData.maxThrist)
                        {
                            WaterCan waterCan = pickableItem.GetComponent<WaterCan>();
                            // The can's amount is added and then clamped: with maxThrist 20,
                            // thirst 15 and a can worth 10, thirst ends at 20, not 25.
                            currentLand.currentThrist += waterCan.thrist;
                                       
                            if (currentLand.currentThrist > PlantItem.seedItemData.maxThrist)
                            {
                                currentLand.currentThrist = PlantItem.seedItemData.maxThrist;
                            }
                            
                            SetTimer();
                        
                            SceneInstance<GameManager>.Instance?.playerScript.ReleaseHeldObj("");                
                        
                            PlaySFX(siramSound);
                            
                            siramParticle.gameObject.SetActive(true);
                            siramParticle.Play();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The value is a fraction of maxThrist, so 0.5 with maxThrist 20 adds 10 before clamping.
    /// Plots with no planted seed are skipped.
    /// </summary>
    public void AddThirst(float value)
    {
        if (PlantItem == null)
        {
            return;
        }
        
        currentLand.currentThrist += value * PlantItem.seedItemData.maxThrist;

        if (currentLand.currentThrist > PlantItem.seedItemData.maxThrist)
        {
            currentLand.currentThrist = PlantItem.seedItemData.maxThrist;
        }
        
        SetTimer();
    }
    
    private void SetPlant(string seedID)
    {
        PlantItem = Array.Find(plantSystems, x => x.seedItemData.itemID == seedID);
        foreach (var item in plantSystems)
        {
            item.gameObject.SetActive(false);
        }

        PlantItem.gameObject.SetActive(true);
    }

    private void SetDurationBar(float value)
    {
        durationBarIndicator.fillAmount = value;
    }

    /// <summary>
    /// The thirst routine starts first so the growth check sees a non-null itemWaterRoutine in the
    /// same call. Growth never starts without water or once duration reaches maxDuration.
    /// </summary>
    private void SetTimer()
    {
        SetThristBar(currentLand.currentThrist * (1/ PlantItem.seedItemData.maxThrist));
        SetDurationBar(currentLand.currentDuration * (1/PlantItem.seedItemData.maxDuration));
        if (currentLand.currentThrist > 0 && itemWaterRoutine == null)
        {
            itemWaterRoutine = StartCoroutine(ThristActivation());
        }

        if (currentLand.currentDuration < PlantItem.seedItemData.maxDuration && itemWaterRoutine != null && itemPlantingRoutine == null)
        {
            itemPlantingRoutine = StartCoroutine(PlantActivation());
        }
    }

    private void SetThristBar(float value)
    {
        thristBarIndicator.fillAmount = value;
    }

    /// <summary>
    /// This runs only on a ripe plot. It spawns the seed's result prefab at the spawn point under
    /// the pickable items parent, then resets the record to an empty, seedless plot.
    /// </summary>
    public override void Interact()
    {
        base.Interact();
        if (State == PlantState.Plant100)
        {
            Instantiate(PlantItem.seedItemData.resultPrefab, spawnResultPosition.position, spawnResultPosition.rotation).transform.parent = SceneInstance<GameManager>.Instance.pickableItemsParent;

            currentLand.seedID = String.Empty;
            currentLand.currentState = (int)PlantState.Empty;
            currentLand.currentThrist = currentLand.currentDuration = 0;

            Land = currentLand;
            
            PlaySFX(panenSound);
            
            panenParticle.gameObject.SetActive(true);
            panenParticle.Play();
        }
    }

    /// <summary>
    /// Both language names are copied to the give-item script and to this object's own fields, so
    /// both show the same prompt.
    /// </summary>
    void SetInteraction(InteractionDescription interactionDescription)
    {
        itemScript.interactionNameEn = interactionDescription.interactionNameEn;
        itemScript.interactionNameId = interactionDescription.interactionNameId;
        interactionNameEn = interactionDescription.interactionNameEn;
        interactionNameId = interactionDescription.interactionNameId;   
    }

    void PlaySFX(AudioClip clip)
    {
        _audio.Stop();
        _audio.clip = clip;
        _audio.Play();
    }

    protected Coroutine itemPlantingRoutine;
    protected Coroutine itemWaterRoutine;

    /// <summary>
    /// Duration grows by Time.deltaTime each fixed step, and the stage advances past (currentState
    /// + 1) × maxDuration / maxStep. With maxDuration 50 and maxStep 5, state 1 becomes 2 at 20
    /// seconds. At most one stage is gained per step, and the stage stops at maxStep.
    /// </summary>
    protected virtual IEnumerator PlantActivation()
    {
        WaitForFixedUpdate waiter = new WaitForFixedUpdate();
        while (currentLand.currentDuration < PlantItem.seedItemData.maxDuration)
        {
            currentLand.currentDuration += Time.deltaTime;
            SetDurationBar(currentLand.currentDuration * ( 1/PlantItem.seedItemData.maxDuration));

            float step =  (currentLand.currentState + 1) * (PlantItem.seedItemData.maxDuration / PlantItem.seedItemData.maxStep);
            if (currentLand.currentDuration >= step && currentLand.currentState < PlantItem.seedItemData.maxStep)
            {
                currentLand.currentState++;
            }
            
            Land = currentLand;
            yield return waiter;
        }
        
        // Setting Plant100 zeroes thirst and duration through State, and StopAllCoroutines also
        // ends the thirst drain.
        itemPlantingRoutine = itemWaterRoutine = null;
        currentLand.currentState = (int)PlantState.Plant100;
        Land = currentLand;
        
        StopAllCoroutines();
    }

    /// <summary>
    /// Thirst drains by Time.deltaTime each fixed step, so a can's thirst value acts as seconds of
    /// watering.
    /// </summary>
    protected virtual IEnumerator ThristActivation()
    {
        WaitForFixedUpdate waiter = new WaitForFixedUpdate();
        
        while (currentLand.currentThrist > 0)
        {
            currentLand.currentThrist -= Time.deltaTime;
            SetThristBar(currentLand.currentThrist * (1/ PlantItem.seedItemData.maxThrist));

            Land = currentLand;
            yield return waiter;
        }
        
        // Stopping all coroutines halts growth too, while duration is kept, so the next watering's
        // SetTimer resumes growth where it stopped.
        itemPlantingRoutine = itemWaterRoutine = null;
        Land = currentLand;
        
        StopAllCoroutines();
    }
}
