/*
 * Runs a stall that cooks one serving at a time for queued customers, using up ingredient stocks
 * and gas, and a trigger component that switches its open/closed interaction. Customers join
 * through QueueCustomer, and CheckShouldCook decides whether cooking runs from the ready count,
 * the stolen flag, the pocong list and the stock. Update advances the timer, deducts stock and
 * gas, adds a ready serving and calls the matching customer. CheckTime, registered in Initialize
 * on the day-night timeChanged event, flips work time and sends the NPC home once nothing blocks
 * it. Stock and gas deliveries go through StockMasuk and GasMasuk, which clamp to the maximum and
 * re-check cooking.
 */
using Cinemachine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Start reads an AudioSource from this same object for the cooking sound, and most methods go
/// through the GameManager and StatsSceneInstance scene instances.
/// </summary>
public class GerobakSystem : MonoBehaviour
{   
    /// <summary>
    /// Filled in Awake with every child collider, inactive ones included, so SetGerobakColliders
    /// also reaches colliders on tier objects that are hidden.
    /// </summary>
    private List<Collider> gerobakColliders = new List<Collider>();
    [Header("Event")]
    public UnityEvent<StockType, float> onStockAdded = new UnityEvent<StockType, float>();
    [Header("Stock")]
    public BaksoStock[] baksoStocks;
    public StockStatusCanvasScript stockStatusCanvas;
    public string[] stockFullPopUpText;
    public string[] stockNotEnoughPopUpText;
    public NPCIconData tukangBaksoIcon;
    [Header("Gas")]
    public float gasUsedPerBakso;
    [SerializeField]
    private float _currGasAmount;
    /// <summary>
    /// Every assignment fires onCurrentGasChange, so one GasMasuk call that overflows fires it
    /// twice: once for the sum and once for the clamp.
    /// </summary>
    public float currGasAmount {
        get { return _currGasAmount; }
        set 
        { 
            _currGasAmount = value;
            onCurrentGasChange?.Invoke(_currGasAmount);
        }
    }
    [SerializeField]
    private float _maxGasAmount;
    /// <summary>
    /// The setter refreshes the gas visual before firing the event, and SetGasVisual indexes
    /// gasTierVisual by currentGerobakTier, so that array needs an entry for every tier in use.
    /// </summary>
    public float maxGasAmount
    {
        get { return _maxGasAmount; }
        set
        {
            _maxGasAmount = value;
            SetGasVisual();

            onMaxGasChange?.Invoke(_maxGasAmount);
        }
    }
    public UnityEvent<float> onCurrentGasChange;
    public UnityEvent<float> onMaxGasChange;
    public BaksoStockVisual[] gasTierVisual;
    public string[] gasFullPopUpText;
    public string[] gasNotEnoughPopUpText;

    [Header("Tukang Bakso")]
    public TukangBaksoNPCScript tukangBakso;
    [Header("Visual Tier Gerobak")]
    public int currentGerobakTier = 0;
    public GameObject[] gerobakTierGameobjects;

    [Header("Cooking")]
    public float cookingDur;
    /// <summary>
    /// Seconds spent on the current serving, compared against the stats instance's cooking speed
    /// value in Update.
    /// </summary>
    private float _timer;
    private bool _isCooking;
    /// <summary>
    /// Counts servings cooked but not yet collected, and also serves as the queue index of the next
    /// customer to cook for, since customers below that index already have a serving.
    /// </summary>
    private int _currBaksoReady;
    public int maxBaksoReady;
    public GameObject[] mangkok;
    /// <summary>
    /// Menu of the customer at index _currBaksoReady, chosen in CheckShouldCook and read by Update
    /// when a serving finishes to decide how much stock to deduct.
    /// </summary>
    private MenuMakananData currChosenMenu;

    [Header("Visual Cooking")]
    public Animator tutupanPenggorengAnim;
    public List<ParticleSystem> cookingParticles = new List<ParticleSystem>();
    public GameObject cookingParticle;
    private AudioSource sfx;

    [Header("Customer")]
    public Transform npcAmbilBaksoPos;
    /// <summary>
    /// Kept in arrival order; a customer's position plus one is the number shown on their timer
    /// canvas.
    /// </summary>
    private List<CustomerNPCScript> _customerOnQueue = new List<CustomerNPCScript>();

    [Header("Waktu Kerja")]
    public Transform gerobakRumahPos;
    public bool isAvailableAllTheTime;
    public float timeStartWork;
    public float timeStopWork;
    public bool isWorkTime;

    public bool isOpen;
    public bool isClosedInteraction;
    public OnTriggerBukaTutup interactionTriggerBukaTutup;

    [HideInInspector]
    public UnityAction onStockHabis;

    private bool _isStolen;
    /// <summary>
    /// The setter runs its whole branch on every assignment, even when the value does not change.
    /// </summary>
    public bool IsStolen
    {
        get { return _isStolen; }
        set {
            _isStolen = value;
            if (_isStolen)
            {
                tukangBakso.SetScared(true);

                foreach (GameObject item in gerobakTierGameobjects)
                {
                    var givelItem = item.GetComponent<GenericGiveItemScript>();
                    if(givelItem != null)
                    {
                        givelItem.isInteractable = false;
                    }
                }

                // Stopping here rather than through CheckShouldCook also resets _timer, so any
                // partial cooking progress is lost.
                if (_isCooking)
                {
                    _isCooking = false;
                    _timer = 0;
                    SetVisualCooking(_isCooking);
                }

                // Customers already walking to collect a serving are sent away before the ready
                // count is zeroed, because those servings no longer exist.
                if(_currBaksoReady > 0)
                {
                    foreach (CustomerNPCScript cust in SceneInstance<GameManager>.Instance.npcSpawner.spawnedCustomers)
                    {
                        if (cust.State == CustomerState.WalkGetBakso)
                        {
                            cust.Exit(true, true);
                        }
                    }
                    _currBaksoReady = 0;
                }

                // Every mangkok is hidden to match the zeroed ready count.
                foreach (GameObject item in mangkok)
                {
                    item.SetActive(false);
                }
            }
            else if (!_isStolen)
            {
                // When the flag clears, interaction comes back, cooking resumes if the queue and
                // stock allow, and the NPC may go home if work time ended while the flag was set.
                foreach (GameObject item in gerobakTierGameobjects)
                {
                    var givelItem = item.GetComponent<GenericGiveItemScript>();
                    if (givelItem != null)
                    {
                        givelItem.isInteractable = true;
                    }
                }

                CheckShouldCook();
                CheckTukangBaksoCanGoHome();
            }
        }
    }

    public GameObject ghostAreaManggilCustomer;

    private void Awake()
    {
        // Awake runs before any Start, so this list is already filled when other scripts first
        // call SetGerobakColliders.
        gerobakColliders = GetComponentsInChildren<Collider>(true).ToList();
    }

    // Start is called before the first frame update
    void Start()
    {
        _isCooking = false;
        _currBaksoReady = 0;

        // No servings are ready at start, so every mangkok starts hidden.
        foreach (GameObject item in mangkok)
        {
            item.SetActive(false);
        }

        stockStatusCanvas.gameObject.SetActive(false);
        SetActiveGhostAreaManggilCust(false);

        // Initialize reads the day-night manager and the stats instance, and it is passed to
        // GameManager.WaitUntilInitialize rather than called directly.
        GameManager.WaitUntilInitialize(Initialize);

        // The child particle systems are collected so that SetVisualCooking can call Stop on each
        // one, which ends emission while letting live particles finish, instead of hiding the
        // object.
        foreach (var item in cookingParticle.GetComponentsInChildren<ParticleSystem>())
        {
            cookingParticles.Add(item);
        }

        cookingParticle.SetActive(false);

        sfx = GetComponent<AudioSource>();
    }

    private bool isInitialized;
    public bool IsInitialized { get => isInitialized; set => isInitialized = value; }

    private IEnumerator WaitInitialize()
    {
        yield return new WaitUntil(() => SceneInstance<GameManager>.Instance.IsFinishLoading);
        Initialize();
    }

    /// <summary>
    /// When isAvailableAllTheTime is set, the work-hour placement is skipped and isWorkTime, isOpen
    /// and isClosedInteraction keep their serialized values.
    /// </summary>
    private void Initialize()
    {
        SetAllStockVisual();

        if (!isAvailableAllTheTime)
        {
            // A start hour below the end hour gives a plain window [start, end). Otherwise the
            // window wraps past midnight: with start 18 and end 2, a time of 23 or 1 counts as
            // work time and 10 does not.
            if (timeStartWork < SceneInstance<StatsSceneInstance>.Instance.GetTukangBaksoEndHour())
            {
                if (SceneInstance<GameManager>.Instance.dayNightManager.timeOfDay >= timeStartWork && SceneInstance<GameManager>.Instance.dayNightManager.timeOfDay < SceneInstance<StatsSceneInstance>.Instance.GetTukangBaksoEndHour())
                {
                    tukangBakso.SpawnAtWork();
                    isWorkTime = true;
                    isOpen = true;
                    isClosedInteraction = false;
                    interactionTriggerBukaTutup.SetOpenClosed();

                    // A thief recorded in the offline data is spawned again, but only when the
                    // game loads inside work hours.
                    if (Singleton<OfflineDataManager>.Instance.gerobakThiefSpawned)
                    {
                        SceneInstance<GameManager>.Instance.npcSpawner.SpawnGerobakThiefAtStart();
                    }
                }
                else
                {
                    tukangBakso.SpawnAtHome();
                    // Outside work hours the stall itself is moved to the gerobakRumahPos pose,
                    // along with spawning the NPC at home.
                    transform.position = gerobakRumahPos.position;
                    transform.rotation = gerobakRumahPos.rotation;
                    isWorkTime = false;
                    isOpen = false;
                    isClosedInteraction = true;
                    interactionTriggerBukaTutup.SetOpenClosed();
                }
            }
            else
            {
                if (SceneInstance<GameManager>.Instance.dayNightManager.timeOfDay >= timeStartWork || SceneInstance<GameManager>.Instance.dayNightManager.timeOfDay < SceneInstance<StatsSceneInstance>.Instance.GetTukangBaksoEndHour())
                {
                    tukangBakso.SpawnAtWork();
                    isWorkTime = true;
                    isOpen = true;
                    isClosedInteraction = false;
                    interactionTriggerBukaTutup.SetOpenClosed();

                    if (Singleton<OfflineDataManager>.Instance.gerobakThiefSpawned)
                    {
                        SceneInstance<GameManager>.Instance.npcSpawner.SpawnGerobakThiefAtStart();
                    }
                }
                else
                {
                    tukangBakso.SpawnAtHome();
                    transform.position = gerobakRumahPos.position;
                    transform.rotation = gerobakRumahPos.rotation;
                    isWorkTime = false;
                    isOpen = false;
                    isClosedInteraction = true;
                    interactionTriggerBukaTutup.SetOpenClosed();
                }
            }
        }

        // CheckTime is subscribed even when isAvailableAllTheTime is set, but in that case it does
        // nothing.
        if (SceneInstance<GameManager>.Instance)
            SceneInstance<GameManager>.Instance.dayNightManager.timeChanged.AddListener(CheckTime);

        IsInitialized = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (_isCooking && !IsStolen)
        {
            _timer += Time.deltaTime;
            // The progress fraction is the timer divided by the cooking speed: with a speed of 5
            // and a timer of 2.5, it shows 0.5.
            tukangBakso.timerCanvas.SetCookTimer(_timer / SceneInstance<StatsSceneInstance>.Instance.GetTukangBaksoCookingSpeed());

            if(_timer >= SceneInstance<StatsSceneInstance>.Instance.GetTukangBaksoCookingSpeed())
            {
                _timer = 0;
                // IsStockEnough approved these amounts for currChosenMenu when cooking started.
                foreach (BaksoStock item in baksoStocks)
                {
                    item.currStockAmount -= currChosenMenu.GetStockAmount(item.type);
                }

                currGasAmount -= gasUsedPerBakso;

                SetAllStockVisual();

                // The order matters. The count goes up first, then CheckShouldCook picks the next
                // customer at the new count, and then index count-1 is called for the serving just
                // made. With a queue of 3 and 0 ready, the count becomes 1, queue[1]'s menu is
                // chosen next, and queue[0] is called.
                _currBaksoReady++;
                ActivateDeactivateSatuMangkok(true);
                CheckShouldCook();
                _customerOnQueue[_currBaksoReady - 1].CallCustomerAmbilBakso();
                UpdateCustomerNumber();
            }
        }
    }


    public void QueueCustomer(CustomerNPCScript newCust)
    {
        // The timer resets only when the queue was empty, so customers who join later do not wipe
        // progress on a serving already cooking.
        if(_customerOnQueue.Count == 0)
        {
            _timer = 0;
        }

        _customerOnQueue.Add(newCust);

        CheckShouldCook();

        UpdateCustomerNumber();
    }

    /// <summary>
    /// A leaving customer who was walking to collect takes a ready serving with them, so one
    /// serving and one mangkok are dropped. Removing the customer shifts later indices, and cooking
    /// is then re-evaluated.
    /// </summary>
    public void RemoveCustomerFromQueue(CustomerNPCScript custToRemove)
    {
        if(_currBaksoReady > 0 && custToRemove.State == CustomerState.WalkGetBakso)
        {
            _currBaksoReady--;
            ActivateDeactivateSatuMangkok(false);
        }

        _customerOnQueue.Remove(custToRemove);
        CheckShouldCook();

        UpdateCustomerNumber();

        // Once the queue empties, the NPC gets another chance to go home if work time has ended.
        if(_customerOnQueue.Count == 0)
        {
            CheckTukangBaksoCanGoHome();
        }
    }

    private void UpdateCustomerNumber()
    {
        for (int i = 0; i < _customerOnQueue.Count; i++)
        {
            _customerOnQueue[i].timerCanvas.SetCustNum(i + 1);
        }
    }

    /// <summary>
    /// This uses the same window test as Initialize, but it acts only on transitions. Entering the
    /// window sends the NPC to work and starts each employee's work time once; leaving it clears
    /// isWorkTime and sends away waiting customers. Unlike Initialize, it does not move the stall
    /// or change isOpen.
    /// </summary>
    private void CheckTime(int hour, int minute, float timeOfDay)
    {
        if (!isAvailableAllTheTime)
        {
            if (timeStartWork < SceneInstance<StatsSceneInstance>.Instance.GetTukangBaksoEndHour())
            {
                if (timeOfDay >= timeStartWork && timeOfDay < SceneInstance<StatsSceneInstance>.Instance.GetTukangBaksoEndHour())
                {
                    if (!isWorkTime)
                    {
                        isWorkTime = true;
                        tukangBakso.GoToWork();

                        foreach (KaryawanScript karyawan in SceneInstance<GajiSceneInstance>.Instance.karyawanScripts)
                        {
                            karyawan.StartWorkTime();
                        }
                    }
                }
                else
                {
                    if (isWorkTime)
                    {
                        isWorkTime = false;
                        CheckTukangBaksoCanGoHome(true);
                    }
                }
            }
            else
            {
                if (timeOfDay >= timeStartWork || timeOfDay < SceneInstance<StatsSceneInstance>.Instance.GetTukangBaksoEndHour())
                {
                    if (!isWorkTime)
                    {
                        isWorkTime = true;
                        tukangBakso.GoToWork();

                        foreach (KaryawanScript karyawan in SceneInstance<GajiSceneInstance>.Instance.karyawanScripts)
                        {
                            karyawan.StartWorkTime();
                        }
                    }
                }
                else
                {
                    if (isWorkTime)
                    {
                        isWorkTime = false;
                        CheckTukangBaksoCanGoHome(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Any spawned customer that is waiting, walking to collect, walking back or eating blocks;
    /// customers in other states do not. An empty spawn list returns true.
    /// </summary>
    public bool AreThereNoCustomers()
    {
        foreach (var cust in SceneInstance<GameManager>.Instance.npcSpawner.spawnedCustomers)
        {
            if(cust.State == CustomerState.Waiting ||
                cust.State == CustomerState.WalkGetBakso ||
                cust.State == CustomerState.WalkBack ||
                cust.State == CustomerState.Eat)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// This acts only outside work time. With the flag set, waiting customers are sent off first so
    /// they stop blocking. The NPC goes home, obstacles leave and employees finish only when the
    /// stall is not stolen, no pocong is present and AreThereNoCustomers is true.
    /// </summary>
    public void CheckTukangBaksoCanGoHome(bool usirCustBelomSampe = false)
    {
        if (!isWorkTime)
        {
            if (usirCustBelomSampe)
            {
                foreach (var cust in SceneInstance<GameManager>.Instance.npcSpawner.spawnedCustomers)
                {
                    if(cust.State == CustomerState.Waiting)
                    {
                        cust.Exit(false, true);
                    }
                }
            }

            if (!IsStolen && spawnedPocong.Count == 0 && AreThereNoCustomers())
            {
                tukangBakso.GoHome();
                SceneInstance<GameManager>.Instance.npcSpawner.AllObstaclesExit();
                foreach (KaryawanScript karyawan in SceneInstance<GajiSceneInstance>.Instance.karyawanScripts)
                {
                    karyawan.DoneWorkTime();
                }
            }
        }
    }

    /// <summary>
    /// Cooking stops when the ready count reaches maxBaksoReady, when the stall is stolen or when
    /// any pocong is present. Otherwise it runs only if a queued customer has no serving yet and
    /// their menu is affordable: with a max of 3, 1 ready and 2 queued, queue[1]'s menu is checked.
    /// Note that IsStockEnough can queue popups on every call.
    /// </summary>
    public void CheckShouldCook()
    {
        if(_currBaksoReady >= maxBaksoReady || _isStolen || spawnedPocong.Count > 0)
        {
            _isCooking = false;
        }
        else if(_customerOnQueue.Count > _currBaksoReady)
        {
            currChosenMenu = _customerOnQueue[_currBaksoReady].chosenMenu;

            if(IsStockEnough())
            {
                _isCooking = true;
            }
            else
            {
                _isCooking = false;
            }
        }
        else if(_customerOnQueue.Count <= _currBaksoReady)
        {
            _isCooking = false;
        }

        SetVisualCooking(_isCooking);
    }

    /// <summary>
    /// When cooking starts, the particle object is activated. When it stops, each particle system
    /// is stopped while the object stays active.
    /// </summary>
    private void SetVisualCooking(bool isCooking)
    {
        tukangBakso.SetCooking(isCooking);
        tutupanPenggorengAnim.SetBool("isCooking", isCooking);

        if (isCooking)
        {
            cookingParticle.SetActive(true);
        }
        else
        {
            foreach (var item in cookingParticles)
            {
                item.Stop();
            }
        }

        if (isCooking)
        {
            sfx.Play();
        }
        else
        {
            sfx.Stop();
        }
    }

    /// <summary>
    /// This expects the collecting customer to be at the front of the queue. With [A,B,C] and 1
    /// ready for A, A collecting leaves [B,C] with 0 ready, so index 0 still points at B, the next
    /// customer still to be cooked for.
    /// </summary>
    public void CustomerAmbilBakso(CustomerNPCScript cust)
    {
        _currBaksoReady--;
        ActivateDeactivateSatuMangkok(false);
        _customerOnQueue.Remove(cust);
    }

    /// <summary>
    /// Gas must cover gasUsedPerBakso. The scan stops at the first short stock, so onStockHabis
    /// fires at most once per call. The status canvas is shown exactly when something is short, and
    /// each kind of shortage queues its own popup.
    /// </summary>
    private bool IsStockEnough()
    {
        bool isStockEnough = true;
        bool isGasEnough = true;

        if(currGasAmount < gasUsedPerBakso)
        {
            isGasEnough = false;
        }

        foreach (BaksoStock item in baksoStocks)
        {
            if (item.currStockAmount < currChosenMenu.GetStockAmount(item.type))
            {
                isStockEnough = false;

                onStockHabis?.Invoke();
                break;
            }
        }

        if (isStockEnough && isGasEnough)
            stockStatusCanvas.gameObject.SetActive(false);
        else
            stockStatusCanvas.gameObject.SetActive(true);

        if (!isStockEnough || !isGasEnough)
        {
            stockStatusCanvas.SetStockStatus(baksoStocks, currChosenMenu, currGasAmount < gasUsedPerBakso);

            if (!isStockEnough)
            {
                PopupTextData popUpTextData = new PopupTextData(stockNotEnoughPopUpText, tukangBaksoIcon.iconNPC);
                Singleton<PopupTextManager>.Instance.AddTextToQueue(popUpTextData, "Top Popup Text", PopupTextManager.BackgroundTemplate.None);
            }

            if (!isGasEnough)
            {
                PopupTextData popUpTextData = new PopupTextData(gasNotEnoughPopUpText, tukangBaksoIcon.iconNPC);
                Singleton<PopupTextManager>.Instance.AddTextToQueue(popUpTextData, "Top Popup Text", PopupTextManager.BackgroundTemplate.None);
            }
        }

        return isStockEnough && isGasEnough;
    }

    public bool StockMasuk(StockType type, float amountAdded)
    {
        // This expects baksoStocks to hold an entry of the given type.
        BaksoStock stock = baksoStocks.FirstOrDefault(st => st.type == type);

        // A delivery is refused only when the stock is already at or above its maximum. Otherwise
        // it is added and clamped: with 95 of 100, adding 20 gives 100 and returns true. The
        // return value decides whether PutSock releases the held item.
        if(stock.currStockAmount >= stock.maxStock)
        {
            PopupTextData popUpTextData = new PopupTextData(stockFullPopUpText, null);
            Singleton<PopupTextManager>.Instance.AddTextToQueue(popUpTextData, "Left Popup Text", PopupTextManager.BackgroundTemplate.None);
            Singleton<AudioManager>.Instance.PlaySFX("duck");
            return false;
        }

        stock.currStockAmount += amountAdded;

        if (stock.currStockAmount > stock.maxStock)
        {
            stock.currStockAmount = stock.maxStock;
        }

        StockMasukSuccess(stock);

        onStockAdded?.Invoke(type, amountAdded);

        return true;
    }

    /// <summary>
    /// Cooking is re-checked only while the stall is open and someone is queued.
    /// </summary>
    public void StockMasukSuccess(BaksoStock stock)
    {
        SetStockVisual(stock);

        if (isOpen && _customerOnQueue.Count > 0)
        {
            CheckShouldCook();
        }
    }

    private void SetStockVisual(BaksoStock stock)
    {
        // Tiers with no entry and entries with a missing object are skipped, so both visual
        // objects stay as they were.
        if (stock.baksoStockVisualTier.Length <= currentGerobakTier)
        {
            return;
        }

        if (stock.baksoStockVisualTier[currentGerobakTier].visualStockHigh == null || stock.baksoStockVisualTier[currentGerobakTier].visualStockLow == null)
            return;

        stock.baksoStockVisualTier[currentGerobakTier].visualStockHigh.SetActive(false);
        stock.baksoStockVisualTier[currentGerobakTier].visualStockLow.SetActive(false);

        // With a max of 100, a stock of 50 shows the high visual, 49 shows the low one, and 0 or
        // below shows neither.
        if(stock.currStockAmount >= stock.maxStock/2f)
        {
            stock.baksoStockVisualTier[currentGerobakTier].visualStockHigh.SetActive(true);
        }
        else if (stock.currStockAmount < stock.maxStock/2f && stock.currStockAmount > 0)
        {
            stock.baksoStockVisualTier[currentGerobakTier].visualStockLow.SetActive(true);
        }
    }

    private void SetGasVisual()
    {
        foreach (var gasTierVisual in gasTierVisual)
        {
            gasTierVisual.visualStockHigh.SetActive(false);
            gasTierVisual.visualStockLow.SetActive(false);
        }

        // The choice follows the gas capacity, not the current amount: a maximum of 500 or more
        // shows the high object for the current tier, and anything less shows the low one.
        bool isHigh = maxGasAmount >= 500;

        gasTierVisual[currentGerobakTier].visualStockHigh.SetActive(isHigh);
        gasTierVisual[currentGerobakTier].visualStockLow.SetActive(!isHigh);
    }

    /// <summary>
    /// This follows the same refuse-when-full, add-then-clamp rule as StockMasuk but fires no
    /// onStockAdded event.
    /// </summary>
    public bool GasMasuk(float added)
    {
        if (currGasAmount >= maxGasAmount)
        {
            PopupTextData popUpTextData = new PopupTextData(gasFullPopUpText, null);
            Singleton<PopupTextManager>.Instance.AddTextToQueue(popUpTextData, "Left Popup Text", PopupTextManager.BackgroundTemplate.None);
            Singleton<AudioManager>.Instance.PlaySFX("duck");
            return false;
        }

        currGasAmount += added;

        if(currGasAmount > maxGasAmount)
        {
            currGasAmount = maxGasAmount;
        }

        GasMasukSuccess();

        return true;
    }

    public void GasMasukSuccess()
    {
        if (isOpen && _customerOnQueue.Count > 0)
        {
            CheckShouldCook();
        }
    }

    public void SetMaxStock(float value)
    {
        // Each assignment fires that stock's OnCurrentStockChange.
        foreach (BaksoStock stock in baksoStocks)
        {
            stock.maxStock = value; 
        }

        // The tier follows the shared maximum: 999 gives tier 0, 1000 and 2999 give tier 1, and
        // 3000 gives tier 2.
        if (value >= 1000 && value < 3000)
        {
            currentGerobakTier = 1;
        }
        else if (value >= 3000)
        {
            currentGerobakTier = 2;
        }
        else
        {
            currentGerobakTier = 0;
        }

        SetVisualGerobakTier();
        SetAllStockVisual();
    }

    public void SetAllStockVisual()
    {
        foreach (BaksoStock stock in baksoStocks)
        {
            SetStockVisual(stock);
        }
    }

    /// <summary>
    /// This toggles the first mangkok whose state differs, scanning from the start: [on,on,off]
    /// becomes [on,on,on] when activating and [off,on,off] when deactivating. If every mangkok
    /// already matches, such as when there are more ready servings than objects, nothing changes.
    /// </summary>
    private void ActivateDeactivateSatuMangkok(bool isActivate)
    {
        foreach (var item in mangkok)
        {
            if(item.activeInHierarchy != isActivate)
            {
                item.SetActive(isActivate);
                break;
            }
        }
    }

    public void SetVisualGerobakTier()
    {
        foreach (var item in gerobakTierGameobjects)
        {
            item.SetActive(false);
        }

        // currentGerobakTier must be a valid index into gerobakTierGameobjects.
        gerobakTierGameobjects[currentGerobakTier].SetActive(true);
    }

    public void SetGerobakColliders(bool isEnable)
    {
        foreach (var item in gerobakColliders)
        {
            item.enabled = isEnable;
        }
    }

    public void TukangBaksoAmbilGerobak()
    {
        tukangBakso.SetScared(false);
        tukangBakso.JalanAmbilGerobak(this.gameObject);
    }

    /// <summary>
    /// While this list is not empty, cooking is blocked and the NPC cannot go home.
    /// </summary>
    private List<GameObject> spawnedPocong = new List<GameObject>();

    public List<GameObject> SpawnedPocong { get => spawnedPocong; set => spawnedPocong = value; }

    /// <summary>
    /// Only the change from no pocong to one makes the NPC flee and stops cooking; adding more does
    /// nothing further.
    /// </summary>
    public void AddPocongSpawned(GameObject pocong)
    {
        int currCount = SpawnedPocong.Count;
        SpawnedPocong.Add(pocong);
        if (SpawnedPocong.Count > 0 && currCount == 0)
        {
            tukangBakso.KaburAdaPocong();

            if (_isCooking)
            {
                _isCooking = false;
                _timer = 0;
                SetVisualCooking(_isCooking);
            }
        }
    }

    /// <summary>
    /// Objects not in the list are ignored, and only removing the last one sends the NPC back to
    /// idle.
    /// </summary>
    public void RemovePocongSpawned(GameObject pocong)
    {
        if (SpawnedPocong.Contains(pocong))
        {
            int currCount = SpawnedPocong.Count;
            SpawnedPocong.Remove(pocong);
            if (SpawnedPocong.Count == 0 && currCount > 0)
            {
                tukangBakso.WalkToIdle();
            }
        }
    }

    public void SetActiveGhostAreaManggilCust(bool isActive)
    {
        ghostAreaManggilCustomer.SetActive(isActive);
    }

    [Header("Stock Images")]
    public Sprite baksoSprite;
    public Sprite sayurSprite;
    public Sprite sambalSprite;
    public Sprite bumbuSprite;
    public Sprite mieBihunSprite;

    /// <summary>
    /// Types with no case here, such as Gas, return null.
    /// </summary>
    public Sprite GetStockImage(StockType type)
    {
        Sprite res = null;
        switch (type)
        {
            case StockType.Bakso:
                res = baksoSprite;
                break;
            case StockType.Bumbu:
                res = bumbuSprite;
                break;
            case StockType.MieBihun:
                res = mieBihunSprite;
                break;
            case StockType.Cabai:
                res = sambalSprite;
                break;
            case StockType.Sayur:
                res = sayurSprite;
                break;
        }

        return res;
    }

    public void PutSock(GameObject obj)
    {
        var pickable = obj.GetComponent<PickableStockScript>();
        // Gas goes to GasMasuk and every other type goes to StockMasuk. The held item is released
        // only when the delivery is accepted, so a refused item stays with the player.
        switch (pickable.type)
        {
            case StockType.Gas:
                {
                    if (GasMasuk(pickable.amount))
                    {
                        SceneInstance<GameManager>.Instance?.playerScript.ReleaseHeldObj("");
                    }
                }
                break;
            default:
                if (StockMasuk(pickable.type, pickable.amount))
                {
                    SceneInstance<GameManager>.Instance?.playerScript.ReleaseHeldObj("");
                }
                break;
        }
    }
}

/// <summary>
/// Both setters fire OnCurrentStockChange with (current, max). Values loaded through the serialized
/// fields bypass the setters and fire nothing.
/// </summary>
[System.Serializable]
public class BaksoStock
{
    public StockType type;
    [SerializeField]
    private float _maxStock;
    public float maxStock
    {
        get { return _maxStock; }
        set { 
            _maxStock = value;
            OnCurrentStockChange?.Invoke(_currStockAmount, _maxStock);
        }
    }
    [SerializeField]
    private float _currStockAmount;
    public float currStockAmount 
    { 
        get { return _currStockAmount; } 
        set { 
            _currStockAmount = value;
            OnCurrentStockChange?.Invoke(_currStockAmount, maxStock);
        }
    }
    public UnityEvent<float, float> OnCurrentStockChange;
    [Space]
    public BaksoStockVisual[] baksoStockVisualTier;
}

/// <summary>
/// Each entry is one tier's pair of objects, and SetStockVisual and SetGasVisual show at most one
/// of them.
/// </summary>
[System.Serializable]
public class BaksoStockVisual
{
    public GameObject visualStockHigh;
    public GameObject visualStockLow;
}

/// <summary>
/// This acts on the GameManager's stall rather than on any field of its own, switching that stall's
/// isClosedInteraction.
/// </summary>
public class OnTriggerBukaTutup : TriggerEventBaseClass
{
    public GameObject[] objectsToActivateWhenOpen;
    public GameObject[] objectsToActivateWhenClosed;

    public Collider interactionTrigger;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
        
    private string[] popUpTextTut = new string[]
    {
        "Please finish the tutorial first",
        "Selesaikan tutorial dulu ya"
    };

    /// <summary>
    /// During the tutorial the toggle is refused with a popup. Closing sends away waiting
    /// customers. This changes only isClosedInteraction and the visuals, and leaves isOpen and the
    /// trigger collider as they were.
    /// </summary>
    public override void Execute()
    {
        base.Execute();

        if(SceneInstance<GameManager>.Instance.isInTutorial)
        {
            PopupTextData popUpTextData = new PopupTextData(popUpTextTut, null, 1f);
            Singleton<PopupTextManager>.Instance.AddTextToQueue(popUpTextData, "Left Popup Text", PopupTextManager.BackgroundTemplate.None);
            return;
        }

        SceneInstance<GameManager>.Instance.gerobak.isClosedInteraction = !SceneInstance<GameManager>.Instance.gerobak.isClosedInteraction;
        if (SceneInstance<GameManager>.Instance.gerobak.isClosedInteraction)
        {
            foreach (CustomerNPCScript cust in SceneInstance<GameManager>.Instance.npcSpawner.spawnedCustomers)
            {
                if (cust.State == CustomerState.Waiting)
                {
                    cust.Exit(false, true);
                }
            }
        }
        SetVisual();

        Singleton<AudioManager>.Instance.PlaySFX("place");
    }

    /// <summary>
    /// Open objects are shown while interaction is not closed, and closed objects while it is.
    /// </summary>
    public void SetVisual()
    {
        foreach (var item in objectsToActivateWhenOpen)
        {
            item.SetActive(!SceneInstance<GameManager>.Instance.gerobak.isClosedInteraction);
        }

        foreach (var item in objectsToActivateWhenClosed)
        {
            item.SetActive(SceneInstance<GameManager>.Instance.gerobak.isClosedInteraction);
        }
    }

    public void SetOpenClosed()
    {
        SetVisual();
        
        // While the stall is closed, the trigger collider is disabled and the player's interact
        // script is told to drop this trigger as well.
        interactionTrigger.enabled = !SceneInstance<GameManager>.Instance.gerobak.isClosedInteraction;

        if (!interactionTrigger.enabled)
        {
            SceneInstance<GameManager>.Instance.playerScript.PlayerInteractScript.ClearTriggerEvent(this);
        }
    }
}
