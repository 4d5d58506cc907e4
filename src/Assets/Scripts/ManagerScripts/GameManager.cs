/*
 * Scene-wide controller for the play session: it holds references to the scene's systems and owns
 * the player's currencies, rating and not-sleep counter, mirroring every change into
 * OfflineDataManager. Start waits for the save file to finish loading, then Initialize pushes the
 * saved values into each system and sets IsFinishLoading last. Until that flag is true, the
 * property setters fire their events and copy values into OfflineDataManager but never write to
 * disk; after it, every assignment calls SaveAllData. Update handles pausing, hiding the
 * first-person objects and a timed autosave, and quitting or backgrounding the app forces a save.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine; 
using UnityEngine.Events;
using static SteamDLCChecker;

public class GameManager : SceneInstance<GameManager>
{
    [Header("AutoSave PC")]
    public float pcAutosaveDelay;
    private float autosaveTimer;

    [Header("Player")]
    public PlayerScript playerScript;
    public StarterAssets.FirstPersonController playerFirstPersonController;

    [Header("Gerobak")]
    public GerobakSystem gerobak;

    [Header("Pickable Items Parent")]
    public Transform pickableItemsParent;

    [Header("NPC")]
    public NPCSpawnerScript npcSpawner;
    public RandomColorManager npcRandomColorManager;
    public SatpamScript satpamScript;
    public MusisiScript musisiScript;
    public RobotDrinkScript robotDrinkScript;

    [Space]
    // Money
    [SerializeField] private ObscuredFloat _money;
    /// <summary>
    /// The setter stores the value, raises OnMoneyChange with a plain float, copies it into
    /// OfflineDataManager and saves only once loading has finished. Initialize writes _money
    /// directly, so loading raises no event here.
    /// </summary>
    public ObscuredFloat Money
    {
        get { return _money; }
        set
        {
            _money = value;
            OnMoneyChange?.Invoke((float)_money);

            OfflineDataManager.Instance.money = _money;
            if (IsFinishLoading)
                OfflineDataManager.Instance.SaveAllData();
        }
    }

    [SerializeField] private ObscuredInt specialToken;
    /// <summary>
    /// Follows the same store, notify, mirror and save-after-load order as Money. Initialize also
    /// bypasses it by writing specialToken directly.
    /// </summary>
    public ObscuredInt SpecialToken
    {
        get { return specialToken; }
        set
        {
            specialToken = value;
            OnSpecialTokenChange?.Invoke((int)specialToken);

            OfflineDataManager.Instance.specialToken = specialToken;
            if (IsFinishLoading)
                OfflineDataManager.Instance.SaveAllData();
        }
    }

    [SerializeField] private ObscuredInt gold;
    /// <summary>
    /// Follows the same pattern as Money. The loaded value goes into the backing field, so
    /// OnGoldChange does not fire at load.
    /// </summary>
    public ObscuredInt Gold
    {
        get { return gold; }
        set
        {
            gold = value;
            OnGoldChange?.Invoke((int)gold);

            OfflineDataManager.Instance.gold = gold;
            if (IsFinishLoading)
                OfflineDataManager.Instance.SaveAllData();
        }
    }

    [Header("Rating")]
    [SerializeField] private ObscuredFloat _rating;
    /// <summary>
    /// Clamps into the range 0 to GetMaxRating() before notifying, so listeners and the save always
    /// see the clamped value. For example, with a max of 5, assigning 7 stores 5 and assigning -1
    /// stores 0. Because Initialize assigns through this setter, a saved rating above the current
    /// max is cut down at load.
    /// </summary>
    public ObscuredFloat Rating
    {
        get { return _rating; }
        set
        {
            _rating = value;

            if ((float)_rating < 0f)
                _rating = 0f;
            else if ((float)_rating > SceneInstance<StatsSceneInstance>.Instance.GetMaxRating())
                _rating = SceneInstance<StatsSceneInstance>.Instance.GetMaxRating();


            onRatingChange?.Invoke((float)_rating);

            OfflineDataManager.Instance.rating = _rating;
            if (IsFinishLoading)
                OfflineDataManager.Instance.SaveAllData();
        }
    }
    public ObscuredFloat maxRating;

    [Header("Player Not Sleep")]
    public float hourNotSleep;
    public float minuteNotSleep;
    /// <summary>
    /// A latch that makes TotalNotSleep count once per matching minute. The setter only stores the
    /// value; it neither notifies nor saves.
    /// </summary>
    private ObscuredBool _isIncreamentNotSleep;
    public ObscuredBool IsIncreamentNotSleep
    {
        get { return _isIncreamentNotSleep; }
        set
        {
            _isIncreamentNotSleep = value;
        }
    }

    [SerializeField] private ObscuredInt _totalNotSleep;
    /// <summary>
    /// Uses the same notify, mirror and save pattern as Money. Initialize assigns through it, so
    /// onTotalNotSleepChange fires at load, but nothing is saved because IsFinishLoading is still
    /// false.
    /// </summary>
    public ObscuredInt TotalNotSleep
    {
        get { return _totalNotSleep; }
        set
        {
            _totalNotSleep = value;
            onTotalNotSleepChange?.Invoke((int)_totalNotSleep);

            OfflineDataManager.Instance.totalNotSleep = _totalNotSleep;
            if (IsFinishLoading)
                OfflineDataManager.Instance.SaveAllData();
        }
    }

    [Header("Day Night")]
    public DayNightManager dayNightManager;
    public EnvironmentScript environmentScript;

    [Header("Currency")]
    [Tooltip("Persentase dari Price Mobile")]
    public float moneyPercentagePC = 0.75f;
    [Header("Currency")]
    public Sprite currencyTypeLp;
    public Sprite currencyTypeSpecialToken;
    public Sprite currencyTypeGold;
    public Sprite currencyTypeGem;

    /// <summary>
    /// Created inline so other scripts can add listeners before Start or Initialize run.
    /// </summary>
    [HideInInspector] public UnityEvent<float> OnMoneyChange = new();
    [HideInInspector] public UnityEvent<int> OnSpecialTokenChange = new();
    [HideInInspector] public UnityEvent<int> OnGoldChange = new();

    [HideInInspector] public UnityEvent<float> onRatingChange = new();
    [HideInInspector] public UnityEvent<int> onTotalNotSleepChange = new();

    [Header("UI")]
    public GameObject mobileUICanvas;
    
    [Header("Disable tangan dan UI")]
    public GameObject[] firstPersonObjectsAndUI;
    /// <summary>
    /// Start sets this to true. F1 flips it and applies it to every object in
    /// firstPersonObjectsAndUI and to the PopupTextManager object.
    /// </summary>
    private bool _isFirstPersonObjectsEnabled = false;

    [Header("Pause + Settings")]
    public PauseMenuScript pauseMenu;

    private bool _isPaused = false;
    /// <summary>
    /// Pausing sets timeScale to 0 and always calls DisableCursor(true). Resuming calls
    /// DisableCursor(false) only when the player is not inside an interaction, the tablet or the
    /// interact camera, so those modes keep their own cursor state.
    /// </summary>
    public bool IsPaused
    {
        get { return _isPaused; }
        set
        {
            _isPaused = value;

            if (_isPaused)
            {
                Time.timeScale = 0;
            }
            else
            {
                Time.timeScale = 1;
            }

            if (_isPaused || (!playerScript.PlayerInteractScript.HasEntered && !playerScript.isTabletOpen && !playerScript.IsInInteractCamera))
                playerScript.DisableCursor(_isPaused);
        }
    }

    public SettingsScript settingsMenu;
    public GuidebookMenuScript guidebookMenu;

    [Header("Pocong")]
    public PocongSystem pocongSystemManager;

    [Header("Pickup")]
    public GenericBuyableItemSpawnPointsScript pickupSpawn;
    
    protected override void Awake()
    {
        base.Awake();
    }

    void Start()
    {
        mobileUICanvas.SetActive(false);
        _isFirstPersonObjectsEnabled = true;
        // Initialization is delayed by a coroutine because OfflineDataManager loads its save file
        // independently.
        StartCoroutine(WaitInitialize());
    }

    private IEnumerator WaitInitialize()
    {
        // Polls once per frame until the save file is loaded.
        yield return new WaitUntil(() => OfflineDataManager.Instance.hasFinishedLoadSaveFile);

        Initialize();
    }

    public static void WaitUntilInitialize(UnityEngine.Events.UnityAction onFinishedInitialized)
    {
        // Static helper that runs the wait on the GameManager instance. That instance must exist
        // and be active when this is called, and the callback runs once IsFinishLoading is true.
        SceneInstance<GameManager>.Instance.StartCoroutine(WaitUntilInitializeRoutine(onFinishedInitialized));
    }
    private static IEnumerator WaitUntilInitializeRoutine(UnityEngine.Events.UnityAction onFinishedInitialized)
    {
        yield return new WaitUntil(() => SceneInstance<GameManager>.Instance.IsFinishLoading);

        onFinishedInitialized?.Invoke();
    }

    /// <summary>
    /// Order matters here. Saved values must reach each system before dependent calls, for example
    /// timeOfDay before dayNightManager.Initialize, and IsFinishLoading comes last so that none of
    /// these assignments triggers a save.
    /// </summary>
    private void Initialize()
    {
        SceneInstance<StatsSceneInstance>.Instance.tabletStatsScript.Initialize();
        SceneInstance<SteamDLCChecker>.Instance.LoadClaimedDLC();

        // These write the backing fields rather than the properties, so no change events fire and
        // nothing is copied back to OfflineDataManager.
        _money = OfflineDataManager.Instance.money;
        specialToken = OfflineDataManager.Instance.specialToken;
        gold = OfflineDataManager.Instance.gold;

        GachaKey = (int)OfflineDataManager.Instance.gachaKey;

        SceneInstance<QuestManager>.Instance.LoadQuestData(OfflineDataManager.Instance.questDataList);
        wallManager.LoadWallPaint();
        // The null-conditional skips paint loading when no PaintGerobakManager is present.
        SceneInstance<PaintGerobakManager>.Instance?.LoadGerobakPaint();
        OfflineDataManager.Instance.LoadPickableItems();
        OfflineDataManager.Instance.LoadPickableHandItems();
        OfflineDataManager.Instance.LoadStockAmount();

        gerobak.currGasAmount = OfflineDataManager.Instance.gasAmount;


        OfflineDataManager.Instance.LoadMenuMakanan();


        OfflineDataManager.Instance.LoadSkills();

        OfflineDataManager.Instance.LoadTimeKaryawan();

        repeatableQuestManager.LoadRepeatableQuests();

        dayNightManager.timeOfDay = OfflineDataManager.Instance.currTime;
        dayNightManager.Initialize();

        IsIncreamentNotSleep = OfflineDataManager.Instance.isIncreamentNotSleep;
        TotalNotSleep = OfflineDataManager.Instance.totalNotSleep;
        // The listener is added only after the not-sleep state has been restored, so a time change
        // cannot count against stale values.
        dayNightManager.timeChanged.AddListener(CheckNotSleep);

        // Assigned through the property so the clamp against GetMaxRating applies; this comes
        // after tabletStatsScript.Initialize.
        Rating = OfflineDataManager.Instance.rating;
        SceneInstance<StatsSceneInstance>.Instance.SetSoldOut();

        settingsMenu.SetSettingsDisplay();

        shopScript.Initialize(OfflineDataManager.Instance.saveShopStockList);

        IsFinishLoading = true;
    }

    void Update()
    {
        // Escape toggles pause, which affects both time scale and the menu.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            PauseGame(!IsPaused);
        }

        if (Input.GetKeyDown(KeyCode.F1))
        {
            _isFirstPersonObjectsEnabled = !_isFirstPersonObjectsEnabled;
            foreach (GameObject gameObj in firstPersonObjectsAndUI)
            {
                gameObj.SetActive(_isFirstPersonObjectsEnabled);
            }

            if (PopupTextManager.Instance != null)
               PopupTextManager.Instance.gameObject.SetActive(_isFirstPersonObjectsEnabled);
        }

        autosaveTimer += Time.deltaTime;
        if (autosaveTimer >= pcAutosaveDelay)
        {
            autosaveTimer = 0;
            // The timer resets before saving, so autosaves are spaced by pcAutosaveDelay of scaled
            // game time.
            OfflineDataManager.Instance.SaveAllData(true);
        }
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // Saves only when the app is sent to the background, with the same arguments used on
            // quit.
            OfflineDataManager.Instance.SaveAllData(true, true);
        }
    }
    
    void OnApplicationQuit()
    {
        OfflineDataManager.Instance.SaveAllData(true, true);
    }

    public void PauseGame(bool isPause)
    {
        // IsPaused sets the time scale and cursor first, then the menu is opened or closed.
        IsPaused = isPause;
        TogglePauseMenu(isPause);

    }
    private void TogglePauseMenu(bool isActive)
    {
        if (isActive)
        {
            // The menu object is activated before OpenMenu in case it is inactive. The close path
            // only calls CloseMenu and does not deactivate the object here.
            pauseMenu.gameObject.SetActive(isActive);
            pauseMenu.OpenMenu();
        }
        else
        {
            pauseMenu.CloseMenu();
        }
    }

    public void AdaHantu()
    {
        // Gets every ChairScript under pickableItemsParent (active objects only, the
        // GetComponentsInChildren default) and calls CustomerKaburDiusir on each.
        var chairs = pickableItemsParent.GetComponentsInChildren<ChairScript>();
        foreach (ChairScript item in chairs)
        {
            item.CustomerKaburDiusir();
        }
    }

    #region Bonus - Debug Money System Cheat Detected
    public void CheatDetected()
    {
    }
    #endregion

    #region Unlockable
    /// <summary>
    /// Unlock Berdasarkan ID dan Kategori
    /// Contoh :<br></br>
    /// - MenuMakanan <br></br>
    /// - Dekorasi <br></br>
    /// - Skill
    /// </summary>
    public void Unlock(string itemID)
    {
        // Categories are tried in a fixed order and only the first match is applied. A lookup
        // returning null fails the `is { }` pattern and moves on, and an unknown id does nothing.
        if (MenuMakananInstance.Instance.GetMenuMakananID(itemID))
        {
            MenuMakananInstance.Instance.AddMenuMakananPlayer(itemID);
        }
        else if (SceneInstance<StatsSceneInstance>.Instance.GetTukangBaksoCookingSpeedData(itemID) is { } tukangBaksoCookingSpeedData)
        {
            SceneInstance<StatsSceneInstance>.Instance.UnlockTukangBaksoCookingSpeed(tukangBaksoCookingSpeedData);
        }
        else if (SceneInstance<StatsSceneInstance>.Instance.GetTukangBaksoWalkingSpeedData(itemID) is { } tukangBaksoWalkingSpeedData)
        {
            SceneInstance<StatsSceneInstance>.Instance.UnlockTukangBaksoWalkingSpeed(tukangBaksoWalkingSpeedData);
        }
        else if (SceneInstance<StatsSceneInstance>.Instance.GetMaxRatingData(itemID) is { } maxRatingData)
        {
            SceneInstance<StatsSceneInstance>.Instance.UnlockMaxRating(maxRatingData);
        }
        else if (SceneInstance<StatsSceneInstance>.Instance.GetTukangBaksoEndHourData(itemID) is { } tukangBaksoEndHourData)
        {
            SceneInstance<StatsSceneInstance>.Instance.UnlockEndHour(tukangBaksoEndHourData);
        }
        else if (SceneInstance<StatsSceneInstance>.Instance.GetGerobakCapacityData(itemID) is { } gerobakCapacityData)
        {
            SceneInstance<StatsSceneInstance>.Instance.UnlockGerobakCapacity(gerobakCapacityData);
        }
        else if (SceneInstance<StatsSceneInstance>.Instance.GetHouseUpgradeData(itemID) is { } houseUpgradeData)
        {
            SceneInstance<StatsSceneInstance>.Instance.UnlockHouseUpgrade(houseUpgradeData);
        }
        else if (SceneInstance<StatsSceneInstance>.Instance.GetGasCapacityData(itemID) is { } gasCapacityData)
        {
            SceneInstance<StatsSceneInstance>.Instance.UnlockGasCapacity(gasCapacityData);
        }else if (SceneInstance<StatsSceneInstance>.Instance.GetLandUpgradeData(itemID) is { } landUpgradeData)
        {
            SceneInstance<StatsSceneInstance>.Instance.UnlockLandUpgrade(landUpgradeData);
        }
        else if (SceneInstance<StatsSceneInstance>.Instance.GetRobotDrinkCapacityData(itemID) is { } robotDrinkCapacityData)
        {
            SceneInstance<StatsSceneInstance>.Instance.UnlockRobotDrinkCapacity(robotDrinkCapacityData);
        }
    }

    /// <summary>
    /// Unlock Load Data Save
    /// </summary>
    public void UnlockLoad(string itemID)
    {
        // Same chain as Unlock but without the menu-food check, so a menu item id passed here has
        // no effect.
        if (SceneInstance<StatsSceneInstance>.Instance.GetTukangBaksoCookingSpeedData(itemID) is { } tukangBaksoCookingSpeedData)
        {
            SceneInstance<StatsSceneInstance>.Instance.UnlockTukangBaksoCookingSpeed(tukangBaksoCookingSpeedData);
        }
        else if (SceneInstance<StatsSceneInstance>.Instance.GetTukangBaksoWalkingSpeedData(itemID) is { } tukangBaksoWalkingSpeedData)
        {
            SceneInstance<StatsSceneInstance>.Instance.UnlockTukangBaksoWalkingSpeed(tukangBaksoWalkingSpeedData);
        }
        else if (SceneInstance<StatsSceneInstance>.Instance.GetMaxRatingData(itemID) is { } maxRatingData)
        {
            SceneInstance<StatsSceneInstance>.Instance.UnlockMaxRating(maxRatingData);
        }
        else if (SceneInstance<StatsSceneInstance>.Instance.GetTukangBaksoEndHourData(itemID) is { } tukangBaksoEndHourData)
        {
            SceneInstance<StatsSceneInstance>.Instance.UnlockEndHour(tukangBaksoEndHourData);
        }
        else if (SceneInstance<StatsSceneInstance>.Instance.GetGerobakCapacityData(itemID) is { } gerobakCapacityData)
        {
            SceneInstance<StatsSceneInstance>.Instance.UnlockGerobakCapacity(gerobakCapacityData);
        }
        else if (SceneInstance<StatsSceneInstance>.Instance.GetHouseUpgradeData(itemID) is { } houseUpgradeData)
        {
            SceneInstance<StatsSceneInstance>.Instance.UnlockHouseUpgrade(houseUpgradeData);
        }
        else if (SceneInstance<StatsSceneInstance>.Instance.GetGasCapacityData(itemID) is { } gasCapacityData)
        {
            SceneInstance<StatsSceneInstance>.Instance.UnlockGasCapacity(gasCapacityData);
        }
        else if (SceneInstance<StatsSceneInstance>.Instance.GetLandUpgradeData(itemID) is { } landUpgradeData)
        {
            SceneInstance<StatsSceneInstance>.Instance.UnlockLandUpgrade(landUpgradeData);
        }
        else if (SceneInstance<StatsSceneInstance>.Instance.GetRobotDrinkCapacityData(itemID) is { } robotDrinkCapacityData)
        {
            SceneInstance<StatsSceneInstance>.Instance.UnlockRobotDrinkCapacity(robotDrinkCapacityData);
        }
    }
    #endregion

    #region Currency
    public static readonly string AREA_NAME = "ThrowItemArea";
    public float GetCurrencyBasedOnType(MoneyType type)
    {
        // Reads through the GameManager singleton, not this instance. Int currencies are widened
        // to float, and any unlisted type returns 0.
        return type switch
        {
            MoneyType.Lp => (float)SceneInstance<GameManager>.Instance.Money,
            MoneyType.SpecialToken => (int)SceneInstance<GameManager>.Instance.SpecialToken,
            MoneyType.Gold => (int)SceneInstance<GameManager>.Instance.Gold,
            MoneyType.Gem => SceneInstance<GameManager>.Instance.GemAmount,
            _ => 0f,
        };
    }

    public void ReduceCurrencyBasedOnType(MoneyType type, float val)
    {
        // The amount is applied as given with no balance check. The int currencies truncate val,
        // so 2.9 removes 2. Gem changes the plain GemAmount field, which raises no event and does
        // not save.
        switch (type)
        {
            case MoneyType.Lp:
                {
                    SceneInstance<GameManager>.Instance.Money -= val;

                    break;
                }
            case MoneyType.SpecialToken:
                {
                    SceneInstance<GameManager>.Instance.SpecialToken -= (int)val;

                    break;
                }
            case MoneyType.Gold:
                {
                    SceneInstance<GameManager>.Instance.Gold -= (int)val;

                    break;
                }

            case MoneyType.Gem:
                {
                    SceneInstance<GameManager>.Instance.GemAmount -= (int)val;
                    break;
                }
        }
    }

    public void AddCurrencyBasedOnType(MoneyType type, float val)
    {
        // Mirrors ReduceCurrencyBasedOnType, with the same truncation for int currencies and the
        // same lack of event or save for Gem.
        switch (type)
        {
            case MoneyType.Lp:
                {
                    SceneInstance<GameManager>.Instance.Money += val;
                    break;
                }
            case MoneyType.SpecialToken:
                {
                    SceneInstance<GameManager>.Instance.SpecialToken += (int)val;
                    break;
                }
            case MoneyType.Gold:
                {
                    SceneInstance<GameManager>.Instance.Gold += (int)val;
                    break;
                }
            case MoneyType.Gem:
                {
                    SceneInstance<GameManager>.Instance.GemAmount += (int)val;
                    break;
                }
        }
    }

    public Sprite GetCurrencyImage(MoneyType type)
    {
        // Any type other than Lp, SpecialToken or Gold gets the gem sprite.
        return type switch
        {
            MoneyType.Lp => currencyTypeLp,
            MoneyType.SpecialToken => currencyTypeSpecialToken,
            MoneyType.Gold => currencyTypeGold,
            _ => currencyTypeGem,
        };
    }

    public string GetCurrencyPopUpText(MoneyType type)
    {
        // Gem and any other unlisted type fall through and return this empty string.
        string returnText = "";

        switch (type)
        {
            case MoneyType.Lp:
                {
                    returnText = "Lp";
                    break;
                }
            case MoneyType.SpecialToken:
                {
                    returnText = "Sp";
                    break;
                }
            case MoneyType.Gold:
                {
                    returnText = "Gold";
                    break;
                }
        }

        return returnText;
    }
    #endregion

    #region Player Not Sleep

    /// <summary>
    /// Runs on every dayNightManager.timeChanged. With hourNotSleep 2 and minuteNotSleep 0, the
    /// first call at 02:00 adds one and sets the latch, later calls at 02:00 do nothing, and the
    /// first call at any other minute clears the latch for the next day.
    /// </summary>
    private void CheckNotSleep(int hour, int minute, float timeOfDay)
    {
        if (hour == hourNotSleep && minute == minuteNotSleep)
        {
            if (!IsIncreamentNotSleep)
            {
                TotalNotSleep++;
                IsIncreamentNotSleep = true;
            }
        }
        else
        {
            IsIncreamentNotSleep = false;
        }
    }

    #endregion

    [Header("Mobile")]
    public MobileBalancingManager mobileBalancingManager;

    [Header("Wall Manager")]
    public WallManager wallManager;

    [Header("Repeatable Quest NPCs")]
    public RepeatableQuestNPCSystem repeatableQuestManager;

    [Header("Shop UI Script")]
    public ShopUIScript shopScript;

    [Header("TEMPORARY PENGGANTI SAVE")]
    public int GachaKey;
    public int GemAmount;

    public int hardLimitGachaKey;

    /// <summary>
    /// A public field set only at the end of Initialize. It gates saving in the property setters
    /// and releases WaitUntilInitialize callers.
    /// </summary>
    public bool IsFinishLoading = false;
    public bool isInTutorial = false;
}
