// The game scene — GameManager and what its Start and Initialize reach. The other areas add their objects
// through the partial hooks at the end of Build(), each in its own file.
using BuildSystem;
using Cinemachine;
using StarterAssets;
using UnityEngine;
using UnityEngine.AI;

public static partial class GameScene
{
    /// <summary>
    /// Aliases of the shared Scenes layer numbers, so the partial files can use them without the
    /// prefix.
    /// </summary>
    public const int PickablesLayer = Scenes.PickablesLayer, InteractableNPCLayer = Scenes.InteractableNPCLayer,
        PlaceableGroundHomeLayer = Scenes.PlaceableGroundHomeLayer, NonCollisionLayer = Scenes.NonCollisionLayer;

    /// <summary>
    /// These are set once during Build. The other partial files read them, which is why Build's
    /// order matters.
    /// </summary>
    public static GameManager GameManager { get; private set; }
    public static Transform Canvas { get; private set; }
    public static PlayerScript Player { get; private set; }
    public static GameObject PlayerBody { get; private set; }
    public static TabletMenuScript Tablet { get; private set; }
    public static GerobakSystem Cart { get; private set; }
    public static NPCSpawnerScript Spawner { get; private set; }
    public static DataManager Data { get; private set; }
    public static StatsSceneInstance Stats { get; private set; }
    public static QuestManager Quests { get; private set; }
    public static GajiSceneInstance Staff { get; private set; }
    public static Transform PickableItems { get; private set; }
    public static Transform World { get; private set; }

    /// <summary>
    /// These are C# partial methods. A hook with no implementation is removed by the language
    /// together with its call in Build.
    /// </summary>
    static partial void BuildAccountsAndMenus();
    static partial void BuildShops();
    static partial void BuildBusiness();
    static partial void BuildTrouble();
    static partial void BuildPlayerWorld();
    static partial void BuildGames();
    static partial void BuildQuests();
    static partial void BuildFarm();
    static partial void BuildPresentation();

    /// <summary>
    /// The roots come first because the helpers parent objects to them. Managers makes Stats, Data
    /// and Staff's dependencies before BuildTablet and BuildStaff use them. BuildPlayer comes
    /// before BuildHud and BuildTablet, which read Player. BuildCart and BuildNpcs come before Wire
    /// and BuildTrouble, which read Cart and Spawner.
    /// </summary>
    public static void Build()
    {
        GameManager = Kit.Make<GameManager>("GameManager", null);
        World = Kit.Obj("World").transform;
        // A 200 × 1 × 200 box centred at y −0.5, so its top surface is exactly y 0.
        Kit.Add<BoxCollider>(Kit.Obj("Ground", World, new Vector3(0f, -0.5f, 0f)), b => b.size = new Vector3(200f, 1f, 200f));
        PickableItems = Kit.Obj("PickableItems").transform;
        Canvas = Kit.Make<Canvas>("Canvas", null).transform;

        Managers();
        BuildPlayer();
        BuildHud();
        BuildTablet();
        BuildCart();
        BuildStaff();
        BuildNpcs();
        Wire();

        BuildAccountsAndMenus();
        BuildShops();
        BuildBusiness();
        BuildTrouble();
        BuildPlayerWorld();
        BuildGames();
        BuildQuests();
        BuildFarm();
        BuildPresentation();
    }

    /// <summary>
    /// Every stat list gets a single level, and each level is a plain id and value.
    /// </summary>
    static void Managers()
    {
        Stats = Kit.Make<StatsSceneInstance>("StatsSceneInstance", null, s =>
        {
            s.tukangBaksoCookingSpeedDatas.Add(Level("cook-1", 10f));
            s.tukangBaksoWalkingSpeedDatas.Add(Level("walkingSpeed-1", 2f));
            s.tukangBaksoEndHourDatas.Add(Level("endHour-1", 22f));
            s.maxRatingDatas.Add(Level("maxRating-1", 3f));
            s.gerobakCapacityDatas.Add(Level("gerobakUnlock-1", 100f));
            s.gasCapacityDatas.Add(Level("gasUnlock-1", 100f));
            s.robotDrinkCapacityDatas.Add(Level("robotDrinkUnlock-1", 5f));
            s.houseUpgradeDatas.Add(Level("rumahUnlock-1", 1f));
            // The house upgrade item system is created at the scene root, not under Stats.
            s.houseUpgradeItems = Kit.Make<UpgradeItemSystem>("HouseUpgradeItems", null);
            s.landUpgradeDatas.Add(new LandUpgradeData { itemID = "landUnlock-1" });
        });
        Kit.Make<SteamDLCChecker>("SteamDLCChecker", null);
        Quests = Kit.Make<QuestManager>("QuestManager", null);
        var g = GameManager;
        g.wallManager = Kit.Make<WallManager>("WallManager", null);
        g.repeatableQuestManager = Kit.Make<RepeatableQuestNPCSystem>("RepeatableQuestNPCSystem", null);

        // The DataManager starts with two decor items and two colour paints. Later hooks append
        // more to buildItems.
        Data = Kit.Make<DataManager>("DataManager", null, d =>
        {
            d.buildItems.Add(Item("pot-bunga", "Flower Pot", "Pot Bunga"));
            d.buildItems.Add(Item("lampu-hias", "Decorative Lamp", "Lampu Hias"));
            d.paintDatas.Add(Paint("cat-merah", Color.red));
            d.paintDatas.Add(Paint("cat-biru", Color.blue));
        });

        var sun = Kit.Make<Light>("Sun", World);
        g.dayNightManager = Kit.Make<DayNightManager>("DayNightManager", null, d =>
        {
            d.directionalLight = sun;
            d.lightPreset = Kit.Asset<DayNightLightningPreset>("DayNightPreset");
            // Day runs 6 to 17 and night 19 to 5, with the transitions at 6 and 18.
            d.dayStarts = 6f; d.dayEnds = 17f; d.nightStarts = 19f; d.nightEnds = 5f;
            d.dayStartsNightEnds = 6f; d.nightStartsDayEnds = 18f;
        });
        var lamp = Kit.Make<Light>("StreetLamp", World);
        g.environmentScript = Kit.Make<EnvironmentScript>("Environment", null, e =>
        {
            e.directionalLight = sun;
            e.lights = new[] { lamp };
            e._objectsToActivateDuringNight = new[] { lamp.gameObject };
        });

        // The spawn object sits at (0, 0, 5). Its three child points are at local (0, 0.5, 0), (1,
        // 0.5, 0) and (2, 0.5, 0).
        g.pickupSpawn = Kit.Add<GenericBuyableItemSpawnPointsScript>(Kit.Obj("PickupSpawnPoints", World, new Vector3(0f, 0f, 5f)));
        for (int i = 0; i < 3; i++) Kit.Obj("SpawnPoint" + i, g.pickupSpawn.transform, new Vector3(i, 0.5f, 0f));
    }

    static StatsUpgradeData Level(string id, float value) => new StatsUpgradeData { itemID = id, value = value };

    /// <summary>
    /// Builds a plain pickable item but does not register it. RegisteredItem is the version that
    /// adds it to the DataManager.
    /// </summary>
    static BuildItem Item(string id, string en, string idName) => Kit.Asset<BuildItem>(id, b =>
    {
        b.itemID = id;
        b.itemNameEn = en;
        b.itemNameId = idName;
        b.UiPicture = Kit.Sprite(id);
        b.Prefab = Pickable(id, "Pickable", b);
    });

    // An item the DataManager knows, with a plain pickable prefab.
    public static BuildItem RegisteredItem(string id, string en, string idName)
    {
        var item = Item(id, en, idName);
        Data.buildItems.Add(item);
        return item;
    }

    // A new game: the save holds nothing the game scene wrote (there is none yet, or it was just deleted or reset).
    public static bool NewGame => OfflineDataManager.Instance == null || OfflineDataManager.Instance.questDataList.Count == 0;

    // An item the level lays out for a new game, among the pickable items, so the save keeps it like any other
    // (the item is one the DataManager knows, to restore it); a saved game gets it back from the save instead.
    // An item the save never keeps (NoSave) belongs to the scene: it is laid out at every start.
    public static GameObject LayOut(BuildItem item, Vector3 at)
    {
        // For example, a new game always instantiates. A saved game instantiates only if the
        // prefab's flag includes NoSave. A prefab with no EntityEnumFlag gives null through ?.,
        // and null != true means it is skipped on a saved game.
        if (!NewGame && item.Prefab.GetComponent<EntityEnumFlag>()?.EntityEnum.HasFlag(EntityEnum.NoSave) != true) return null;
        return Object.Instantiate(item.Prefab, at, Quaternion.identity, PickableItems);
    }

    // A pickable item the player can carry and place: on the Pickables layer, with a body and a collider.
    public static GameObject Pickable(string name, string tag, BuildItem item)
    {
        // The collider is a default BoxCollider that callers resize. itemToPlace links the prefab
        // back to its item.
        var go = Kit.Prefab(name);
        go.layer = Scenes.PickablesLayer;
        go.tag = tag;
        go.AddComponent<BoxCollider>();
        go.AddComponent<Rigidbody>();
        Kit.Add<PickablesScript>(go, p => p.itemToPlace = item);
        return go;
    }

    /// <summary>
    /// The item id is a non-public field, so Kit.Set writes it by name.
    /// </summary>
    static PaintDataItem Paint(string id, Color color) => Kit.Asset<PaintDataItem>(id, p =>
    {
        Kit.Set(p, "_itemID", id);
        p.type = PaintType.Color;
        p.color = color;
    });

    static void BuildPlayer()
    {
        PlayerBody = Kit.Obj("Player", null, new Vector3(0f, 0f, -3f));
        PlayerBody.tag = "Player";
        PlayerBody.AddComponent<CharacterController>().center = new Vector3(0f, 1f, 0f);   // the capsule stands on the ground, the camera inside it
        PlayerBody.AddComponent<FirstPersonController>();
        PlayerBody.AddComponent<StarterAssetsInputs>();
        var interact = PlayerBody.AddComponent<PlayerInteractScript>();
        // The reach trigger sits 1 up and 0.5 in front of the player.
        var reach = Kit.Obj("InteractCollider", PlayerBody.transform, new Vector3(0f, 1f, 0.5f));
        reach.layer = IgnoreRaycastLayer; // the player's own rays pass through it
        Kit.Add<BoxCollider>(reach, b => b.isTrigger = true);
        Kit.Add<PlayerInteractColliderScript>(reach, c => c.playerInteractScript = interact);

        // The camera object sits at eye height 1.6 inside the body. The virtual camera follows it,
        // and it carries the placer, inventory and PlayerScript.
        var cam = Kit.Obj("PlayerCamera", PlayerBody.transform, new Vector3(0f, 1.6f, 0f));
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        var follow = Kit.Make<CinemachineVirtualCamera>("PlayerFollowCamera", null);
        PlayerBody.GetComponent<FirstPersonController>().CinemachineCameraTarget = cam;
        cam.AddComponent<ObjectPlacer>();
        var hands = Kit.Make<Animator>("Hands", cam.transform);
        var held = Kit.Obj("HeldItem", cam.transform, new Vector3(0.3f, -0.3f, 0.6f)).transform;

        Kit.Add<InventoryScript>(cam, i =>
        {
            i.hotbar = Kit.Ui("Hotbar", Canvas);
            i.hotbarButtons = new HotbarButtonScript[8];
            // Eight hotbar buttons named Hotbar1 to Hotbar8 go under one Hotbar panel.
            for (int n = 0; n < 8; n++) i.hotbarButtons[n] = Kit.FillUi(Kit.Add<HotbarButtonScript>(Kit.Ui("Hotbar" + (n + 1), i.hotbar.transform)));
            i.itemWithoutImageSprite = Kit.Sprite("NoImage");
        });

        Player = Kit.Add<PlayerScript>(cam, p =>
        {
            // Shift binds tighter than |, so this is every layer except Ignore Raycast (bit 1 << 2
            // = 4) and the NonCollision layer.
            p.raycastLayers = ~(1 << IgnoreRaycastLayer | 1 << Scenes.NonCollisionLayer);
            p.raycastDist = 3f;
            // These tags match those given by Pickable callers and by BuildPocong and
            // AuraItemData.
            p.pickableTags.AddRange(new[] { "Pickable", "Chair", "Table", "PickableInteractable", "PocongPickable" });
            p.pickupObjAnimDur = 0.2f;
            p.heldItemParent = held;
            p.throwKey = KeyCode.G;
            p.throwForce = 5f;
            p.handsAnim = hands;
            p.handMoveDur = 0.2f;
            p.hitEffect = Kit.Prefab("HitEffect");
            p.hitEffectOnePunch = Kit.Prefab("HitEffectOnePunch");
            p.PlayerPrefab = PlayerBody;
            p.PlayerFollowCamera = follow;
            p.questRewardItemSpawnPoint = Kit.Obj("QuestRewardSpawn", World, new Vector3(0f, 0.5f, 2f)).transform;
        });
    }

    /// <summary>
    /// Needs Player, which BuildPlayer must have created.
    /// </summary>
    static void BuildHud()
    {
        var hud = Kit.Ui("HUD", Canvas).transform;
        var money = Kit.FillUi(Kit.Add<MoneyHUDDisplayScript>(Kit.Ui("MoneyHUD", hud)));
        Player.moneyDisplay = money;
        Player.itemNameText = Kit.AddText("ItemName", hud, "", "");
        Kit.Anim(Player.itemNameText.gameObject);
        Player.interactionNameText = Kit.AddText("InteractionName", hud, "", "");
        Kit.Anim(Player.interactionNameText.gameObject);
        Kit.FillUi(Player, hud);

        // Reuses the main menu's settings panel, aimed at the player's follow camera.
        var settings = MainMenuScene.SettingsPanel(Canvas);
        settings.mainCam = Player.PlayerFollowCamera;

        var pauseAnim = Kit.Panel("PauseMenu", Canvas);
        Kit.Add<SceneChanger>(pauseAnim.gameObject, s => s.sceneName = Scenes.MainMenu);
        // Resume, Settings, ToMainMenu and the guidebook opener are buttons under this pause
        // panel.
        var pause = Kit.FillUi(Kit.Add<PauseMenuScript>(pauseAnim.gameObject, p => p.anims = new[] { pauseAnim }));
        Kit.AddButton("Resume", pause.transform, pause.Resume);
        Kit.AddButton("Settings", pause.transform, pause.OpenSettings);
        Kit.AddButton("ToMainMenu", pause.transform, pause.GoToMainMenu);

        var guideAnim = Kit.Panel("Guidebook", Canvas);
        var guide = Kit.Add<GuidebookMenuScript>(guideAnim.gameObject, g =>
        {
            g.anims = new[] { guideAnim };
            g.pageText = Kit.AddText("PageText", guideAnim.transform);
            g.pages = new[] { Kit.Ui("Page1", guideAnim.transform), Kit.Ui("Page2", guideAnim.transform) };
        });
        Kit.AddButton("Guidebook", pause.transform, guide.OpenMenu);
        // The next and previous page buttons move the guidebook by +1 and −1 pages.
        Kit.AddButton("NextPage", guide.transform, () => guide.ChangePage(1));
        Kit.AddButton("PrevPage", guide.transform, () => guide.ChangePage(-1));
        Kit.AddButton("CloseGuidebook", guide.transform, guide.CloseMenu);

        var g = GameManager;
        g.settingsMenu = settings;
        g.pauseMenu = pause;
        g.guidebookMenu = guide;
        g.mobileUICanvas = Kit.Ui("MobileUI", Canvas);
        // The HUD and the hands animator are what the GameManager lists as first-person objects
        // and UI.
        g.firstPersonObjectsAndUI = new[] { hud.gameObject, Player.handsAnim.gameObject };
    }

    static void BuildTablet()
    {
        // Every app panel below (stats, menu, staff, shop) is parented to this tablet.
        var anim = Kit.Panel("Tablet", Canvas, true);
        Tablet = Kit.Add<TabletMenuScript>(anim.gameObject, t => t.anims = new[] { anim });
        Player.tabletMenu = Tablet;
        var t = Tablet.transform;

        Stats.tabletStatsScript = Kit.FillUi(Kit.Make<TabletStatsScript>("StatsApp", t));

        var menus = Kit.Ui("MenuApp", t).transform;
        var trending = Kit.Make<UIMenuTrending>("TrendingNews", t, n =>
        {
            n.namaJurnalis = Kit.AddText("Journalist", n.transform, "", "");
            n.namaJudul = Kit.AddText("Headline", n.transform, "", "");
            n.description = Kit.AddText("Description", n.transform, "", "");
            n.imageBakso = Kit.AddImage("BaksoImage", n.transform);
            n.trendingDatas = new[] { Kit.Asset<TrendingData>("Trending", d =>
            {
                // Each text array is an English/Indonesian pair. %X% and %Y% are placeholders
                // inside the text.
                d.namaJudul = new[] { "%X% is trending", "%X% sedang tren" };
                d.namaJurnalis = new[] { "Reporter", "Wartawan" };
                d.description = new[] { "%X% sells for %Y%x today", "%X% dijual %Y%x hari ini" };
            }) };
        });
        Kit.Make<MenuMakananInstance>("MenuMakananInstance", null, m =>
        {
            m.menuMakananData = new[] { Kit.Asset<MenuMakananData>("menu-1", d =>
            {
                d.menuID = "menu-1";
                d.menuName = new[] { "Bakso", "Bakso" };
                d.payCustomerMoneyType = MoneyType.Lp;
                // The bowl sells for 10000 Lp and takes one Bakso and one MieBihun stock.
                d.moneyAmount = 10000;
                d.mangkokImage = Kit.Sprite("Mangkok");
                d.canTrending = true;
                d.menuMakananStock = new[]
                {
                    new MenuMakananStock { stockType = StockType.Bakso, stockAmount = 1 },
                    new MenuMakananStock { stockType = StockType.MieBihun, stockAmount = 1 },
                };
            }) };
            m.UImenuMakananPrefab = Kit.FillUi(Kit.Add<UIMenuMakananPrefab>(Kit.Prefab("UIMenuMakanan")));
            m.UIStockMakanan = Kit.FillUi(Kit.Add<UIStockMakananPrefab>(Kit.Prefab("UIStockMakanan")));
            m.menuSpawnParent = menus;
            m.UIMenuTrendingScript = trending;
        });

        Staff = Kit.Make<GajiSceneInstance>("GajiSceneInstance", null, s =>
        {
            s.gajiPanel = Kit.FillUi(Kit.Add<UIGajiPanel>(Kit.Prefab("UIGajiPanel")));
            s.gajiParent = Kit.Ui("StaffApp", t).transform;
            // Starts empty. BuildStaff replaces it with the three staff scripts.
            s.karyawanScripts = new KaryawanScript[0];
        });

        GameManager.shopScript = Kit.Make<ShopUIScript>("ShopApp", t, s =>
        {
            s.shopPrefab = Kit.FillUi(Kit.Add<UIShopPrefab>(Kit.Prefab("UIShop")));
            s.focusObject = Kit.Ui("Focus", s.transform);
            s.adsButton = Kit.Ui("AdsButton", s.transform);
            s.lowTierSprite = Kit.Sprite("LowTier");
            s.mediumTierSprite = Kit.Sprite("MediumTier");
            s.highTier = Kit.Sprite("HighTier");
        });
    }

    static void BuildCart()
    {
        var cartObj = Kit.Obj("Gerobak", World, new Vector3(0f, 0f, 2f));
        // The cart body is kinematic, so physics does not push it.
        cartObj.AddComponent<Rigidbody>().isKinematic = true;
        cartObj.AddComponent<BoxCollider>();
        cartObj.AddComponent<AudioSource>();
        var body = Kit.Make<MeshRenderer>("Body", cartObj.transform);
        // This home position is shared by the seller's posisiGerobakDiRumah and the cart's
        // gerobakRumahPos.
        var home = Kit.Obj("GerobakRumahPos", World, new Vector3(20f, 0f, 20f)).transform;

        var seller = Kit.Obj("TukangBakso", World, new Vector3(0f, 0f, 3f));
        seller.AddComponent<NavMeshAgent>();
        seller.AddComponent<Animator>();
        seller.AddComponent<AudioSource>();
        var sellerScript = Kit.Add<TukangBaksoNPCScript>(seller, s =>
        {
            s.idlePos = Kit.Obj("TukangBaksoIdle", World, new Vector3(0f, 0f, 3f)).transform;
            s.minTargetDist = 0.5f;
            s.tweenToPosDur = 0.5f;
            s.walkMoveSpeed = 2f;
            s.runMoveSpeed = 4f;
            s.timerCanvas = Kit.FillUi(Kit.Make<TukangBaksoTimerCanvasScript>("TimerCanvas", seller.transform));
            s.bawaGerobakItemParent = Kit.Obj("BawaGerobak", seller.transform, new Vector3(0f, 0f, 1f)).transform;
            s.gerobakOriginalPos = Kit.Obj("GerobakOriginalPos", World, new Vector3(0f, 0f, 2f)).transform;
            s.angkatGerobakSound = Kit.Clip("angkatGerobak");
            s.kaburAdaPocongPos = Kit.Obj("KaburPos", World, new Vector3(-15f, 0f, 0f)).transform;
            s.posisiGerobakDiRumah = home;
            s.pintuMasukRumah = Kit.Obj("PintuMasukRumah", World, new Vector3(18f, 0f, 18f)).transform;
            s.pintuKeluarRumah = Kit.Obj("PintuKeluarRumah", World, new Vector3(18f, 0f, 17f)).transform;
            s.posisiTidur = Kit.Obj("PosisiTidur", World, new Vector3(22f, 0f, 22f)).transform;
        });

        var trigger = Kit.Obj("BukaTutupTrigger", cartObj.transform);
        var bukaTutup = Kit.Add<OnTriggerBukaTutup>(trigger, b =>
        {
            b.interactionNameEn = "Open / close the stall";
            b.interactionNameId = "Buka / tutup warung";
            b.objectsToActivateWhenOpen = new[] { Kit.Obj("OpenSign", cartObj.transform) };
            b.objectsToActivateWhenClosed = new[] { Kit.Obj("ClosedSign", cartObj.transform) };
            b.interactionTrigger = trigger.AddComponent<BoxCollider>();
            b.interactionTrigger.isTrigger = true;
        });

        Cart = Kit.Add<GerobakSystem>(cartObj, c =>
        {
            // Slot order follows the types array. For example, slot 2 is MieBihun, with visual
            // children "MieBihunHigh" and "MieBihunLow".
            c.baksoStocks = new BaksoStock[5];
            var types = new[] { StockType.Bakso, StockType.Bumbu, StockType.MieBihun, StockType.Cabai, StockType.Sayur };
            for (int i = 0; i < types.Length; i++)
                c.baksoStocks[i] = new BaksoStock { type = types[i], baksoStockVisualTier = new[] { Visual(cartObj.transform, types[i].ToString()) } };
            c.stockStatusCanvas = Kit.FillUi(Kit.Make<StockStatusCanvasScript>("StockStatusCanvas", cartObj.transform));
            c.stockStatusCanvas.stockImages = new GameObject[5];
            for (int i = 0; i < 5; i++) c.stockStatusCanvas.stockImages[i] = Kit.Ui("StockImage" + i, c.stockStatusCanvas.transform);
            c.stockFullPopUpText = new[] { "The stock is full", "Stoknya sudah penuh" };
            c.stockNotEnoughPopUpText = new[] { "Not enough stock", "Stoknya kurang" };
            c.tukangBaksoIcon = Kit.Asset<NPCIconData>("TukangBaksoIcon", d => d.iconNPC = Kit.Sprite("TukangBakso"));
            c.gasUsedPerBakso = 1f;
            c.gasTierVisual = new[] { Visual(cartObj.transform, "Gas") };
            c.gasFullPopUpText = new[] { "The gas is full", "Gasnya sudah penuh" };
            c.gasNotEnoughPopUpText = new[] { "Not enough gas", "Gasnya kurang" };
            c.tukangBakso = sellerScript;
            c.gerobakTierGameobjects = new[] { Kit.Obj("Tier1", cartObj.transform) };
            // Up to 3 ready portions, one for each of the three bowl objects below.
            c.maxBaksoReady = 3;
            c.mangkok = new[] { Kit.Obj("Mangkok1", cartObj.transform), Kit.Obj("Mangkok2", cartObj.transform), Kit.Obj("Mangkok3", cartObj.transform) };
            c.tutupanPenggorengAnim = Kit.Make<Animator>("TutupPenggorengan", cartObj.transform);
            c.cookingParticle = Kit.Obj("CookingParticle", cartObj.transform);
            c.cookingParticle.AddComponent<ParticleSystem>();
            c.npcAmbilBaksoPos = Kit.Obj("AmbilBaksoPos", World, new Vector3(1f, 0f, 1f)).transform;
            c.gerobakRumahPos = home;
            c.timeStartWork = 7f;
            c.interactionTriggerBukaTutup = bukaTutup;
            c.ghostAreaManggilCustomer = Kit.Obj("GhostAreaManggilCustomer", cartObj.transform);
            c.baksoSprite = Kit.Sprite("Bakso");
            c.sayurSprite = Kit.Sprite("Sayur");
            c.sambalSprite = Kit.Sprite("Sambal");
            c.bumbuSprite = Kit.Sprite("Bumbu");
            c.mieBihunSprite = Kit.Sprite("MieBihun");
        });

        Kit.Make<PaintGerobakManager>("PaintGerobakManager", null, p =>
        {
            // The paint manager recolours the cart's "Body" renderer made at the top of BuildCart.
            p.gerobakMeshes = new[] { body };
            p.teleportPosition = Kit.Obj("PaintTeleportPos", World, new Vector3(0f, 0f, -1f)).transform;
            p.iconData = Kit.Asset<NPCIconData>("PaintClerkIcon", d => d.iconNPC = Kit.Sprite("PaintClerk"));
        });
    }

    static BaksoStockVisual Visual(Transform parent, string name) => new BaksoStockVisual
    {
        visualStockHigh = Kit.Obj(name + "High", parent),
        visualStockLow = Kit.Obj(name + "Low", parent)
    };

    /// <summary>
    /// The three staff scripts go onto the GameManager, and then into Staff's list, replacing the
    /// empty array.
    /// </summary>
    static void BuildStaff()
    {
        var g = GameManager;
        g.satpamScript = Staffer<SatpamScript>("Satpam", "satpam", KaryawanType.Satpam, new Vector3(3f, 0f, 2f), s =>
        {
            s.hitEffect = Kit.Prefab("SatpamHitEffect");
            s.hitEffectSpawnPoint = Kit.Obj("HitEffectPoint", s.transform).transform;
            s.pentunganModel = Kit.Obj("Pentungan", s.transform);
            s.pentungan2Model = Kit.Obj("Pentungan2", s.transform);
            s.goldPentunganModel = Kit.Obj("GoldPentungan", s.transform);
        });
        g.musisiScript = Staffer<MusisiScript>("Musisi", "musisi", KaryawanType.Musisi, new Vector3(-3f, 0f, 2f), m =>
        {
            m.modelGitarDipegang = Kit.Obj("GitarDipegang", m.transform);
            m.modelGitarDipunggung = Kit.Obj("GitarDipunggung", m.transform);
        });
        g.robotDrinkScript = Staffer<RobotDrinkScript>("RobotDrink", "robotDrink", KaryawanType.RobotDrink, new Vector3(2f, 0f, 0f), r =>
        {
            // The robot gets a give script with default settings and empty drink and battery
            // lists.
            r.gameObject.AddComponent<GenericGiveItemScript>();
            r.drinkItemData = new BuildItem[0];
            r.batteryItemData = new BuildItem[0];
            r.robotDrinkIcon = Kit.Asset<NPCIconData>("RobotDrinkIcon", d => d.iconNPC = Kit.Sprite("RobotDrink"));
            r.drinkEmptyPopUpText = new[] { "The robot has no drinks", "Robotnya kehabisan minuman" };
            r.canvasRobot = Kit.Ui("CanvasRobot", r.transform);
            r.drinkIcon = Kit.Ui("DrinkIcon", r.canvasRobot.transform);
            r.durationBatteryIndicator = Kit.AddImage("BatteryBar", r.canvasRobot.transform);
            r.drinkImageContent = Kit.Ui("DrinkImages", r.canvasRobot.transform).transform;
            r.drinkImagePrefab = Kit.Prefab("DrinkItemUI", p => Kit.FillUi(Kit.Add<DrinkItemUI>(p)));
            r.batteryParticle = Kit.Make<ParticleSystem>("BatteryParticle", r.transform);
            r.drinkParticle = Kit.Make<ParticleSystem>("DrinkParticle", r.transform);
            r.mesh = Kit.Make<SkinnedMeshRenderer>("Mesh", r.transform);
            // The robot starts with the "off" material, the same one stored as materialOff.
            r.mesh.sharedMaterials = new[] { Kit.Material("RobotOff") };
            r.materialOn = Kit.Material("RobotOn");
            r.materialOff = Kit.Material("RobotOff");
        });
        Staff.karyawanScripts = new KaryawanScript[] { g.satpamScript, g.musisiScript, g.robotDrinkScript };
    }

    // A paid staff member (KaryawanScript): walks by NavMeshAgent, has a reaction canvas, a place to idle and a way out of town.
    static T Staffer<T>(string name, string id, KaryawanType type, Vector3 at, System.Action<T> set) where T : KaryawanScript
    {
        // The staff member is a scene object at the given spot on the InteractableNPC layer. Its
        // idle point is that same spot, and its way out is 40 units further along z.
        var go = Kit.Obj(name, World, at);
        go.layer = Scenes.InteractableNPCLayer;
        go.AddComponent<NavMeshAgent>();
        go.AddComponent<Animator>();
        go.AddComponent<AudioSource>();
        go.AddComponent<BoxCollider>();
        return Kit.Add<T>(go, k =>
        {
            k.karyawanType = type;
            k.karyawanID = id;
            k.gajiData = Kit.Asset<GajiData>(id + "Gaji", d =>
            {
                d.npcType = type;
                d.imageNPC = Kit.Sprite(name);
                d.nameNPC = name;
                d.infoNPC = new[] { name, name };
                d.moneyType = MoneyType.Lp;
                // Each staff member is paid 5000 Lp.
                d.moneyValue = 5000;
            });
            k.canvasReaction = Kit.Ui("CanvasReaction", go.transform);
            k.idlePos = Kit.Obj(name + "IdlePos", World, at).transform;
            k.outOfTownPos = Kit.Obj(name + "OutOfTown", World, at + new Vector3(0f, 0f, 40f)).transform;
            k.tweenToIdlePosDur = 0.5f;
            k.targetMinDist = 1f;
            k.walkSpeed = 2f;
            k.runSpeed = 4f;
            set(k);
        });
    }

    static void BuildNpcs()
    {
        Spawner = Kit.Make<NPCSpawnerScript>("NPCSpawner", null, s =>
        {
            s.spawnPoints = new[] { Kit.Obj("NPCSpawnPoint", World, new Vector3(30f, 0f, 0f)).transform };
            // The customer call duration is picked between 10 and 20.
            s.custCallDurMinMax = new Vector2(10f, 20f);
            s.spawnedCustomerParent = Kit.Obj("Customers", World).transform;
        });
    }

    /// <summary>
    /// Wire runs after the player, cart and spawner exist and hands them to the GameManager.
    /// </summary>
    static void Wire()
    {
        var g = GameManager;
        g.pcAutosaveDelay = 30f;
        g.playerScript = Player;
        g.playerFirstPersonController = PlayerBody.GetComponent<FirstPersonController>();
        g.gerobak = Cart;
        g.pickableItemsParent = PickableItems;
        g.npcSpawner = Spawner;
        // hourNotSleep is set to 3, alongside the four currency sprites assigned below.
        g.hourNotSleep = 3f;
        g.currencyTypeLp = Kit.Sprite("Lp");
        g.currencyTypeSpecialToken = Kit.Sprite("SpecialToken");
        g.currencyTypeGold = Kit.Sprite("Gold");
        g.currencyTypeGem = Kit.Sprite("Gem");
    }
}
