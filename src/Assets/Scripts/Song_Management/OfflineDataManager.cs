/*
 * Keeps the player's whole game state in one singleton, saves it as JSON into obscured local
 * prefs, and rebuilds it from either that local copy or a JSON string from the remote save
 * service. On start it resets every field to new-game values. It then either loads the local save
 * at once or runs an internet and version check, which a real-time timeout guards. Saving moves
 * data from scene managers into these fields through the private Save* helpers, then into a
 * PlayerData_Storage snapshot, and optionally into a plain-typed PlayerData_Storage_Raw copy for
 * upload. Loading runs the other way: JSON fills the fields first, and the public Load* methods
 * push them back into the scene when called, so a load has to finish before those methods are
 * used.
 */
using BuildSystem;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;
using UnityEngine.Networking;
using System;
using UnityEngine.Events;

public class OfflineDataManager : Singleton<OfflineDataManager>
{
    /// <summary>
    /// When true, Start reads only the local save and skips the internet and version check. No
    /// scene load is triggered from that path, because no FirebaseManager is passed in.
    /// </summary>
    public bool buildForPC;

    #region PLAYER_DATA
    /// <summary>
    /// Shape of the local save. JsonUtility writes the public fields of this [Serializable] class.
    /// SaveAllData fills it from the manager's fields, and LoadDataOffline copies the fields back.
    /// Unlike PlayerData_Storage_Raw, it keeps the obscured types and also carries claimedDLCList.
    /// </summary>
    [System.Serializable]
    public class PlayerData_Storage
    {
        public List<ObscuredUInt> claimedDLCList;
        public ObscuredFloat money;
        public ObscuredFloat rating;
        public ObscuredBool isIncreamentNotSleep;
        public ObscuredInt totalNotSleep;
        public List<Bakso_Object> baksoObjectList;
        public List<Quest_Data> questDataList;
        public List<Wall_Paint_Data> wallPaintDataList;
        public Gerobak_Paint_Data gerobakPaintData;
        public List<Hand_Object> handObjectList;
        public List<ObscuredString> skillList;
        public List<ObscuredString> posterList;
        public List<ObscuredString> paintCanList;
        public List<ObscuredFloat> stockAmountList;
        public ObscuredFloat gasAmount;
        public List<MenuMakananObject> menuMakananList;
        public List<TimeKaryawan> timeKaryawanList;
        public List<Land> landDataList;
        public RobotData robotData;
        public bool bgmOn;
        public bool sfxOn;
        public float bgmVol;
        public float sfxVol;
        public ObscuredBool potatoOn;
        public float camSensitivity;
        public ObscuredFloat currTime;
        /// <summary>
        /// Stored as the integer value of the Language enum. Both loaders cast it back with
        /// (Language).
        /// </summary>
        public int languageUsed;
        public ObscuredInt specialToken;
        public ObscuredInt gold;
        public ObscuredInt gachaKey;
        public string email;
        public string shortID;
        /// <summary>
        /// Written by SaveAllData from the local clock as day-month-year text with two-digit day
        /// and month.
        /// </summary>
        public string timeStamp;
        public string compensation;
        public bool gerobakThiefSpawned;
        public List<RepeatableQuestData> repeatableQuestList;
        public List<SaveShopStock> saveShopStockList;
    }

    /// <summary>
    /// One placed world item: its item ID, its pose, and two extra slots whose meaning depends on
    /// the item. SavePickableItems puts a paint ID into specialID, or "isActive"/"" plus the
    /// remaining aura duration into specialID and specialFloat.
    /// </summary>
    [System.Serializable]
    public class Bakso_Object
    {
        public ObscuredString objectID;
        public ObscuredString specialID;
        public ObscuredFloat specialFloat;
        public Vector3 objPosition;
        public Quaternion objRotation;
        /// <summary>
        /// Needed by the field-by-field copy in TranslateUserDataFromFirebase, which sets each
        /// member after construction.
        /// </summary>
        public Bakso_Object()
        {

        }
        /// <summary>
        /// Each overload fills the extra slot it is not given with "" or 0, so every entry built
        /// this way has both slots set. For example, a paint can becomes (id, paintID, 0) and a
        /// plain item becomes (id, "", 0).
        /// </summary>
        public Bakso_Object(ObscuredString objectID, Vector3 objPosition, Quaternion objRotation)
        {
            this.objectID = objectID;
            this.specialID = "";
            this.specialFloat = 0;
            this.objPosition = objPosition;
            this.objRotation = objRotation;
        }
        public Bakso_Object(ObscuredString objectID, ObscuredString specialID, Vector3 objPosition, Quaternion objRotation)
        {
            this.objectID = objectID;
            this.specialID = specialID;
            this.specialFloat = 0;
            this.objPosition = objPosition;
            this.objRotation = objRotation;
        }
        public Bakso_Object(ObscuredString objectID, ObscuredFloat specialFloat, Vector3 objPosition, Quaternion objRotation)
        {
            this.objectID = objectID;
            this.specialID = "";
            this.specialFloat = specialFloat;
            this.objPosition = objPosition;
            this.objRotation = objRotation;
        }
        /// <summary>
        /// The aura form: SavePickableItems passes "isActive" or "" as specialID and the remaining
        /// duration as specialFloat.
        /// </summary>
        public Bakso_Object(ObscuredString objectID, ObscuredString specialID, ObscuredFloat specialFloat, Vector3 objPosition, Quaternion objRotation)
        {
            this.objectID = objectID;
            this.specialID = specialID;
            this.specialFloat = specialFloat;
            this.objPosition = objPosition;
            this.objRotation = objRotation;
        }
    }

    /// <summary>
    /// Progress and claim flag for one quest. SaveQuestData rebuilds the whole list from
    /// QuestManager on each full save.
    /// </summary>
    [System.Serializable]
    public class Quest_Data
    {
        public ObscuredString questID;
        public ObscuredInt currProgress;
        public ObscuredBool isClaimed;
        public Quest_Data()
        {

        }
        /// <summary>
        /// Takes plain values; the assignments convert them into the obscured field types.
        /// </summary>
        public Quest_Data(string id, int prog, bool claimed)
        {
            questID = id;
            currProgress = prog;
            isClaimed = claimed;
        }
    }

    /// <summary>
    /// Colour and texture paint IDs applied to one wall, as stored by the wall manager's
    /// SaveWallPaint call.
    /// </summary>
    [System.Serializable]
    public class Wall_Paint_Data
    {
        public ObscuredString wallID;
        public ObscuredString appliedColorPaintID;
        public ObscuredString appliedTexPaintID;
        public Wall_Paint_Data()
        {

        }
        public Wall_Paint_Data(ObscuredString wallID, ObscuredString appliedColorPaintID, ObscuredString appliedTexPaintID)
        {
            this.wallID = wallID;
            this.appliedColorPaintID = appliedColorPaintID;
            this.appliedTexPaintID = appliedTexPaintID;
        }
    }

    /// <summary>
    /// Both constructors start gerobakPaintID from "" or a given value, so an instance built here
    /// never holds a null ID unless null is passed in.
    /// </summary>
    [System.Serializable]
    public class Gerobak_Paint_Data
    {
        public ObscuredString gerobakPaintID = "";
        public Gerobak_Paint_Data()
        {
            gerobakPaintID = "";
        }
        public Gerobak_Paint_Data(ObscuredString gerobakPaintID)
        {
            this.gerobakPaintID = gerobakPaintID;
        }
    }

    /// <summary>
    /// One held item: its ID plus either a paint ID in specialID or an aura duration in
    /// specialFloat. The constructors leave the unused slot as "" or 0.
    /// </summary>
    [System.Serializable]
    public class Hand_Object
    {
        public ObscuredString objectID;
        public ObscuredString specialID;
        public ObscuredFloat specialFloat;
        public Hand_Object()
        {

        }
        public Hand_Object(string objectID, string specialID)
        {
            this.objectID = objectID;
            this.specialID = specialID;
            this.specialFloat = 0;
        }
        public Hand_Object(string objectID, float specialFloat)
        {
            this.objectID = objectID;
            this.specialID = "";
            this.specialFloat = specialFloat;
        }
    }
    /// <summary>
    /// Menu entry and whether it is in use. The list starts with "menu-1" marked used.
    /// </summary>
    [System.Serializable]
    public class MenuMakananObject
    {
        public ObscuredString menuID;
        public ObscuredBool isUsed;
        public MenuMakananObject(ObscuredString menuID, ObscuredBool isUsed)
        {
            this.menuID = menuID;
            this.isUsed = isUsed;
        }
    }
    /// <summary>
    /// Remaining pay timer for one karyawan ID. SaveTimeKaryawan reads it from
    /// KaryawanScript.timerPay, and LoadTimeKaryawan hands it back through LoadKaryawanTimer.
    /// </summary>
    [System.Serializable]
    public class TimeKaryawan
    {
        public ObscuredString karyawanID;
        public ObscuredFloat timeRemaining;
        public TimeKaryawan()
        {
            
        }
        public TimeKaryawan(ObscuredString karyawanID, ObscuredFloat timeRemaining)
        {
            this.karyawanID = karyawanID;
            this.timeRemaining = timeRemaining;
        }
    }

    /// <summary>
    /// Two counters per repeatable quest. They are copied through unchanged to and from the raw
    /// form as plain ints.
    /// </summary>
    [System.Serializable]
    public class RepeatableQuestData
    {
        public ObscuredInt requestedIdx;
        public ObscuredInt currGivenItemAmount; 
        public RepeatableQuestData(){
        }
        public RepeatableQuestData(ObscuredInt requestedIdx, ObscuredInt currGivenItemAmount) {
            this.requestedIdx = requestedIdx;
            this.currGivenItemAmount = currGivenItemAmount;
        }
    
    }

    /// <summary>
    /// Stock count for one shop item, keyed by itemID. The list is replaced as a whole by
    /// SaveShopStockAmount.
    /// </summary>
    [System.Serializable]
    public class SaveShopStock
    {
        public string itemID;
        public ObscuredInt stockAmount;
        public SaveShopStock(string itemID, ObscuredInt stockAmount) {
            this.stockAmount = stockAmount;
            this.itemID = itemID;
        }
    }

    [Header("Player Data")]
    public ObscuredFloat money;
    public ObscuredFloat rating;
    public ObscuredInt totalNotSleep;
    public ObscuredBool isIncreamentNotSleep;
    public List<Bakso_Object> baksoObjectList;
    public List<Quest_Data> questDataList;
    public List<Wall_Paint_Data> wallPaintDataList;
    public Gerobak_Paint_Data gerobakPaintData;
    public List<Hand_Object> handObjectList;
    public List<ObscuredString> skillList;
    public List<ObscuredString> posterList;
    public List<ObscuredString> paintCanList;
    public List<ObscuredFloat> stockAmountList;
    public ObscuredFloat gasAmount;
    public List<MenuMakananObject> menuMakananList;
    public List<Land> landDataList;
    public RobotData robotData;
    public List<TimeKaryawan> timeKaryawanList;
    /// <summary>
    /// Kept as an obscured string here, but written as a plain string in both save formats.
    /// </summary>
    public ObscuredString compensation;
    public ObscuredBool gerobakThiefSpawned;
    public List<RepeatableQuestData> repeatableQuestList;
    public List<SaveShopStock> saveShopStockList;
    #endregion

    #region SETTINGS_DATA

    private bool _bgmOn;
    private bool sfxOn;
    private float sfxVol;
    private float bgmVol;

    /// <summary>
    /// Raised by the SFXVol and BGMVol setters with the new value.
    /// </summary>
    public UnityEvent<float> OnSFXValueChanged;
    public UnityEvent<float> onBGMValueChanged;

    public ObscuredBool potatoOn;
    public float camSensitivity;
    public ObscuredFloat currTime;

    /// <summary>
    /// The setter stores the value and raises OnSFXValueChanged on every assignment, even when the
    /// value does not change. ResetAllData and both loaders assign through it, so listeners hear
    /// each restored volume. With no listener assigned, ?. skips the call.
    /// </summary>
    public float SFXVol
    {
        get
        {
            return sfxVol;
        }
        set
        {
            sfxVol = value;
            OnSFXValueChanged?.Invoke(sfxVol);
        }
    }
    /// <summary>
    /// Works the same way as SFXVol, raising onBGMValueChanged with the stored value.
    /// </summary>
    public float BGMVol
    {
        get
        {
            return bgmVol;
        }
        set
        {
            bgmVol = value;
            onBGMValueChanged?.Invoke(bgmVol);
        }
    }

    [SerializeField]
    Language languageUsed;
    /// <summary>
    /// ResetAllData and both loaders assign the backing field directly. onLanguagedChanged
    /// therefore fires only when other code sets this property.
    /// </summary>
    public Language LanguageUsed
    {
        get
        {
            return languageUsed;
        }
        set
        {
            languageUsed = value;
            onLanguagedChanged?.Invoke(languageUsed);
        }
    }
    public UnityEvent<Language> onLanguagedChanged;

    #endregion

    #region CURRENCY
    public ObscuredInt specialToken;
    public ObscuredInt gold;
    public ObscuredInt gachaKey;
    #endregion


    #region DLC_LIST
    public List<ObscuredUInt> claimedDLCList;
    #endregion


    public string email;
    public string shortID;
    public string timeStamp;

    #region CHECK_INTERNET_VARIABLE
    [Header("Check Internet Variable")]
    public float timeOut;
    /// <summary>
    /// Handles kept so that a later call can stop a check or timer that is still running before it
    /// starts a new one.
    /// </summary>
    Coroutine checkInet;
    Coroutine timeoutCounter;

    #endregion
    /// <summary>
    /// Resets first, clearing the email and skipping the save, so any field the chosen load path
    /// leaves untouched still holds a new-game value.
    /// </summary>
    void Start()
    {
        ResetAllData(true, false);


        if (buildForPC)
        {
            LoadDataOffline();
        }
        else
        {
            // The timer starts before the check, so a request that never answers still ends on the
            // no-internet panel after timeOut seconds.
            timeoutCounter = StartCoroutine(StartTimeOutCounter());
            CheckInternet();
        }
    }

    #region INTERNET
    /// <summary>
    /// Set to true at the end of both load paths, whether or not save data was actually found.
    /// </summary>
    public bool hasFinishedLoadSaveFile;

    /// <summary>
    /// Stops both coroutines if they were ever started. The handles are not cleared, so calling
    /// this again only repeats the stop calls.
    /// </summary>
    public void StopAllInternetCheckerRoutine()
    {
        if (timeoutCounter != null)
        {
            StopCoroutine(timeoutCounter);
        }
        if (checkInet != null)
        {
            StopCoroutine(checkInet);
        }
    }

    /// <summary>
    /// Throws away any running countdown and begins a fresh full timeOut wait.
    /// </summary>
    public void RestartTimeout()
    {
        if (timeoutCounter != null)
        {
            StopCoroutine(timeoutCounter);
        }
        timeoutCounter = StartCoroutine(StartTimeOutCounter());
    }

    /// <summary>
    /// Stopping the previous check first keeps only one check running. The blocker stays active
    /// until one of the result branches hides it or shows a panel.
    /// </summary>
    public void CheckInternet()
    {
        if (checkInet != null)
        {
            StopCoroutine(checkInet);
        }
        SceneInstance<LoginUIManager>.Instance.blocker.SetActive(true);
        checkInet = StartCoroutine(checkInternetConnection());
    }

    /// <summary>
    /// Decides between three outcomes: no network, a failed request, or a version check whose
    /// result picks sign-in, the outdated panel or the no-internet panel. Every branch that ends
    /// the check stops the timeout so the timer cannot show a second panel.
    /// </summary>
    IEnumerator checkInternetConnection()
    {
        // The device reports no network at all, so no request is sent and the no-internet panel
        // appears at once.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            if (timeoutCounter != null)
            {
                StopCoroutine(timeoutCounter);
            }
            SceneInstance<LoginUIManager>.Instance.blocker.SetActive(true);
            SceneInstance<LoginUIManager>.Instance.noInetPanel.SetActive(true);
        }
        else
        {

            using UnityWebRequest myWr = UnityWebRequest.Get("https://google.com");
            // The using declaration disposes the request when the enclosing block exits. The yield
            // suspends the coroutine until the request completes.
            yield return myWr.SendWebRequest();

            // A null error means the request finished without a reported error, which is taken as
            // proof of a working connection.
            if (myWr.error == null)
            {
                // Marks connectivity on FirebaseManager and stops the timeout. The version check
                // that follows has no timeout of its own in this method.
                FirebaseManager.Instance.internetExist = true;
                if (timeoutCounter != null)
                {
                    StopCoroutine(timeoutCounter);
                }
                SceneInstance<TimeOutForcer>.Instance.counter += 60;
                // Starts the remote version check. Its outcome is polled below through
                // versionChecked.
                FirebaseManager.Instance.CheckingVersion();

                // Suspends until versionChecked leaves 0, so the check has to set it to some
                // non-zero value for this coroutine to continue.
                yield return new WaitUntil(() => FirebaseManager.Instance.versionChecked != 0);

                // Value 1 continues to sign-in, -1 shows the outdated panel, and any other
                // non-zero value falls through to the no-internet panel.
                if (FirebaseManager.Instance.versionChecked == 1)
                {
                    // Auto sign-in runs only when it is enabled and the stored "method" pref is
                    // non-zero. Otherwise the blocker is lifted so the player can pick a login by
                    // hand.
                    if (FirebaseManager.Instance.autoSignInEnable && PlayerPrefs.GetInt("method") != 0)
                    {
                        FirebaseManager.Instance.AutoSignIn();
                    }
                    else
                    {
                        SceneInstance<LoginUIManager>.Instance.blocker.SetActive(false);
                    }
                }
                else if (FirebaseManager.Instance.versionChecked == -1)
                {
                    SceneInstance<LoginUIManager>.Instance.outDatedPanel.SetActive(true);
                }
                else
                {
                    SceneInstance<LoginUIManager>.Instance.noInetPanel.SetActive(true);
                }
            }
            else
            {
                // The request reported an error, so this is treated the same way as having no
                // network.
                if (timeoutCounter != null)
                {
                    StopCoroutine(timeoutCounter);
                }
                SceneInstance<LoginUIManager>.Instance.blocker.SetActive(true);
                SceneInstance<LoginUIManager>.Instance.noInetPanel.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Runs beside checkInternetConnection. If it outlives the wait, it stops the check and leaves
    /// the blocker and no-internet panel showing.
    /// </summary>
    IEnumerator StartTimeOutCounter()
    {
        // WaitForSecondsRealtime ignores Time.timeScale, so a paused or scaled game does not
        // stretch the timeout.
        yield return new WaitForSecondsRealtime(timeOut);
        SceneInstance<LoginUIManager>.Instance.blocker.SetActive(false);
        // Stops the check so a late response cannot change the panels after the timeout has
        // already reported failure.
        if (checkInet != null)
        {
            StopCoroutine(checkInet);
        }
        SceneInstance<LoginUIManager>.Instance.blocker.SetActive(true);
        SceneInstance<LoginUIManager>.Instance.noInetPanel.SetActive(true);
    }
    #endregion

    #region SAVE_LOAD
    /// <summary>
    /// Restores new-game values on the singleton instance. Lists are cleared in place, so the same
    /// list objects stay referenced, while gerobakPaintData and robotData get new objects. For
    /// example, after a reset skillList holds seven entries, stockAmountList holds five zeros, and
    /// menuMakananList holds only "menu-1".
    /// </summary>
    public void ResetAllData(bool includeResetEmail, bool includeSave)
    {
        Singleton<OfflineDataManager>.Instance.claimedDLCList.Clear();
        Singleton<OfflineDataManager>.Instance.money = 0;
        Singleton<OfflineDataManager>.Instance.rating = 1;
        Singleton<OfflineDataManager>.Instance.totalNotSleep = 0;

        Singleton<OfflineDataManager>.Instance.baksoObjectList.Clear();
        Singleton<OfflineDataManager>.Instance.questDataList.Clear();

        Singleton<OfflineDataManager>.Instance.wallPaintDataList.Clear();
        Singleton<OfflineDataManager>.Instance.gerobakPaintData = new Gerobak_Paint_Data("");
        Singleton<OfflineDataManager>.Instance.handObjectList.Clear();

        Singleton<OfflineDataManager>.Instance.skillList.Clear();
        Singleton<OfflineDataManager>.Instance.gasAmount = 50;
        // The seven starting skills. LoadSkills later also makes sure gasUnlock-1, landUnlock-1
        // and robotDrinkUnlock-1 are present.
        Singleton<OfflineDataManager>.Instance.skillList.AddRange(new ObscuredString[] {
            "walkingSpeed-1",
            "cook-1",
            "endHour-1",
            "maxRating-1",
            "menu-1",
            "gerobakUnlock-1",
            "rumahUnlock-1"
        });
        Singleton<OfflineDataManager>.Instance.posterList.Clear();
        Singleton<OfflineDataManager>.Instance.paintCanList.Clear();

        Singleton<OfflineDataManager>.Instance.stockAmountList.Clear();
        // Five zero entries, one per stock slot. LoadStockAmount writes them back by index into
        // gerobak.baksoStocks.
        Singleton<OfflineDataManager>.Instance.stockAmountList.AddRange(new ObscuredFloat[] { 0f, 0f, 0f, 0f, 0f });

        Singleton<OfflineDataManager>.Instance.menuMakananList.Clear();
        // The starting menu is marked in use. LoadMenuMakanan adds the same entry when it finds
        // the list empty.
        Singleton<OfflineDataManager>.Instance.menuMakananList.Add(new MenuMakananObject("menu-1", true));

        Singleton<OfflineDataManager>.Instance.timeKaryawanList.Clear();
        Singleton<OfflineDataManager>.Instance.landDataList.Clear();
        Singleton<OfflineDataManager>.Instance.robotData = new RobotData();
        // Assigned through the properties, so volume listeners are notified of the reset values.
        Singleton<OfflineDataManager>.Instance.BGMVol = 1;
        Singleton<OfflineDataManager>.Instance.SFXVol = 1;
        Singleton<OfflineDataManager>.Instance.potatoOn = false;
        Singleton<OfflineDataManager>.Instance.camSensitivity = 1;
        // Start value for currTime. A full save later replaces it with dayNightManager.timeOfDay.
        Singleton<OfflineDataManager>.Instance.currTime = 8;
        Singleton<OfflineDataManager>.Instance.languageUsed = Language.English;
        Singleton<OfflineDataManager>.Instance.specialToken = 0;
        Singleton<OfflineDataManager>.Instance.gold = 0;
        Singleton<OfflineDataManager>.Instance.gachaKey = 0;

        Singleton<OfflineDataManager>.Instance.shortID = "";
        Singleton<OfflineDataManager>.Instance.compensation = "";
        Singleton<OfflineDataManager>.Instance.gerobakThiefSpawned = false;
        Singleton<OfflineDataManager>.Instance.repeatableQuestList.Clear();
        Singleton<OfflineDataManager>.Instance.saveShopStockList.Clear();

        // Start passes true, so the email is blank before any load. Both loaders keep whatever
        // email is present when the loaded one is empty.
        if (includeResetEmail)
        {
            Singleton<OfflineDataManager>.Instance.email = "";
        }

        // Writes the reset values over the local save right away, without collecting scene state
        // and without uploading.
        if (includeSave)
        {
            SaveAllData(false, false);
        }
    }

    /// <summary>
    /// Builds the local save. getAllData first gathers quests, world and held items, paint, time of
    /// day and repeatable quests from the scene. GameManager values are then read whenever
    /// GameManager exists. The result is written locally, and uploaded only when saveToFirebase is
    /// true. Calling it with both flags false only serializes the fields as they stand.
    /// </summary>
    public void SaveAllData(bool getAllData = false, bool saveToFirebase = false)
    {
        // The full gather needs both GameManager and QuestManager. Without either one, the quest,
        // item, paint and time-of-day data keep their current values.
        if (getAllData && SceneInstance<GameManager>.Instance != null && SceneInstance<QuestManager>.Instance != null)
        {
            SaveQuestData();
            SavePickableItems();
            SavePickableItemsInHand();
            SceneInstance<GameManager>.Instance.wallManager.SaveWallPaint();
            SceneInstance<PaintGerobakManager>.Instance?.SaveGerobakPaintData();
            // Stores the day-night clock so a later load restores the same time of day.
            currTime = SceneInstance<GameManager>.Instance.dayNightManager.timeOfDay;
            SceneInstance<GameManager>.Instance.repeatableQuestManager.SaveRepeatableQuests();
        }

        // Runs even when getAllData is false, so currency, rating, gas, robot, stock, menu, skill,
        // karyawan, land and shop data are always refreshed while a GameManager is present.
        if (SceneInstance<GameManager>.Instance != null)
        {
            money = SceneInstance<GameManager>.Instance.Money;
            rating = SceneInstance<GameManager>.Instance.Rating;
            totalNotSleep = SceneInstance<GameManager>.Instance.TotalNotSleep;
            isIncreamentNotSleep = SceneInstance<GameManager>.Instance.IsIncreamentNotSleep;
            specialToken = SceneInstance<GameManager>.Instance.SpecialToken;
            gold = SceneInstance<GameManager>.Instance.Gold;
            gachaKey = SceneInstance<GameManager>.Instance.GachaKey;
            gasAmount = SceneInstance<GameManager>.Instance.gerobak.currGasAmount;
            robotData = SceneInstance<GameManager>.Instance.robotDrinkScript.RobotData;

            gerobakPaintData.gerobakPaintID = SceneInstance<PaintGerobakManager>.Instance.GerobakPaintID;

            SaveStockAmount();
            SaveMenuMakananPlayer();
            SaveSkills();
            SaveTimeKaryawan();
            SaveLandData();
            SaveShopStockAmount();

            // Recomputed on each save: true only when at least one thief gerobak exists and the
            // first one in the list is not in the Exit state.
            gerobakThiefSpawned = false;
            if (SceneInstance<GameManager>.Instance.npcSpawner.spawnedThiefGerobak.Count > 0 && SceneInstance<GameManager>.Instance.npcSpawner.spawnedThiefGerobak[0].State != ThiefGerobakState.Exit)
            {
                gerobakThiefSpawned = true;
            }
            SceneInstance<SteamDLCChecker>.Instance.SaveClaimedDLC();
        }

        // The object initializer assigns references, so the snapshot points at the same list
        // objects as this manager, and serialization reads their current contents.
        PlayerData_Storage storage = new PlayerData_Storage
        {
            claimedDLCList = claimedDLCList,
            money = money,
            rating = rating,
            totalNotSleep = totalNotSleep,
            isIncreamentNotSleep = isIncreamentNotSleep,
            baksoObjectList = baksoObjectList,
            questDataList = questDataList,
            wallPaintDataList = wallPaintDataList,
            gerobakPaintData = gerobakPaintData,
            handObjectList = handObjectList,
            skillList = skillList,
            posterList = posterList,
            paintCanList = paintCanList,
            stockAmountList = stockAmountList,
            gasAmount = gasAmount,
            menuMakananList = menuMakananList,
            landDataList = landDataList,
            robotData = robotData,
            timeKaryawanList = timeKaryawanList,
            bgmVol = BGMVol,
            sfxVol = SFXVol,
            potatoOn = potatoOn,
            camSensitivity = camSensitivity,
            currTime = currTime,
            languageUsed = (int)languageUsed,
            specialToken = specialToken,
            gold = gold,
            gachaKey = gachaKey,
            email = email,
            shortID = shortID,
            compensation = compensation,
            gerobakThiefSpawned = gerobakThiefSpawned,
            repeatableQuestList = repeatableQuestList,
            saveShopStockList = saveShopStockList,
            timeStamp = DateTime.Now.ToString("dd-MM-yyyy")
        };

        // JsonUtility writes the whole snapshot into one JSON string. The local copy is stored
        // before any upload is tried.
        string jsonFileStorage = JsonUtility.ToJson(storage);
        SaveDataLocally(jsonFileStorage);

        // The upload happens only when a FirebaseManager instance exists and the caller asked for
        // it.
        if (FirebaseManager.Instance != null & saveToFirebase)
        {
            SaveToFirebase();
        }
    }

    /// <summary>
    /// Builds the plain-typed remote copy from the current fields without reading the scene, so it
    /// sends whatever was last collected. Implicit conversions turn every obscured value into a
    /// plain float, int, bool or string before JsonUtility writes the result, which then goes to
    /// GoUpdateSaveData.
    /// </summary>
    public void SaveToFirebase()
    {
        if (FirebaseManager.Instance != null)
        {
            PlayerData_Storage_Raw data = new PlayerData_Storage_Raw();

            data.money = money;
            data.rating = rating;
            data.totalNotSleep = totalNotSleep;
            data.isIncreamentNotSleep = isIncreamentNotSleep;

            data.baksoObjectList = new List<Bakso_Object_Raw>();
            for (int i = 0; i < baksoObjectList.Count; i++)
            {
                Bakso_Object_Raw bsObj = new Bakso_Object_Raw();
                bsObj.objectID = baksoObjectList[i].objectID;
                bsObj.objPosition = baksoObjectList[i].objPosition;
                bsObj.objRotation = baksoObjectList[i].objRotation;
                bsObj.specialID = baksoObjectList[i].specialID;
                bsObj.specialFloat = baksoObjectList[i].specialFloat;

                data.baksoObjectList.Add(bsObj);
            }

            data.questDataList = new List<Quest_Data_Raw>();
            for (int i = 0; i < questDataList.Count; i++)
            {
                Quest_Data_Raw questData = new Quest_Data_Raw();
                questData.questID = questDataList[i].questID;
                questData.currProgress = questDataList[i].currProgress;
                questData.isClaimed = questDataList[i].isClaimed;

                data.questDataList.Add(questData);
            }

            data.wallPaintDataList = new List<Wall_Paint_Data_Raw>();
            for (int i = 0; i < wallPaintDataList.Count; i++)
            {
                Wall_Paint_Data_Raw wallPaintData = new Wall_Paint_Data_Raw();
                wallPaintData.wallID = wallPaintDataList[i].wallID;
                wallPaintData.appliedColorPaintID = wallPaintDataList[i].appliedColorPaintID;
                wallPaintData.appliedTexPaintID = wallPaintDataList[i].appliedTexPaintID;

                data.wallPaintDataList.Add(wallPaintData);
            }

            data.gerobakPaintData = new Gerobak_Paint_Data_Raw
            {
                gerobakPaintID = gerobakPaintData.gerobakPaintID
            };

            data.handObjectList = new List<Hand_Object_Raw>();
            for (int i = 0; i < handObjectList.Count; i++)
            {
                Hand_Object_Raw handObj = new Hand_Object_Raw();
                // A null hand slot becomes an empty raw entry instead of being dropped, so list
                // positions still match inventory slot positions.
                if (handObjectList[i] == null) { data.handObjectList.Add(handObj); continue; }
                handObj.objectID = handObjectList[i].objectID;
                handObj.specialID = handObjectList[i].specialID;
                handObj.specialFloat = handObjectList[i].specialFloat;

                data.handObjectList.Add(handObj);
            }

            // Each ObscuredString converts to a plain string as it is added, because the Raw lists
            // hold string.
            data.skillList = new List<string>();
            for (int i = 0; i < skillList.Count; i++)
            {
                data.skillList.Add(skillList[i]);
            }

            data.posterList = new List<string>();
            for (int i = 0; i < posterList.Count; i++)
            {
                data.posterList.Add(posterList[i]);
            }

            data.paintCanList = new List<string>();
            for (int i = 0; i < paintCanList.Count; i++)
            {
                data.paintCanList.Add(paintCanList[i]);
            }

            data.stockAmountList = new List<float>();
            for (int i = 0; i < stockAmountList.Count; i++)
            {
                data.stockAmountList.Add(stockAmountList[i]);
            }

            data.gasAmount = gasAmount;

            data.menuMakananList = new List<MenuMakanan_Raw>();
            for (int i = 0; i < menuMakananList.Count; i++)
            {
                data.menuMakananList.Add(new MenuMakanan_Raw(menuMakananList[i].menuID, menuMakananList[i].isUsed));
            }
            data.timeKaryawanList = new List<TimeKaryawan_Raw>();
            for (int i = 0; i < timeKaryawanList.Count; i++)
            {
                data.timeKaryawanList.Add(new TimeKaryawan_Raw(timeKaryawanList[i].karyawanID, timeKaryawanList[i].timeRemaining));
            }

            data.landDataList = new List<LandData_Raw>();
            for (int i = 0; i < landDataList.Count; i++)
            {
                data.landDataList.Add(new LandData_Raw(
                    landDataList[i].itemID,
                    landDataList[i].seedID,
                    landDataList[i].currentState,
                    landDataList[i].currentDuration,
                    landDataList[i].currentThrist
                ));
            }
            // drinkItems passes the same array reference on, while the other three robot values
            // are copied as plain numbers.
            data.robotData = new RobotData_Raw
            {
                currentBatteryDuration = this.robotData.currentBatteryDuration,
                currentState = this.robotData.currentState,
                currentDrink = this.robotData.currentDrink,
                drinkItems = this.robotData.drinkItems,
            };
            data.bgmVol = BGMVol;
            data.sfxVol = SFXVol;
            data.potatoOn = potatoOn;
            data.camSensitivity = camSensitivity;
            data.currTime = currTime;
            data.languageUsed = (int)languageUsed;
            data.specialToken = specialToken;
            data.gold = gold;
            data.gachaKey = gachaKey;
            data.email = email;
            data.shortID = shortID;
            // Stamped again at upload time with the same day-month-year format as the local save.
            data.timeStamp = DateTime.Now.ToString("dd-MM-yyyy");
            data.compensation = compensation;

            data.gerobakThiefSpawned = gerobakThiefSpawned;
            data.repeatableQuestList = new List<RepeatableQuestData_Raw>();
            for (int i = 0; i < repeatableQuestList.Count; i++)
            {
                data.repeatableQuestList.Add(new RepeatableQuestData_Raw(
                    repeatableQuestList[i].requestedIdx,
                    repeatableQuestList[i].currGivenItemAmount
                ));
            }
            data.saveShopStockList = new List<SaveShopStock_Raw>();
            for (int i = 0; i < saveShopStockList.Count; i++)
            {
                data.saveShopStockList.Add(new SaveShopStock_Raw(
                    saveShopStockList[i].itemID,
                    saveShopStockList[i].stockAmount
                ));
            }

            string jsonFileStorage = JsonUtility.ToJson(data);

            FirebaseManager.Instance.GoUpdateSaveData(jsonFileStorage);
        }
    }

    /// <summary>
    /// The whole save lives under the single key "BaksoPC". LoadDataOffline reads the same key with
    /// "" as its fallback.
    /// </summary>
    private void SaveDataLocally(string saveJson)
    {
        ObscuredPrefs.Set<string>("BaksoPC", saveJson);
    }

    /// <summary>
    /// Plain-typed mirror of PlayerData_Storage used for the remote save. It has no claimedDLCList,
    /// so DLC claims travel only in the local format.
    /// </summary>
    [System.Serializable]
    public class PlayerData_Storage_Raw
    {
        public float money;
        public float rating;
        public int totalNotSleep;
        public bool isIncreamentNotSleep;
        public List<Bakso_Object_Raw> baksoObjectList;
        public List<Quest_Data_Raw> questDataList;
        public List<Wall_Paint_Data_Raw> wallPaintDataList;
        public List<Hand_Object_Raw> handObjectList;
        public Gerobak_Paint_Data_Raw gerobakPaintData;
        public List<string> skillList;
        public List<string> posterList;
        public List<string> paintCanList;
        public List<float> stockAmountList;
        public float gasAmount;
        public List<MenuMakanan_Raw> menuMakananList;
        public List<TimeKaryawan_Raw> timeKaryawanList;
        public List<LandData_Raw> landDataList;
        public RobotData_Raw robotData;
        public bool bgmOn;
        public bool sfxOn;
        public float bgmVol;
        public float sfxVol;
        public bool potatoOn;
        public float camSensitivity;
        public float currTime;
        public int languageUsed;
        public int specialToken;
        public int gold;
        public int gachaKey;
        public string email;
        public string shortID;
        public string timeStamp;
        public string compensation;
        public bool gerobakThiefSpawned;
        public List<RepeatableQuestData_Raw> repeatableQuestList;
        public List<SaveShopStock_Raw> saveShopStockList;
    }

    /// <summary>
    /// Plain mirror of Bakso_Object. SaveToFirebase fills it field by field, and
    /// TranslateUserDataFromFirebase reads it back the same way.
    /// </summary>
    [System.Serializable]
    public class Bakso_Object_Raw
    {
        public string objectID;
        public string specialID;
        public float specialFloat;
        public Vector3 objPosition;
        public Quaternion objRotation;
    }

    [System.Serializable]
    public class Quest_Data_Raw
    {
        public string questID;
        public int currProgress;
        public bool isClaimed;
    }
    [System.Serializable]
    public class Wall_Paint_Data_Raw
    {
        public string wallID;
        public string appliedColorPaintID;
        public string appliedTexPaintID;
    }
    [System.Serializable]
    public class Gerobak_Paint_Data_Raw
    {
        public string gerobakPaintID = "";
    }

    [System.Serializable]
    public class Hand_Object_Raw
    {
        public string objectID;
        public string specialID;
        public float specialFloat;
    }
    /// <summary>
    /// Unlike MenuMakananObject, this carries plain string and bool values, which are converted
    /// from the obscured fields during upload.
    /// </summary>
    [System.Serializable]
    public class MenuMakanan_Raw
    {
        public string menuID;
        public bool isUsed;
        public MenuMakanan_Raw(string menuID, bool isUsed)
        {
            this.menuID = menuID;
            this.isUsed = isUsed;
        }
    }
    [System.Serializable]
    public class TimeKaryawan_Raw
    {
        public string karyawanID;
        public float timeRemaining;
        public TimeKaryawan_Raw()
        {

        }
        public TimeKaryawan_Raw(string karyawanID, float timeRemaining)
        {
            this.karyawanID = karyawanID;
            this.timeRemaining = timeRemaining;
        }
    }
    /// <summary>
    /// Carries the five Land values passed to the Land constructor. currentState is stored as an
    /// int here.
    /// </summary>
    [System.Serializable]
    public class LandData_Raw
    {
        public string itemID;
        public string seedID;
        public int currentState;
        public float currentDuration;
        public float currentThrist;
        public LandData_Raw(string itemID, string seedID, int currentState, float currentDuration, float currentThrist)
        {

            this.itemID = itemID;
            this.seedID = seedID;
            this.currentState = currentState;
            this.currentDuration = currentDuration;
            this.currentThrist = currentThrist;
        }
    }
    /// <summary>
    /// Plain copy of RobotData. It shares the drinkItems array with the source object instead of
    /// holding its own copy.
    /// </summary>
    [System.Serializable]
    public class RobotData_Raw
    {
        public float currentBatteryDuration;
        public float currentDrink;
        public int currentState;
        public DrinkItem[] drinkItems;

        public RobotData_Raw()
        {

        }
        /// <summary>
        /// The first argument goes to currentDrink and the second to currentBatteryDuration.
        /// SaveToFirebase uses the object initializer instead of this constructor.
        /// </summary>
        public RobotData_Raw(float maximumDrink, float maximumDurationBattery, int state, DrinkItem[] drinkItems)
        {
            this.currentDrink = maximumDrink;
            this.currentBatteryDuration = maximumDurationBattery;
            this.currentState = state;
            this.drinkItems = drinkItems;
        }
    }




    [System.Serializable]
    public class RepeatableQuestData_Raw
    {
        public int requestedIdx;
        public int currGivenItemAmount;
        public RepeatableQuestData_Raw()
        {
        }
        public RepeatableQuestData_Raw(int requestedIdx, int currGivenItemAmount) {
            this.requestedIdx = requestedIdx;
            this.currGivenItemAmount = currGivenItemAmount;
        }
    }
    [System.Serializable]
    public class SaveShopStock_Raw
    {
        public string itemID;
        public int stockAmount;
        public SaveShopStock_Raw()
        {

        }
        public SaveShopStock_Raw(string itemID, int stockAmount) {
            this.itemID = itemID;
            this.stockAmount = stockAmount;
        }
    }
    /// <summary>
    /// Replaces the live fields with a remote save given as JSON text, then asks FirebaseManager to
    /// load the game scene. Most lists are rebuilt entry by entry into new obscured-type lists. A
    /// few values are kept from ResetAllData when their key is absent, and claimedDLCList is never
    /// touched here because the remote format has no such field.
    /// </summary>
    public void TranslateUserDataFromFirebase(string raw)
    {
        PlayerData_Storage_Raw rawData = new PlayerData_Storage_Raw();
        // FromJson returns a new instance, so the object created on the line above is replaced.
        // Fields absent from the JSON keep their declared defaults in the returned instance.
        rawData = JsonUtility.FromJson<PlayerData_Storage_Raw>(raw);

        money = rawData.money;
        rating = rawData.rating;
        totalNotSleep = rawData.totalNotSleep;
        isIncreamentNotSleep = rawData.isIncreamentNotSleep;
        baksoObjectList = new List<Bakso_Object>();
        for (int i = 0; i < rawData.baksoObjectList.Count; i++)
        {
            Bakso_Object bsObj = new Bakso_Object();
            bsObj.objectID = rawData.baksoObjectList[i].objectID;
            bsObj.objPosition = rawData.baksoObjectList[i].objPosition;
            bsObj.objRotation = rawData.baksoObjectList[i].objRotation;
            bsObj.specialID = rawData.baksoObjectList[i].specialID;
            bsObj.specialFloat = rawData.baksoObjectList[i].specialFloat;

            baksoObjectList.Add(bsObj);
        }

        questDataList = new List<Quest_Data>();
        for (int i = 0; i < rawData.questDataList.Count; i++)
        {
            Quest_Data questData = new Quest_Data();
            questData.questID = rawData.questDataList[i].questID;
            questData.currProgress = rawData.questDataList[i].currProgress;
            questData.isClaimed = rawData.questDataList[i].isClaimed;

            questDataList.Add(questData);
        }

        wallPaintDataList = new List<Wall_Paint_Data>();
        for (int i = 0; i < rawData.wallPaintDataList.Count; i++)
        {
            Wall_Paint_Data wallPaintData = new Wall_Paint_Data();
            wallPaintData.wallID = rawData.wallPaintDataList[i].wallID;
            wallPaintData.appliedColorPaintID = rawData.wallPaintDataList[i].appliedColorPaintID;
            wallPaintData.appliedTexPaintID = rawData.wallPaintDataList[i].appliedTexPaintID;

            wallPaintDataList.Add(wallPaintData);
        }

        gerobakPaintData = new Gerobak_Paint_Data
        {
            gerobakPaintID = rawData.gerobakPaintData.gerobakPaintID
        };

        handObjectList = new List<Hand_Object>();
        for (int i = 0; i < rawData.handObjectList.Count; i++)
        {
            Hand_Object handObj = new Hand_Object();
            handObj.objectID = rawData.handObjectList[i].objectID;
            handObj.specialID = rawData.handObjectList[i].specialID;
            handObj.specialFloat = rawData.handObjectList[i].specialFloat;

            handObjectList.Add(handObj);
        }

        skillList = new List<ObscuredString>();
        for (int i = 0; i < rawData.skillList.Count; i++)
        {
            skillList.Add(rawData.skillList[i]);
        }

        posterList = new List<ObscuredString>();
        for (int i = 0; i < rawData.posterList.Count; i++)
        {
            posterList.Add(rawData.posterList[i]);
        }

        paintCanList = new List<ObscuredString>();
        for (int i = 0; i < rawData.paintCanList.Count; i++)
        {
            paintCanList.Add(rawData.paintCanList[i]);
        }

        // The key test is a plain substring search over the whole JSON text. When
        // "stockAmountList" is not found, the five zeros set by ResetAllData stay in place.
        if (raw.Contains("stockAmountList"))
        {
            stockAmountList = new List<ObscuredFloat>();
            for (int i = 0; i < rawData.stockAmountList.Count; i++)
            {
                stockAmountList.Add(rawData.stockAmountList[i]);
            }
        }

        // For example, JSON without a "gasAmount" key leaves gasAmount at 50 from ResetAllData
        // instead of the 0 default that FromJson would give.
        if (raw.Contains("gasAmount"))
        {
            gasAmount = rawData.gasAmount;
        }

        // When the key is missing, menuMakananList keeps its reset content of a single used
        // "menu-1".
        if (raw.Contains("menuMakananList"))
        {
            menuMakananList = new List<MenuMakananObject>();
            for (int i = 0; i < rawData.menuMakananList.Count; i++)
            {
                menuMakananList.Add(new MenuMakananObject(rawData.menuMakananList[i].menuID, rawData.menuMakananList[i].isUsed));
            }
        }

        timeKaryawanList = new List<TimeKaryawan>();
        for (int i = 0; i < rawData.timeKaryawanList.Count; i++)
        {
            timeKaryawanList.Add(new TimeKaryawan(rawData.timeKaryawanList[i].karyawanID, rawData.timeKaryawanList[i].timeRemaining));
        }

        landDataList = new List<Land>();
        for (int i = 0; i < rawData.landDataList.Count; i++)
        {
            landDataList.Add(new Land(rawData.landDataList[i].itemID,
                    rawData.landDataList[i].seedID,
                    rawData.landDataList[i].currentState,
                    rawData.landDataList[i].currentDuration,
                    rawData.landDataList[i].currentThrist));
        }
        robotData = new RobotData
        {
            currentBatteryDuration = rawData.robotData.currentBatteryDuration,
            currentDrink = rawData.robotData.currentDrink,
            currentState = rawData.robotData.currentState,
            drinkItems = rawData.robotData.drinkItems,
        };
        // The volumes are applied only when their keys appear, and through the properties, so
        // listeners receive the restored values.
        if (raw.Contains("bgmVol"))
        {
            BGMVol = rawData.bgmVol;
        }
        if (raw.Contains("sfxVol"))
        {
            SFXVol = rawData.sfxVol;
        }
        potatoOn = rawData.potatoOn;
        camSensitivity = rawData.camSensitivity;
        currTime = rawData.currTime;
        // Assigns the backing field, so onLanguagedChanged is not raised by this load.
        languageUsed = (Language)rawData.languageUsed;
        specialToken = rawData.specialToken;
        gold = rawData.gold;
        gachaKey = rawData.gachaKey;
        // An empty remote email keeps the email already held, for example one set during sign-in
        // before this load ran.
        if (rawData.email != "")
        {
            email = rawData.email;
        }
        // The shortID is replaced only by a non-null, non-empty value.
        if (rawData.shortID != null && rawData.shortID != "")
        {
            shortID = rawData.shortID;
        }
        timeStamp = rawData.timeStamp;
        compensation = rawData.compensation;
        gerobakThiefSpawned = rawData.gerobakThiefSpawned;
        repeatableQuestList = new List<RepeatableQuestData>();
        for (int i = 0; i < rawData.repeatableQuestList.Count; i++)
        {
            repeatableQuestList.Add(new RepeatableQuestData(
                rawData.repeatableQuestList[i].requestedIdx,
                rawData.repeatableQuestList[i].currGivenItemAmount
            ));
        }
        saveShopStockList = new List<SaveShopStock>();
        for (int i = 0; i < rawData.saveShopStockList.Count; i++)
        {
            saveShopStockList.Add(new SaveShopStock(
                rawData.saveShopStockList[i].itemID,
                rawData.saveShopStockList[i].stockAmount
            ));
        }

        // The scene load is requested before hasFinishedLoadSaveFile is set. With no
        // FirebaseManager, only a log line is written and the flag is still set.
        if (FirebaseManager.Instance != null)
        {
            FirebaseManager.Instance.LoadGameScene();
        }
        else
        {
            Debug.Log("FIREBASE MANAGER NOT FOUND!");
        }
        hasFinishedLoadSaveFile = true;
    }

    /// <summary>
    /// Reads the local save and copies it into the fields. If no save exists, every field keeps its
    /// ResetAllData value. When a FirebaseManager is passed, it loads the game scene in both cases;
    /// Start calls this without one.
    /// </summary>
    public void LoadDataOffline(FirebaseManager firebaseManager = null)
    {
        // "" is the fallback when the key is absent, and it selects the no-save branch below.
        string loadedJson = ObscuredPrefs.Get<string>("BaksoPC", "");

        if (loadedJson != "")
        {
            PlayerData_Storage data = new PlayerData_Storage();
            data = JsonUtility.FromJson<PlayerData_Storage>(loadedJson);


            // Only the local format carries DLC claims, and the list is taken as deserialized.
            claimedDLCList = data.claimedDLCList;

            money = data.money;
            rating = data.rating;
            totalNotSleep = data.totalNotSleep;
            isIncreamentNotSleep = data.isIncreamentNotSleep;
            // Lists from the deserialized object are taken as they are, not copied, so these
            // fields now refer to the lists JsonUtility created.
            baksoObjectList = data.baksoObjectList;
            questDataList = data.questDataList;
            wallPaintDataList = data.wallPaintDataList;
            gerobakPaintData = data.gerobakPaintData;
            handObjectList = data.handObjectList;
            skillList = data.skillList;
            posterList = data.posterList;
            paintCanList = data.paintCanList;
            // The same substring key checks as the remote path, so a save without these keys keeps
            // the ResetAllData values for stock, gas, menu and volumes.
            if (loadedJson.Contains("stockAmountList"))
            {
                stockAmountList = data.stockAmountList;
            }
            if (loadedJson.Contains("gasAmount"))
            {
                gasAmount = data.gasAmount;
            }
            if (loadedJson.Contains("menuMakananList"))
            {
                menuMakananList = data.menuMakananList;
            }

            timeKaryawanList = data.timeKaryawanList;
            landDataList = data.landDataList;
            robotData = data.robotData;
            if (loadedJson.Contains("bgmVol"))
            {
                BGMVol = data.bgmVol;
            }
            if (loadedJson.Contains("sfxVol"))
            {
                SFXVol = data.sfxVol;
            }

            potatoOn = data.potatoOn;
            camSensitivity = data.camSensitivity;
            currTime = data.currTime;
            // Assigns the backing field, so language listeners are not notified by this load.
            languageUsed = (Language)data.languageUsed;
            specialToken = data.specialToken;
            gold = data.gold;
            gachaKey = data.gachaKey;

            compensation = data.compensation;
            gerobakThiefSpawned = data.gerobakThiefSpawned;
            repeatableQuestList = data.repeatableQuestList;
            saveShopStockList = data.saveShopStockList;
            // An empty stored email keeps the current one, and an empty or null shortID keeps the
            // current shortID.
            if (data.email != "")
            {
                email = data.email;
            }
            if (data.shortID != null && data.shortID != "")
            {
                shortID = data.shortID;
            }
            timeStamp = data.timeStamp;

            // The scene load is requested only when a manager was passed in. It happens after all
            // fields are set, so the scene's Load* calls see the loaded values.
            if (firebaseManager != null)
            {
                firebaseManager.LoadGameScene();
            }
        }
        else
        {
            if (firebaseManager != null)
            {
                firebaseManager.LoadGameScene();
            }
        }

        // Set in both branches, so callers waiting on this flag continue even when no save was
        // found.
        hasFinishedLoadSaveFile = true;
    }

    #region SAVE_DATA

    /// <summary>
    /// Rebuilds questDataList from QuestManager.QuestDatas in their enumeration order, replacing
    /// the previous contents.
    /// </summary>
    private void SaveQuestData()
    {
        questDataList.Clear();
        foreach (QuestData questData in SceneInstance<QuestManager>.Instance.QuestDatas)
        {
            questDataList.Add(new Quest_Data(questData.QuestID, questData.CurrentProgress, questData.isClaimed));
        }
    }

    /// <summary>
    /// Builds a new list describing every saveable direct child of pickableItemsParent, then swaps
    /// it in for baksoObjectList. An item is saved only when it sits above y = -1000, lacks the
    /// NoSave flag and has a PickablesScript.
    /// </summary>
    private void SavePickableItems()
    {
        List<GameObject> pickableItemsObjects = new List<GameObject>();
        // Enumerating a Transform visits its direct children only, so items nested deeper are not
        // saved.
        foreach (Transform pickableItemsPos in SceneInstance<GameManager>.Instance.pickableItemsParent)
        {
            // Children at or below y = -1000 are left out. LoadPickableItems applies the same
            // cut-off when it restores items.
            if (pickableItemsPos.position.y > -1000)
            {
                pickableItemsObjects.Add(pickableItemsPos.gameObject);
            }
        }

        List<Bakso_Object> outputBaksoObj = new List<Bakso_Object>();
        foreach (GameObject baksoObjJson in pickableItemsObjects)
        {
            bool shouldBeAdded = true;
            EntityEnumFlag entityEnumEntity = baksoObjJson.GetComponent<EntityEnumFlag>();
            if (entityEnumEntity)
            {
                // HasFlag checks a single bit, so NoSave combined with other flags still excludes
                // the object.
                if (entityEnumEntity.EntityEnum.HasFlag(EntityEnum.NoSave))
                {
                    shouldBeAdded = false;
                }
            }

            if (shouldBeAdded)
            {
                PickablesScript pickables = baksoObjJson.GetComponent<PickablesScript>();
                if (pickables != null)
                {
                    string specialID = "";

                    // A paint can stores its PaintID in specialID. That value is used only when
                    // the object has no BaseItemAura.
                    PaintCanScript paintScript = baksoObjJson.GetComponent<PaintCanScript>();
                    if (paintScript)
                    {
                        specialID = paintScript.PaintID;
                    }

                    // The aura branch wins when both scripts are present. It stores "isActive" or
                    // "" plus the remaining ItemDuration, so a paint ID on the same object is not
                    // recorded.
                    BaseItemAura auraBaseScript = baksoObjJson.GetComponent<BaseItemAura>();
                    if (auraBaseScript)
                    {
                        string specialIDAura = "";

                        if (auraBaseScript.IsActive)
                        {
                            specialIDAura = "isActive";
                        }

                        outputBaksoObj.Add(new Bakso_Object(
                            pickables.itemToPlace.itemID,
                            specialIDAura,
                            auraBaseScript.ItemDuration,
                            baksoObjJson.transform.position,
                            baksoObjJson.transform.rotation
                        ));
                    }
                    else
                    {
                        outputBaksoObj.Add(new Bakso_Object(pickables.itemToPlace.itemID, specialID, baksoObjJson.transform.position, baksoObjJson.transform.rotation));
                    }

                }
            }

        }
        // The field now points at the new list, and the previous list object is left unchanged.
        baksoObjectList = outputBaksoObj;
    }
    /// <summary>
    /// Spawns every saved world item under pickableItemsParent at its saved pose, then reapplies
    /// aura duration and state, paint ID, kinematic physics for wall and ceiling items, and the DLC
    /// ownership check. Items are added to whatever is already in the scene, since nothing is
    /// cleared first.
    /// </summary>
    public void LoadPickableItems()
    {
        foreach (Bakso_Object objData in baksoObjectList)
        {
            BuildItem prefabObj = SceneInstance<DataManager>.Instance.GetBuildItemPrefab(objData.objectID);
            // Skips entries whose prefab lookup yields nothing (the comparison with false goes
            // through BuildItem's conversion to bool) and entries at or below y = -1000.
            if (prefabObj != false && objData.objPosition.y > -1000)
            {
                GameObject pickableItemInstance = Instantiate(prefabObj.Prefab, SceneInstance<GameManager>.Instance.pickableItemsParent);
                pickableItemInstance.transform.position = objData.objPosition;
                pickableItemInstance.transform.rotation = objData.objRotation;

                BaseItemAura auraBaseScript = pickableItemInstance.GetComponent<BaseItemAura>();
                if (auraBaseScript)
                {
                    // The duration is restored for every aura item. Only "isActive" restarts the
                    // aura, through ItemAuraStart(false).
                    auraBaseScript.ItemDuration = objData.specialFloat;
                    if (objData.specialID == "isActive")
                    {
                        auraBaseScript.ItemAuraStart(false);
                    }
                }

                PaintCanScript paint = pickableItemInstance.GetComponent<PaintCanScript>();
                if (paint)
                {
                    paint.PaintID = objData.specialID;
                }

                // Wall and ceiling items are made kinematic so that physics does not move them
                // away from their saved pose.
                if (prefabObj.isWallObject || prefabObj.isCeilingObject)
                {
                    pickableItemInstance.GetComponent<Rigidbody>().isKinematic = true;
                }

                SteamDLCItemChecker dlcItemScript = pickableItemInstance.GetComponent<SteamDLCItemChecker>();
                if (dlcItemScript != null)
                {
                    // An item whose DLC is not owned is spawned first and then destroyed. Unity's
                    // Destroy takes effect at the end of the frame.
                    if (dlcItemScript.isPurchased() == false)
                    {
                        Destroy(pickableItemInstance);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Records each inventory hand slot in order. Each empty slot adds a null placeholder so slot
    /// positions survive. A NoSave-flagged object, or one without a PickablesScript, adds no entry
    /// at all, so later entries shift down by one.
    /// </summary>
    private void SavePickableItemsInHand()
    {
        if (SceneInstance<GameManager>.Instance == null) { return; }

        List<Hand_Object> hands = new List<Hand_Object>();
        foreach (GameObject handObj in SceneInstance<GameManager>.Instance.playerScript.inventoryScript.handItems)
        {
            if (handObj)
            {
                bool shouldBeAdded = true;
                EntityEnumFlag entityEnumEntity = handObj.GetComponent<EntityEnumFlag>();
                if (entityEnumEntity)
                {
                    if (entityEnumEntity.EntityEnum.HasFlag(EntityEnum.NoSave))
                    {
                        shouldBeAdded = false;
                    }
                }

                if (shouldBeAdded)
                {
                    string specialID = "";

                    PaintCanScript paintScript = handObj.GetComponent<PaintCanScript>();
                    if (paintScript)
                    {
                        specialID = paintScript.PaintID;
                    }

                    PickablesScript pickables = handObj.GetComponent<PickablesScript>();
                    if (pickables != null)
                    {
                        BaseItemAura auraBaseScript = handObj.GetComponent<BaseItemAura>();
                        if (auraBaseScript)
                        {
                            // An aura item stores its remaining duration. Any other pickable
                            // stores its paint ID, or "".
                            hands.Add(new Hand_Object(pickables.itemToPlace.itemID, auraBaseScript.ItemDuration));
                        }
                        else
                        {
                            hands.Add(new Hand_Object(pickables.itemToPlace.itemID, specialID));
                        }
                    }
                }
            }
            else
            {
                hands.Add(null);
            }
        }
        handObjectList.Clear();
        // Clear empties the old list object before the field is pointed at the newly built one.
        handObjectList = hands;
    }

    /// <summary>
    /// Recreates the held items under heldItemParent and passes them to the inventory as an
    /// eight-slot array indexed like handObjectList. Null entries, failed prefab lookups and
    /// unowned DLC items all leave their slot null.
    /// </summary>
    public void LoadPickableHandItems()
    {
        if (SceneInstance<GameManager>.Instance == null) { return; }
        if (SceneInstance<DataManager>.Instance == null) { return; }

        // Eight slots, filled by the same index each entry had in handObjectList.
        GameObject[] gameObjList = new GameObject[8];
        for (int i = 0; i < handObjectList.Count; i++)
        {
            Hand_Object handObjData = handObjectList[i];
            if (handObjData != null)
            {
                BuildItem prefabObj = SceneInstance<DataManager>.Instance.GetBuildItemPrefab(handObjData.objectID);
                if (prefabObj != false)
                {
                    GameObject pickableItemInstance = Instantiate(prefabObj.Prefab, SceneInstance<GameManager>.Instance.playerScript.heldItemParent);

                    PaintCanScript paint = pickableItemInstance.GetComponent<PaintCanScript>();
                    if (paint)
                    {
                        paint.PaintID = handObjData.specialID;
                    }

                    BaseItemAura auraBaseScript = pickableItemInstance.GetComponent<BaseItemAura>();
                    if (auraBaseScript)
                    {
                        auraBaseScript.ItemDuration = handObjData.specialFloat;
                    }

                    SteamDLCItemChecker dlcItemScript = pickableItemInstance.GetComponent<SteamDLCItemChecker>();
                    if (dlcItemScript != null)
                    {
                        // The object is destroyed and the local reference cleared, so the
                        // inventory receives null for that slot.
                        if (dlcItemScript.isPurchased() == false)
                        {
                            Destroy(pickableItemInstance);
                            pickableItemInstance = null;
                        }
                    }                    

                    gameObjList[i] = pickableItemInstance;
                }
            }
        }
        // Hands the whole array to the inventory in one call, including the null slots.
        SceneInstance<GameManager>.Instance.playerScript.inventoryScript.LoadWarnetObjectsInHand(gameObjList);
    }

    /// <summary>
    /// Stores one float per element of gerobak.baksoStocks, in array order.
    /// </summary>
    private void SaveStockAmount()
    {
        if (SceneInstance<GameManager>.Instance == null) { return; }
        stockAmountList.Clear();
        for (int i = 0; i < SceneInstance<GameManager>.Instance.gerobak.baksoStocks.Length; i++)
        {
            stockAmountList.Add(SceneInstance<GameManager>.Instance.gerobak.baksoStocks[i].currStockAmount);
        }
    }
    /// <summary>
    /// Writes the floats back by index, so stockAmountList must not hold more entries than
    /// gerobak.baksoStocks has elements. ResetAllData supplies five.
    /// </summary>
    public void LoadStockAmount()
    {
        if (SceneInstance<GameManager>.Instance == null) { return; }
        for (int i = 0; i < stockAmountList.Count; i++)
        {
            SceneInstance<GameManager>.Instance.gerobak.baksoStocks[i].currStockAmount = stockAmountList[i];
        }
    }
    /// <summary>
    /// Replaces menuMakananList with the menu IDs and in-use flags held by MenuMakananInstance.
    /// </summary>
    private void SaveMenuMakananPlayer()
    {
        if (SceneInstance<MenuMakananInstance>.Instance == null) { return; }
        menuMakananList.Clear();
        foreach (MenuMakananPlayer item in SceneInstance<MenuMakananInstance>.Instance.menuMakananPlayers)
        {
            menuMakananList.Add(new MenuMakananObject(item.menuID, item.isUsed));
        }
    }
    /// <summary>
    /// An empty list first gets the default used "menu-1". Each entry is then added to
    /// MenuMakananInstance, which is not cleared here.
    /// </summary>
    public void LoadMenuMakanan()
    {
        if (SceneInstance<MenuMakananInstance>.Instance == null) { return; }
        if (menuMakananList.Count == 0)
        {
            menuMakananList.Add(new MenuMakananObject("menu-1", true));
        }
        foreach (MenuMakananObject item in menuMakananList)
        {
            SceneInstance<MenuMakananInstance>.Instance.AddMenuMakananPlayer(new MenuMakananPlayer(item.menuID, item.isUsed));
        }
    }
    /// <summary>
    /// Copies StatsSceneInstance.listSkills into skillList as obscured strings, replacing the
    /// previous contents.
    /// </summary>
    public void SaveSkills()
    {
        if (SceneInstance<StatsSceneInstance>.Instance == null) { return; }
        skillList.Clear();
        foreach (string item in SceneInstance<StatsSceneInstance>.Instance.listSkills)
        {
            skillList.Add(item);
        }
    }
    /// <summary>
    /// Makes sure the ten base skills are present, then rebuilds listSkills and calls UnlockLoad
    /// for every skill in list order. For example, a saved list ["cook-2"] becomes "cook-2"
    /// followed by the ten base skills, since "cook-1" and the rest are missing.
    /// </summary>
    public void LoadSkills()
    {
        if (SceneInstance<GameManager>.Instance == null) { return; }
        if (SceneInstance<StatsSceneInstance>.Instance == null) { return; }
        if (!skillList.Contains("walkingSpeed-1")) { skillList.Add("walkingSpeed-1"); }
        if (!skillList.Contains("cook-1")) { skillList.Add("cook-1"); }
        if (!skillList.Contains("endHour-1")) { skillList.Add("endHour-1"); }
        if (!skillList.Contains("maxRating-1")) { skillList.Add("maxRating-1"); }
        if (!skillList.Contains("menu-1")) { skillList.Add("menu-1"); }
        if (!skillList.Contains("gerobakUnlock-1")) { skillList.Add("gerobakUnlock-1"); }
        if (!skillList.Contains("rumahUnlock-1")) { skillList.Add("rumahUnlock-1"); }
        if (!skillList.Contains("gasUnlock-1")) { skillList.Add("gasUnlock-1"); }
        if (!skillList.Contains("landUnlock-1")) { skillList.Add("landUnlock-1"); }
        if (!skillList.Contains("robotDrinkUnlock-1")) { skillList.Add("robotDrinkUnlock-1"); }

        // A new list replaces listSkills, so skills held there before this call are dropped.
        SceneInstance<StatsSceneInstance>.Instance.listSkills = new List<string>();
        foreach (ObscuredString item in skillList)
        {
            string stringItem = item;
            SceneInstance<StatsSceneInstance>.Instance.listSkills.Add(stringItem);
            SceneInstance<GameManager>.Instance.UnlockLoad(stringItem);
        }
    }

    /// <summary>
    /// Replaces timeKaryawanList with one entry per KaryawanScript, holding its ID and timerPay.
    /// </summary>
    public void SaveTimeKaryawan()
    {
        if (SceneInstance<GajiSceneInstance>.Instance == null) { return; }
        timeKaryawanList.Clear();
        foreach (KaryawanScript item in SceneInstance<GajiSceneInstance>.Instance.karyawanScripts)
        {
            timeKaryawanList.Add(new TimeKaryawan(item.karyawanID, item.timerPay));
        }
    }
    /// <summary>
    /// Passes each saved timer to GajiSceneInstance by karyawan ID, in list order.
    /// </summary>
    public void LoadTimeKaryawan()
    {
        if (SceneInstance<GajiSceneInstance>.Instance == null) { return; }
        foreach (TimeKaryawan item in timeKaryawanList)
        {
            SceneInstance<GajiSceneInstance>.Instance.LoadKaryawanTimer(item.karyawanID, item.timeRemaining);
        }
    }

    /// <summary>
    /// With no argument, the whole list is replaced by StatsSceneInstance's unlocked land data.
    /// With a Land, it updates the first entry that has the same itemID, or appends the Land when
    /// none matches. For example, [A, B] with B replaces index 1, while C is appended and the count
    /// becomes 3.
    /// </summary>
    public void SaveLandData(Land data = null)
    {
        if (data == null)
        {
            landDataList.Clear();
            landDataList = SceneInstance<StatsSceneInstance>.Instance.GetUnlockLandData();
        }
        else
        {
            bool isUpdatedReplace = false;
            for (int i = 0; i < landDataList.Count; i++)
            {
                if(landDataList[i].itemID == data.itemID)
                {
                    landDataList[i] = data;
                    isUpdatedReplace = true;
                    break;
                } 
            }
            if(isUpdatedReplace == false)
            {
                landDataList.Add(data);
            }
        }
    }

    /// <summary>
    /// Returns the first saved Land whose itemID matches, or null when none matches or the list is
    /// empty.
    /// </summary>
    public Land LoadLand(string landId)
    {
        Land outLand = null;

        foreach (Land data in landDataList)
        {
            if (data.itemID == landId)
            {
                outLand = data;
                break;
            }
        }
        
        return outLand;

    }

    /// <summary>
    /// Runs only while a GameManager exists (Unity's bool conversion). It empties the old list,
    /// then adopts the list returned by shopScript.GetStockAmount.
    /// </summary>
    public void SaveShopStockAmount()
    {
        if(SceneInstance<GameManager>.Instance)
        {
            saveShopStockList.Clear();
            saveShopStockList = SceneInstance<GameManager>.Instance.shopScript.GetStockAmount();
        }
    }
    #endregion

    #endregion
}
