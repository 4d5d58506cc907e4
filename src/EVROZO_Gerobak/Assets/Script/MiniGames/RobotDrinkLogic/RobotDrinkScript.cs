/*
 * Drives a hired drink-serving robot in a Unity scene as a small state machine: a customer with a
 * matching stocked drink sends it running over, it hands the drink over, then it walks back to a
 * resting pose. The currentState setter applies each state's side effects (navigation agent,
 * animation, sound, which items the player may hand over, battery drain), and Update picks the
 * next state each frame. Battery time and per-kind drink counts sit in the shared RobotData, which
 * PutItem fills and GiveDrink and the battery coroutine use up. SetRobotItem must run before any
 * non-None state is set, because the setter reads robotItem and currentRobotData.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using BuildSystem;
using System.Linq;

public class RobotDrinkScript : KaryawanScript
{
    /// <summary>
    /// Backing field; only the setter below applies a state's side effects, so code should assign
    /// currentState rather than _state.
    /// </summary>
    private SatpamState _state;
    public SatpamState currentState
    {
        get
        {
            return _state;
        }
        set
        {
            _state = value;

            // Any state other than None rebuilds the accepted item list from the current battery
            // and drink levels; None clears it.
            if (currentState != SatpamState.None)
            {
                SetAcceptItem();
            }
            else
            {
                DisableAcceptItem();
            }

            // Resting states stop walking and the battery coroutine, so battery only drains while
            // the robot is out serving (RunToBomber, HitBomber, WalkBack).
            if (_state == SatpamState.Idle || _state == SatpamState.Unpaid || _state == SatpamState.None)
            {
                if (_state == SatpamState.Idle)
                {
                    nmAgent.enabled = false;
                }

                anim.SetFloat("speed", 0);
                if (itemBatteryRoutine != null) StopCoroutine(itemBatteryRoutine);
                itemBatteryRoutine = null;

                sfx.Stop();
            }
            else if (_state == SatpamState.RunToBomber)
            {
                nmAgent.enabled = true;

                anim.SetFloat("speed", 1);
                if (!sfx.isPlaying) sfx.Play();
                // Starts battery drain if there is battery left and no drain coroutine is already
                // running.
                SetTimer();
            }
            else if (_state == SatpamState.WalkBack)
            {
                nmAgent.enabled = true;

                anim.SetFloat("speed", 1);
                if (!sfx.isPlaying) sfx.Play();
            }
            else if (_state == SatpamState.HitBomber)
            {
                // While handing over a drink the robot takes no items, and the agent is off so it
                // stays in place.
                DisableAcceptItem();

                nmAgent.enabled = false;

                anim.SetTrigger("GiveDrink");
                sfx.Stop();
            }
        }
    }

    private RobotData currentRobotData;
    public RobotData RobotData
    {
        set
        {
            currentRobotData = value;
        }
        get
        {
            return currentRobotData;
        }
    }
    [Header("Robot Data")]
    [Header("Set max duration battery from multiple max drink")]
    public float mpyDurationBattery = 100f;
    /// <summary>
    /// Scratch list that SetAcceptItem rebuilds and copies into itemScript.buildItems.
    /// </summary>
    private List<BuildItem> tempBuildItem = new List<BuildItem>();
    [HideInInspector] public RobotItem robotItem;
    [Header("Gaji")]
    public bool isMainMenu = false;
    /// <summary>
    /// Catalog of drinks the robot can carry; RobotData.drinkItems keeps one counter per itemID
    /// found here.
    /// </summary>
    public BuildItem[] drinkItemData;
    public BuildItem[] batteryItemData;

    [Header("Robot Drink description")]
    public InteractionDescription interactionBattery;
    public InteractionDescription interactionDrink;

    [Header("UI Robot Drink")]
    public NPCIconData robotDrinkIcon;
    /// <summary>
    /// Text queued once when the robot runs out of drinks, until a new drink is put in.
    /// </summary>
    public string[] drinkEmptyPopUpText;
    public GameObject canvasRobot;
    public GameObject drinkIcon;
    public Image durationBatteryIndicator;
    public Transform drinkImageContent;
    public GameObject drinkImagePrefab;

    [Header("Effect Robot Drink")]
    public ParticleSystem batteryParticle;
    public ParticleSystem drinkParticle;

    #region PrivateVariable
    private GenericGiveItemScript itemScript;

    /// <summary>
    /// Handle of the running BatteryActivation coroutine, or null; SetTimer checks it so only one
    /// drain runs at a time.
    /// </summary>
    private Coroutine itemBatteryRoutine;

    /// <summary>
    /// Customer currently chosen for service; CheckAvailableDrink sets it, CanWorking and
    /// RemoveTargetRobot clear it.
    /// </summary>
    private Transform targetCustomerNPC;
    private CustomerNPCScript currtargetCustomerNPC;

    /// <summary>
    /// Customers in range, added and removed through AddTargetRobot and RemoveTargetRobot; searched
    /// in insertion order.
    /// </summary>
    private List<Transform> targetCustomers = new List<Transform>();
    /// <summary>
    /// Pool of drink icons; entries are hidden and reused, never destroyed.
    /// </summary>
    private List<DrinkItemUI> drinkItemUIList = new List<DrinkItemUI>();
    /// <summary>
    /// Set after the empty-drink popup is queued so it is not repeated every frame.
    /// </summary>
    private bool popupEmptyDrink = false;
    #endregion

    #region Appearance
    [Header("Appearance")]
    public SkinnedMeshRenderer mesh;
    /// <summary>
    /// Slot in the mesh's material array swapped between materialOn and materialOff.
    /// </summary>
    public int materialIdxToChange;
    public Material materialOn;
    public Material materialOff;
    #endregion

    void Awake()
    {
        itemScript = GetComponent<GenericGiveItemScript>();
        // On the main menu the robot goes straight to Idle.
        if (isMainMenu) currentState = SatpamState.Idle;

        canvasReaction.SetActive(false);
        canvasRobot.SetActive(false);
    }
    public void SetRobotItem(float currentCapacity,RobotData robotData)
    {
        
        // Maximum battery scales with drink capacity through mpyDurationBattery; the data is then
        // loaded and the bar redrawn.
        robotItem = new RobotItem();
        this.robotItem.maximumDrink = currentCapacity;
        this.robotItem.maximumDurationBattery = currentCapacity * mpyDurationBattery;
        LoadRobotDrinkData(robotData);
        UpdateBatteryDurationBar();
    }
    /// <summary>
    /// Takes saved data, or a fresh RobotData when null, and makes sure drinkItems has a zero
    /// counter for each catalog drink.
    /// </summary>
    public void LoadRobotDrinkData(RobotData robotData)
    {
        if (robotData == null)
        {
            currentRobotData = new RobotData();
        }
        else
        {
            currentRobotData = robotData;
        }

        // With no saved counters, one entry per catalog drink is built in catalog order, each with
        // zero drinks.
        if (currentRobotData.drinkItems == null || currentRobotData.drinkItems.Length < 1)
        {
            currentRobotData.drinkItems = new DrinkItem[drinkItemData.Length];

            for (int i = 0; i < currentRobotData.drinkItems.Length; i++)
            {
                currentRobotData.drinkItems[i] = new DrinkItem { id = drinkItemData[i].itemID, totalDrink = 0 };
            }
        }
        // When the lengths differ, catalog drinks missing from the save are appended with zero;
        // e.g. 2 saved counters and 3 catalog drinks add the third. Saved entries not in the
        // catalog stay, and lengths that match skip this check.
        if (currentRobotData.drinkItems.Length != drinkItemData.Length)
        {
            foreach (BuildItem buildItem in drinkItemData)
            {
                bool itemAvailable = false;
                foreach (DrinkItem drink in currentRobotData.drinkItems)
                {
                    if (buildItem.itemID == drink.id)
                    {
                        itemAvailable = true;
                        break;
                    }
                }
                if (itemAvailable == false)
                {
                    DrinkItem newDrink = new DrinkItem { id = buildItem.itemID, totalDrink = 0 };
                    currentRobotData.drinkItems = currentRobotData.drinkItems.Concat(new[] { newDrink }).ToArray();
                }
            }
        }
        this.RobotData = currentRobotData;
        UpdateDrinkUI();
    }
    private void Update()
    {
        // Only acts once the robot holds a state; timerPay, when above zero, means paid time is
        // left.
        if(currentState != SatpamState.None)
        {
            if (timerPay > 0)
            {
                canvasRobot.SetActive(true);
                if (!isMainMenu && isWorkTime)
                {
                    // Paid time only counts down during work time and never on the main menu.
                    timerPay -= Time.deltaTime;
                }

                if (currentState == SatpamState.Idle)
                {
                    if (CanWorking())
                    {
                        currentState = SatpamState.RunToBomber;
                    }
                }
                else if (currentState == SatpamState.RunToBomber)
                {
                    if (targetCustomerNPC != null)
                    {
                        nmAgent.SetDestination(targetCustomerNPC.position);
                        nmAgent.speed = runSpeed;

                        // Distance is taken on the XZ plane, so height differences between robot
                        // and customer do not block arrival.
                        if (Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(targetCustomerNPC.position.x, 0, targetCustomerNPC.position.z)) < (targetMinDist))
                        {
                            currentState = SatpamState.HitBomber; //berlari bertemu pengunjung
                        }
                    }
                    else
                    {
                        currentState = SatpamState.WalkBack; //berlari gagal bertemu pengunjung
                    }
                }
                else if (currentState == SatpamState.HitBomber)
                {
                    if (targetCustomerNPC != null)
                    {
                        // Turns only about the vertical axis by keeping the robot's own height in
                        // the look target.
                        transform.LookAt(new Vector3(targetCustomerNPC.transform.position.x, transform.position.y, targetCustomerNPC.transform.position.z));
                    }
                    else
                    {
                        currentState = SatpamState.WalkBack;
                    }
                }
                else if (currentState == SatpamState.WalkBack)
                {
                    // On the way back the robot checks every frame for new work and may turn to
                    // another customer before reaching home.
                    if (CanWorking())
                    {
                        currentState = SatpamState.RunToBomber;
                    }
                    else if (isWorkTime)
                    {
                        nmAgent.SetDestination(idlePos.position);
                        nmAgent.speed = walkSpeed;


                        // Within 0.25 units the agent stops being used; the tween then slides the
                        // robot to the exact pose, as Idle turns the agent off.
                        if (Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(idlePos.position.x, 0, idlePos.position.z)) < 0.25f)
                        {
                            currentState = SatpamState.Idle;

                            LeanTween.move(gameObject, idlePos.position, tweenToIdlePosDur).setEaseInOutSine();
                            LeanTween.rotate(gameObject, idlePos.rotation.eulerAngles, tweenToIdlePosDur).setEaseInOutSine();
                        }
                    }
                    else
                    {
                        nmAgent.SetDestination(outOfTownPos.position);
                        nmAgent.speed = walkSpeed;


                        if (Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(outOfTownPos.position.x, 0, outOfTownPos.position.z)) < 0.25f)
                        {
                            currentState = SatpamState.Idle;

                            LeanTween.move(gameObject, outOfTownPos.position, tweenToIdlePosDur).setEaseInOutSine();
                            LeanTween.rotate(gameObject, outOfTownPos.rotation.eulerAngles, tweenToIdlePosDur).setEaseInOutSine();
                        }
                    }
                }
            }
            else if (timerPay <= 0)
            {
                // With paid time used up, robots that are out head home (the idle spot in work
                // time, out of town otherwise) and turn Unpaid on arrival; one already Idle turns
                // Unpaid at once.
                if (currentState == SatpamState.RunToBomber || currentState == SatpamState.HitBomber || currentState == SatpamState.WalkBack)
                {
                    if (isWorkTime)
                    {
                        nmAgent.SetDestination(idlePos.position);
                        nmAgent.speed = walkSpeed;

                        if (Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(idlePos.position.x, 0, idlePos.position.z)) < 0.25f)
                        {
                            currentState = SatpamState.Unpaid;

                            LeanTween.move(gameObject, idlePos.position, tweenToIdlePosDur).setEaseInOutSine();
                            LeanTween.rotate(gameObject, idlePos.rotation.eulerAngles, tweenToIdlePosDur).setEaseInOutSine();
                        }
                    }
                    else
                    {
                        nmAgent.SetDestination(outOfTownPos.position);
                        nmAgent.speed = walkSpeed;

                        if (Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(outOfTownPos.position.x, 0, outOfTownPos.position.z)) < 0.25f)
                        {
                            currentState = SatpamState.Unpaid;

                            LeanTween.move(gameObject, outOfTownPos.position, tweenToIdlePosDur).setEaseInOutSine();
                            LeanTween.rotate(gameObject, outOfTownPos.rotation.eulerAngles, tweenToIdlePosDur).setEaseInOutSine();
                        }
                    }
                }
                else if (currentState == SatpamState.Idle)
                {
                    currentState = SatpamState.Unpaid;
                }
                canvasReaction.SetActive(true);
            }
        }
        
    }

    /// <summary>
    /// Lets the player hand over batteries only while battery is below maximum, and drinks only
    /// while the drink count is below maximum. When both apply, the drink interaction text is set
    /// last and wins. With both full the array is empty and interaction stays off.
    /// </summary>
    private void SetAcceptItem()
    {
        itemScript.isInteractable = false;
        drinkIcon.SetActive(false);
        tempBuildItem = new List<BuildItem>();

        if (currentRobotData.currentBatteryDuration < robotItem.maximumDurationBattery)
        {
            tempBuildItem.AddRange(batteryItemData);
            SetInteraction(interactionBattery);
        }

        if (currentRobotData.currentDrink < robotItem.maximumDrink)
        {
            tempBuildItem.AddRange(drinkItemData);
            SetInteraction(interactionDrink);
            drinkIcon.SetActive(true);
        }

        itemScript.buildItems = tempBuildItem.ToArray();

        if (itemScript.buildItems != null && itemScript.buildItems.Length > 0)
        {
            itemScript.isInteractable = true;
        }
    }
    /// <summary>
    /// Clears accepted items so the player cannot hand anything over.
    /// </summary>
    private void DisableAcceptItem()
    {
        itemScript.buildItems = null;
        itemScript.isInteractable = false;
        drinkIcon.SetActive(false);
    }
    /// <summary>
    /// Adds or removes one drink of the given id, writes the entry back into its slot and refreshes
    /// the icons; an unknown id changes nothing.
    /// </summary>
    private void SetDrinkItem(string drinkId, bool add)
    {
        DrinkItem drinkToProcess = System.Array.Find(currentRobotData.drinkItems, x => x.id == drinkId);

        if (drinkToProcess != null)
        {
            if (add)
            {
                drinkToProcess.totalDrink += 1;
            }
            else
            {
                drinkToProcess.totalDrink -= 1;
            }

            for (int i = 0; i < currentRobotData.drinkItems.Length; i++)
            {
                if (drinkToProcess.id == currentRobotData.drinkItems[i].id)
                {
                    currentRobotData.drinkItems[i] = drinkToProcess;
                    UpdateDrinkUI();
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Hides every pooled icon, then shows one per drink with a positive count and a catalog entry,
    /// in drinkItems order. Pooled icons are reused first; e.g. 3 pooled and 4 stocked drinks reuse
    /// 3 and create 1.
    /// </summary>
    private void UpdateDrinkUI()
    {
        int idxUI = 0;
        foreach (DrinkItemUI item in drinkItemUIList)
        {
            item.gameObject.SetActive(false);
        }

        foreach (DrinkItem drinkItem in currentRobotData.drinkItems)
        {
            if (drinkItem.totalDrink > 0)
            {
                BuildItem buildItem = System.Array.Find(drinkItemData, x => x.itemID == drinkItem.id);
                if (buildItem == null) continue;
                
                if (drinkItemUIList.Count > 0 && idxUI < drinkItemUIList.Count)
                {
                    drinkItemUIList[idxUI].gameObject.SetActive(true);
                    drinkItemUIList[idxUI].Init(buildItem.UiPicture, drinkItem.id, drinkItem.totalDrink);
                }
                else
                {
                    DrinkItemUI drinkItemUI = Instantiate(drinkImagePrefab, drinkImageContent).GetComponent<DrinkItemUI>();
                    drinkItemUI.Init(buildItem.UiPicture, drinkItem.id, drinkItem.totalDrink);

                    drinkItemUIList.Add(drinkItemUI);

                    // Forces the layout to place the new icon at once instead of on the next
                    // layout pass.
                    LayoutRebuilder.ForceRebuildLayoutImmediate(drinkImageContent.GetComponent<RectTransform>());
                }
                idxUI++;
            }
        }
    }
    /// <summary>
    /// Work needs battery above zero, at least one drink, and a customer wanting a drink kind in
    /// stock. The || stops early, so without battery or drinks no customer is searched; on any
    /// failure the target is cleared.
    /// </summary>
    private bool CanWorking()
    {
        var result = true;
        if (currentRobotData.currentBatteryDuration <= 0 || currentRobotData.currentDrink < 1 || CheckAvailableDrink() == false)
        {
            result = false;
            targetCustomerNPC = null;
            // The empty-drink popup appears only for lack of drinks, not for lack of battery or
            // customers, and only once until PutItem resets the flag.
            if (currentRobotData.currentDrink < 1 && popupEmptyDrink == false)
            {
                PopupTextData popupTextDrink = new PopupTextData(drinkEmptyPopUpText, robotDrinkIcon.iconNPC);
                Singleton<PopupTextManager>.Instance.AddTextToQueue(popupTextDrink, "Top Popup Text", PopupTextManager.BackgroundTemplate.None);
                popupEmptyDrink = true;
            }
        }
        return result;
    }
    /// <summary>
    /// Walks the customer list in order, setting targetCustomerNPC to each one, and returns true at
    /// the first whose beverage panel is active and whose ordered drink has a positive count. That
    /// customer stays the target; on false the fields hold the last one checked, which CanWorking
    /// then clears.
    /// </summary>
    private bool CheckAvailableDrink()
    {
        var result = false;
        if (targetCustomers.Count > 0)
        {
            foreach (Transform target in targetCustomers)
            {
                targetCustomerNPC = target;
                if (targetCustomerNPC != null)
                {
                    currtargetCustomerNPC = targetCustomerNPC.GetComponent<CustomerNPCScript>();
                }

                if (targetCustomerNPC != null && currtargetCustomerNPC.timerCanvas.beveragePanel.gameObject.activeInHierarchy)
                {
                    var itemBeverageID = currtargetCustomerNPC.currBeverageData.itemID;
                    foreach (DrinkItem drinkItem in currentRobotData.drinkItems)
                    {
                        if (drinkItem.id == itemBeverageID)
                        {
                            if(drinkItem.totalDrink <= 0)
                            {
                                // An in-range customer whose drink is out of stock is skipped and
                                // the search moves on.
                                break;
                            }
                            result = true;
                            break;
                        }
                    }
                    if (result)
                    {
                        break;
                    }
                }
            }
        }

        return result;
    }
    /// <summary>
    /// Serves only when the target still orders a drink not yet given: that drink kind and the
    /// total count each drop by one. Otherwise the target is dropped, which sends the robot back
    /// when no customers remain.
    /// </summary>
    public void GiveDrink()
    {
        if (targetCustomerNPC != null && currtargetCustomerNPC.isOrderBeverage == true && currtargetCustomerNPC.isGiveBeverage == false)
        {
            SetDrinkItem(currtargetCustomerNPC.currBeverageData.itemID, false);

            currtargetCustomerNPC?.AcceptDrink();


            currentRobotData.currentDrink--;
            this.RobotData = currentRobotData;
        }
        else
        {
            RemoveTargetRobot(targetCustomerNPC);
            this.RobotData = currentRobotData;
        }
    }

    public void PutItem(GameObject obj)
    {
        // Nothing is accepted before the robot is hired or once paid time is used up.
        if (currentState == SatpamState.None || timerPay <= 0) return;
        PickablesScript pickable = obj.GetComponent<PickablesScript>();

        if (pickable != null)
        {
            EntityEnumFlag enumFlag = pickable.GetComponent<EntityEnumFlag>();

            // The pickable's EntityEnum flags decide whether it is handled as a battery or a
            // beverage; other objects are ignored.
            if (enumFlag.EntityEnum.HasFlag(EntityEnum.Batere))
            {
                // Calculate TEMPORARY battery duration
                if (currentRobotData.currentBatteryDuration < robotItem.maximumDurationBattery)
                {
                    ItemAuraDurationIncreaseScript itemAura = pickable.GetComponent<ItemAuraDurationIncreaseScript>();
                    // E.g. maximum 300, current 250 and an increase of 100 give 350, clamped to
                    // 300; at the maximum the accepted list is rebuilt so batteries stop being
                    // taken.
                    currentRobotData.currentBatteryDuration += itemAura.durationIncrease;

                    if (currentRobotData.currentBatteryDuration >= robotItem.maximumDurationBattery)
                    {
                        currentRobotData.currentBatteryDuration = robotItem.maximumDurationBattery;

                        SetAcceptItem();
                    }
                    this.RobotData = currentRobotData;

                    UpdateBatteryDurationBar();
                    // The player's held object is released only when the battery was used.
                    GameManager.Instance?.playerScript.ReleaseHeldObj();
                }
            }
            else if (enumFlag.EntityEnum.HasFlag(EntityEnum.Beverage))
            {
                // Get drink items
                if (currentRobotData.currentDrink < robotItem.maximumDrink)
                {
                    // A new drink allows the empty-drink popup to show again later.
                    popupEmptyDrink = false;
                    currentRobotData.currentDrink += 1;

                    // At capacity the accepted list is rebuilt so drinks stop being taken; below
                    // it the list is left as is.
                    if (currentRobotData.currentDrink >= robotItem.maximumDrink)
                    {
                        currentRobotData.currentDrink = robotItem.maximumDrink;

                        SetAcceptItem();
                    }

                    // The total count and the per-kind counter both go up by one, keeping them in
                    // step for GiveDrink.
                    SetDrinkItem(pickable.itemToPlace.itemID, true);

                    this.RobotData = currentRobotData;
                    GameManager.Instance?.playerScript.ReleaseHeldObj();
                    drinkParticle.gameObject.SetActive(true);
                    drinkParticle.Play();
                }
            }
        }
    }
    private void SetTimer()
    {
        // Skipped with no battery left or when a drain is already running; the accepted list is
        // refreshed either way only when the drain starts.
        if (currentRobotData.currentBatteryDuration > 0 && itemBatteryRoutine == null)
        {
            itemBatteryRoutine = StartCoroutine(BatteryActivation());

            SetAcceptItem();
        }
    }
    private void UpdateBatteryDurationBar()
    {
        // Bar fill is the battery fraction, e.g. 150 of 300 gives 0.5.
        SetBatteryDurationBar(currentRobotData.currentBatteryDuration * (1f / robotItem.maximumDurationBattery));
    }
    private void SetBatteryDurationBar(float value)
    {
        durationBatteryIndicator.fillAmount = value;
    }

    protected virtual IEnumerator BatteryActivation()
    {
        // Waits for each physics step, so battery drops by Time.deltaTime per step while the robot
        // is out.
        YieldInstruction waiter = new WaitForFixedUpdate();

        // Runs until the battery goes below zero, then clamps it to exactly zero and clears its
        // own handle so SetTimer can start a new drain after a refill.
        while (currentRobotData.currentBatteryDuration >= 0)
        {
           currentRobotData.currentBatteryDuration -= Time.deltaTime;
           
           SetBatteryDurationBar(currentRobotData.currentBatteryDuration * (1f / robotItem.maximumDurationBattery));
           
           this.RobotData = currentRobotData;

            yield return waiter;
        }

        currentRobotData.currentBatteryDuration = 0;
        this.RobotData = currentRobotData;

        StopCoroutine(itemBatteryRoutine);
        itemBatteryRoutine = null;
    }
    public void AddTargetRobot(Transform target)
    {
        // Duplicates are ignored, so each customer appears once in the list.
        if (!targetCustomers.Contains(target)) targetCustomers.Add(target);
    }
    public void RemoveTargetRobot(Transform target)
    {
        // Compares GameObject names, so any object with the same name as the current target clears
        // it too.
        if (targetCustomerNPC != null && targetCustomerNPC.gameObject.name == target.gameObject.name)
        {
            targetCustomerNPC = null;
        }

        targetCustomers.Remove(target);

        // An empty list sends a working robot home; None and Unpaid are left alone.
        if (targetCustomers.Count == 0 && currentState != SatpamState.None && currentState != SatpamState.Unpaid)
        {
            currentState = SatpamState.WalkBack;
        }
    }

    /// <summary>
    /// Ends work time; a resting robot walks off, and because isWorkTime is now false, Update sends
    /// it to outOfTownPos.
    /// </summary>
    public override void DoneWorkTime()
    {
        if (currentState != SatpamState.None)
        {
            isWorkTime = false;

            if (currentState == SatpamState.Idle || currentState == SatpamState.Unpaid)
            {
                currentState = SatpamState.WalkBack;
            }
        }
    }

    public override void Paid()
    {
        // Payment only moves an Unpaid robot back to Idle; other states are left as they are.
        if (currentState == SatpamState.Unpaid)
        {
            currentState = SatpamState.Idle;
        }
    }
    public override void SetHireAfterQuest()
    {
        // Unlocks this worker through the scene's GajiSceneInstance, then starts work time and
        // walks to the idle spot.
        SceneInstance<GajiSceneInstance>.Instance.UnlockKaryawan(this);

        isWorkTime = true;
        currentState = SatpamState.WalkBack;
    }
    public override void SetHiredAtStart()
    {
        // Idle first, then placement waits until the gerobak reports it is initialized so its
        // work-time flag can be read.
        currentState = SatpamState.Idle;

        StartCoroutine(WaitGerobakInitialize());
    }

    IEnumerator WaitGerobakInitialize()
    {
        yield return new WaitUntil(() => GameManager.Instance.gerobak.IsInitialized);

        SetSpawnPos(GameManager.Instance.gerobak.isWorkTime);
    }

    /// <summary>
    /// Teleports to the idle pose in work time or out of town otherwise, and enables interaction;
    /// has no effect before hiring.
    /// </summary>
    public override void SetSpawnPos(bool isWorkTime)
    {
        if (currentState != SatpamState.None)
        {
            this.isWorkTime = isWorkTime;

            if (isWorkTime)
            {
                transform.position = idlePos.position;
                transform.rotation = idlePos.rotation;
            }
            else
            {
                transform.position = outOfTownPos.position;
                transform.rotation = outOfTownPos.rotation;
            }

            itemScript.isInteractable = true;
        }
    }
    /// <summary>
    /// Mirror of DoneWorkTime: a resting robot walks to the idle spot, since isWorkTime is now
    /// true.
    /// </summary>
    public override void StartWorkTime()
    {
        Debug.Log("start work tine" + currentState.ToString());
        if (currentState != SatpamState.None)
        {
            isWorkTime = true;

            if (currentState == SatpamState.Idle || currentState == SatpamState.Unpaid)
            {
                currentState = SatpamState.WalkBack;
            }
        }
    }
    /// <summary>
    /// Copies both the English and the Indonesian-keyed interaction names onto the item script.
    /// </summary>
    public void SetInteraction(InteractionDescription interactionDescription)
    {
        itemScript.interactionNameEn = interactionDescription.interactionNameEn;
        itemScript.interactionNameId = interactionDescription.interactionNameId;
    }

    public void SetVisualRobotOn(bool isOn)
    {
        if(isOn)
        {
            // Renderer.materials returns a copy of the array, so the changed array must be
            // assigned back for the swap to show.
            var temp = mesh.materials;
            temp[materialIdxToChange] = materialOn;
            mesh.materials = temp;
            anim.SetBool("isOn", true);
        }
        else
        {
            var temp = mesh.materials;
            temp[materialIdxToChange] = materialOff;
            mesh.materials = temp;
            anim.SetBool("isOn", false);
        }
    }
}
