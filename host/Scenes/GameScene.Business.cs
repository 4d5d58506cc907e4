// The bakso business in the game scene — the food menus' stock and cards, the chair and table prefabs (dining set),
// the customer prefabs the spawner sends, the drinks and gas the player hands over, the cart's stock app,
// the rating app, the clock, the bed in the house, the guard's watch area, and the robot's loading.
using BuildSystem;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public static partial class GameScene
{
    // Where the customers eat: a chair in the dining area is about 23 m from the cart (a walk of ~12 s to fetch a bowl),
    // one by the cart about 7 m.
    public static readonly Vector3 DiningArea = new Vector3(24f, 0f, -4f);
    public static readonly Vector3 ByTheCart = new Vector3(7f, 0f, -2f);
    public static readonly Vector3 HouseFloor = new Vector3(26f, 0f, 26f);

    public static MenuMakananInstance Menus { get; private set; }
    public static BuildItem ChairItem { get; private set; }
    public static BuildItem TableItem { get; private set; }
    public static BuildItem IceTea { get; private set; }
    public static BuildItem GasTank { get; private set; }
    public static BuildItem[] StockCrates { get; private set; }
    public static UIGerobakStockSystem StockApp { get; private set; }
    public static RatingAppScript RatingApp { get; private set; }
    public static TimeDisplay Clock { get; private set; }
    public static BedInteractionScript Bed { get; private set; }
    public static SatpamAreaDetectorScript GuardArea { get; private set; }

    /// <summary>
    /// The order matters because later steps read what earlier ones make. BuildCustomers reads
    /// Menus and IceTea, so BuildMenus and BuildDrinks come first. BuildDrinks hangs a give script
    /// on every entry of Cart.gerobakTierGameobjects, which has all three tiers only once
    /// BuildCartTiers has replaced that array. BuildStaffPlaces also hands IceTea to the robot.
    /// </summary>
    static partial void BuildBusiness()
    {
        BuildMenus();
        BuildCartTiers();
        BuildDrinks();
        BuildDiningSet();
        BuildCustomers();
        BuildStockApp();
        BuildRatingApp();
        BuildClockAndBed();
        BuildStaffPlaces();
    }

    // ---------- food menus: every menu lists each stock the cart keeps (0 where it needs none) ----------

    static void BuildMenus()
    {
        // FindObjectOfType returns the first active MenuMakananInstance in the loaded scene. Every
        // later step in this file that touches Menus (the loop below, BuildCustomers) expects one
        // to be there.
        Menus = Object.FindObjectOfType<MenuMakananInstance>();
        foreach (var menu in Menus.menuMakananData) CompleteStock(menu);

        // The card's on/off buttons also show the choice: the prefab's own persistent calls TurnMenu(true) / TurnMenu(false).
        var card = Menus.UImenuMakananPrefab;
        // A warm yellow (R 1, G 0.8, B 0.2) that the card uses for whichever of its two buttons is
        // pressed.
        card.pressedBtnColor = new Color(1f, 0.8f, 0.2f);
        // Each button gets its own PersistentCall component carrying a fixed argument: true on the
        // on-button and false on the off-button. Both name the same TurnMenu method on the card.
        Call(card.onMenuButton, true, card.TurnMenu);
        Call(card.offMenuButton, false, card.TurnMenu);
    }

    // A menu names every stock the cart keeps (0 where it needs none): the cart reads each one for every bowl.
    static void CompleteStock(MenuMakananData menu)
    {
        // A List copy of the menu's array, so missing entries can be appended. The array is then
        // replaced as a whole at the end.
        var stock = new System.Collections.Generic.List<MenuMakananStock>(menu.menuMakananStock);
        // These are the five food stocks: Gas is not among them. A type the menu already lists
        // keeps its entry untouched. Only absent types are appended, as a new MenuMakananStock
        // with default fields. For example, a menu listing Bakso and Sayur gains Bumbu, MieBihun
        // and Cabai, in that order.
        foreach (var type in new[] { StockType.Bakso, StockType.Bumbu, StockType.MieBihun, StockType.Cabai, StockType.Sayur })
            if (!stock.Exists(s => s.stockType == type)) stock.Add(new MenuMakananStock { stockType = type });
        menu.menuMakananStock = stock.ToArray();
    }

    // ---------- the cart's look grows with its capacity: three tiers (1000 and 3000 stock start the bigger ones) ----------

    static void BuildCartTiers()
    {
        // The three tiers share the cart's transform as parent, so they move with it.
        var cart = Cart.transform;
        // Index 0 keeps the cart's existing tier model; tiers 2 and 3 are new objects under the
        // cart.
        var tiers = new[] { Cart.gerobakTierGameobjects[0], Kit.Obj("Tier2", cart), Kit.Obj("Tier3", cart) };
        // Only the first tier is visible at the start; the two added tiers begin hidden.
        tiers[1].SetActive(false);
        tiers[2].SetActive(false);
        Cart.gerobakTierGameobjects = tiers;
        // The gas visuals follow the same three-slot layout as the tier models. The existing first
        // visual is kept, then "Gas2" and "Gas3" are added.
        Cart.gasTierVisual = new[] { Cart.gasTierVisual[0], Visual(cart, "Gas2"), Visual(cart, "Gas3") };
        // Every bakso stock gets a three-entry visual array in the same way, named from its type.
        // A Bakso stock, for example, gets "Bakso2" and "Bakso3".
        foreach (var stock in Cart.baksoStocks)
            stock.baksoStockVisualTier = new[] { stock.baksoStockVisualTier[0], Visual(cart, stock.type + "2"), Visual(cart, stock.type + "3") };
        // The two new capacity levels are appended after whatever levels Stats already holds.
        // Their ids match the unlock keys for tiers 2 and 3.
        Stats.gerobakCapacityDatas.Add(Level("gerobakUnlock-2", 1000f));
        Stats.gerobakCapacityDatas.Add(Level("gerobakUnlock-3", 3000f));
    }

    // ---------- what the player hands over: drinks (customers, robot), batteries (robot), gas and stock (cart) ----------

    static void BuildDrinks()
    {
        // The iced tea's shop entry sets its price (2000) on the private "_price" field through
        // Kit.Set. This callback can find the PickablesScript because Giveable adds it before
        // calling `more`.
        IceTea = Giveable("es-teh", "Iced Tea", "Es Teh", EntityEnum.GiveableItem | EntityEnum.Beverage, go =>
            go.GetComponent<PickablesScript>().Shopitem = Kit.Asset<ShopItemObject>("ShopEsTeh", s => Kit.Set(s, "_price", 2000f)));
        // One gas tank handed to the cart is worth 30 units of gas; each stock crate below is
        // worth 20 of its stock.
        GasTank = Giveable("tabung-gas", "Gas Tank", "Tabung Gas", EntityEnum.GiveableItem, go =>
            Kit.Add<PickableStockScript>(go, p => { p.type = StockType.Gas; p.amount = 30f; }));
        StockCrates = new[]
        {
            Giveable("stok-bakso", "Meatballs", "Bakso", EntityEnum.GiveableItem, go =>
                Kit.Add<PickableStockScript>(go, p => { p.type = StockType.Bakso; p.amount = 20f; })),
            Giveable("stok-mie-bihun", "Noodles", "Mie Bihun", EntityEnum.GiveableItem, go =>
                Kit.Add<PickableStockScript>(go, p => { p.type = StockType.MieBihun; p.amount = 20f; })),
        };

        // The cart takes stock and gas handed to it (GenericGiveItemScript → PutSock), as its tier model is wired.
        foreach (var tier in Cart.gerobakTierGameobjects)
        {
            // A 1.5 × 1.2 × 1 m box raised to 1.2 m on each tier model. This gives the give
            // interaction a body to hit whichever tier is showing.
            Kit.Add<BoxCollider>(tier, b => { b.size = new Vector3(1.5f, 1.2f, 1f); b.center = new Vector3(0f, 1.2f, 0f); });
            Kit.Add<GenericGiveItemScript>(tier, g =>
            {
                g.interactionNameEn = "Put %item% in the cart";
                g.interactionNameId = "Masukkan %item% ke gerobak";
                // The cart accepts only these three items: gas and the two stock crates. Iced tea
                // is not in the list.
                g.buildItems = new[] { GasTank, StockCrates[0], StockCrates[1] };
                // What the player hands over is routed to the cart's PutSock.
                g.WhenGiveItem.AddListener(Cart.PutSock);
            });
        }
    }

    /// <summary>
    /// Builds the item asset and its prefab, then registers it in Data.buildItems. `more` runs
    /// last, after the collider, Rigidbody, PickablesScript and EntityEnumFlag exist. That is why
    /// the iced tea's callback can read PickablesScript from the prefab.
    /// </summary>
    static BuildItem Giveable(string id, string en, string idName, EntityEnum flags, System.Action<GameObject> more) => Kit.Asset<BuildItem>(id, b =>
    {
        b.itemID = id;
        b.itemNameEn = en;
        b.itemNameId = idName;
        b.UiPicture = Kit.Sprite(id);
        b.Prefab = Kit.Prefab(id, go =>
        {
            // The prefab goes on the pickables layer with the "Pickable" tag, and the
            // PickablesScript links it back to its own BuildItem.
            go.layer = PickablesLayer;
            go.tag = "Pickable";
            // The 0.3 × 0.4 × 0.3 m box is centred at 0.2 m up, so it spans from the prefab's
            // origin to 0.4 m above it.
            Kit.Add<BoxCollider>(go, c => { c.size = new Vector3(0.3f, 0.4f, 0.3f); c.center = new Vector3(0f, 0.2f, 0f); });
            go.AddComponent<Rigidbody>();
            Kit.Add<PickablesScript>(go, p => p.itemToPlace = b);
            Kit.Add<EntityEnumFlag>(go, e => e.EntityEnum = flags);
            more(go);
        });
        Data.buildItems.Add(b);
    });

    // ---------- the dining set: the chair calls customers, the table's detector gives its chairs the set's bonus ----------

    static void BuildDiningSet()
    {
        // Furniture builds the chair's prefab with its box collider. The lines below resize that
        // collider rather than add a second one.
        ChairItem = Furniture("kursi-1", "Chair", "Kursi", "Chair");
        var chair = ChairItem.Prefab;
        var box = chair.GetComponent<BoxCollider>();
        // Resized to 0.6 × 1 × 0.6 m with its centre at half height, so the box rests on the
        // origin.
        box.size = new Vector3(0.6f, 1f, 0.6f);
        box.center = new Vector3(0f, 0.5f, 0f);
        // A chair adds 5 to waiting time. The table below adds 10 to waiting, 5 to eating and 0.02
        // to rating.
        Kit.Add<EquipmentEffectScript>(chair, e => e.effects = new[] { new EquipmentEffect { type = EffectType.WaitingTime, value = 5f } });
        var canvas = Kit.Ui("NotPlacedCorrectlyCanvas", chair.transform);
        Kit.Anim(Kit.Ui("Warning", canvas.transform));
        Kit.Add<ChairScript>(chair, c =>
        {
            // The single seat has two sit points: one at 0.5 m and a lower one at 0.4 m, named for
            // a child.
            c.customers = new[] { new ChairCustomer
            {
                custSitPos = Kit.Obj("SitPos", chair.transform, new Vector3(0f, 0.5f, 0f)).transform,
                custBocahSitPos = Kit.Obj("BocahSitPos", chair.transform, new Vector3(0f, 0.4f, 0f)).transform,
            } };
            c.groundRaycastDist = 2f;
            // A layer mask of 1 selects only layer 0, Unity's Default layer, for the chair's
            // downward ground check of 2 m.
            c.groundRaycastLayerMask = 1;
            c.notPlacedCorrectlyCanvas = canvas;
            c.canvasDuration = 1f;
            c.velocityThresholdToHover = 0.5f;
        });

        // Furniture builds the table's collider the same way as the chair's; the table's box is
        // 1.2 × 0.8 × 1.2 m.
        TableItem = Furniture("meja-1", "Table", "Meja", "Table");
        var table = TableItem.Prefab;
        var top = table.GetComponent<BoxCollider>();
        top.size = new Vector3(1.2f, 0.8f, 1.2f);
        top.center = new Vector3(0f, 0.4f, 0f);
        Kit.Add<EquipmentEffectScript>(table, e => e.effects = new[]
        {
            new EquipmentEffect { type = EffectType.WaitingTime, value = 10f },
            new EquipmentEffect { type = EffectType.EatingTime, value = 5f },
            new EquipmentEffect { type = EffectType.Rating, value = 0.02f },
        });
        // A child trigger 3 × 1 × 3 m around the table, on the ignore-raycast layer, so it does
        // not block the player's interaction rays.
        var detector = Kit.Obj("PartsDetector", table.transform);
        detector.layer = IgnoreRaycastLayer;
        Kit.Add<BoxCollider>(detector, b => { b.isTrigger = true; b.size = new Vector3(3f, 1f, 3f); });
        Kit.Add<PartsDetectorScript>(detector, p =>
        {
            // The detector shows its chair count on one canvas with one text, both placed under
            // the table.
            var amountCanvas = Kit.Ui("ChairAmountCanvas", table.transform);
            p.chairAmountCanvas = new[] { amountCanvas };
            p.chairAmountText = new[] { Kit.AddText("ChairAmount", amountCanvas.transform) };
        });
    }

    /// <summary>
    /// Same pattern as Giveable, but the prefab comes from Pickable with a caller-chosen tag
    /// ("Chair" or "Table") and takes no extra callback.
    /// </summary>
    static BuildItem Furniture(string id, string en, string idName, string tag) => Kit.Asset<BuildItem>(id, b =>
    {
        b.itemID = id;
        b.itemNameEn = en;
        b.itemNameId = idName;
        b.UiPicture = Kit.Sprite(id);
        b.Prefab = Pickable(id, tag, b);
        Data.buildItems.Add(b);
    });

    // ---------- customers: two types the spawner picks by rating and hour; now and then one runs off without paying ----------

    static void BuildCustomers()
    {
        // The first menu in the list is the fallback. It is every customer's default menu, and it
        // stands in for "menu-2" when GetMenuMakananID returns null.
        var menu1 = Menus.menuMakananData[0];
        var menu2 = Menus.GetMenuMakananID("menu-2") ?? menu1;
        // Rating thresholds the spawner uses to grade customers as good (0.005) and great (0.01).
        Spawner.custRatingGoodThreshold = 0.005f;
        Spawner.custRatingGreatThreshold = 0.01f;
        // Students need no rating and can come at any hour (their hours are left at zero). Office
        // workers need rating 2, come between 17 and 23, order only menu2, and run off half as
        // often (5 against 10).
        Spawner.customerPrefabs = new[]
        {
            CustomerType("Student", 0f, true, Vector2.zero, new[] { menu1, menu2 }, Customer("Pelajar", menu1), 10f),
            CustomerType("Office worker", 2f, false, new Vector2(17f, 23f), new[] { menu2 }, Customer("Pekerja", menu1), 5f),
        };
    }

    /// <summary>
    /// Fills one spawner entry. A bad outcome costs 0.05 rating and a good one earns 0.01.
    /// Customers eat for 12 and wait up to 90. One order in four (25) adds a drink, paid at 1.5
    /// times its price. The name is written twice, once per language.
    /// </summary>
    static RatingBasedCustomer CustomerType(string name, float minRating, bool allTheTime, Vector2 hours, MenuMakananData[] menus, GameObject prefab, float kaburChance)
    {
        var type = new RatingBasedCustomer
        {
            minRating = minRating,
            customerPrefab = new[] { prefab },
            menus = menus,
            kaburMoveSpeed = 5f,
            kaburChance = kaburChance,
            ratingDown = new[] { 0.05f },
            ratingUp = new[] { 0.01f },
            spawnTime = hours,
            eatDuration = 12f,
            waitDuration = 90f,
            customerTypeName = new[] { name, name },
            orderBeverageChance = 25f,
            payDrinkMultiplier = 1.5f,
            beverageDatas = new[] { IceTea },
            canSpawnAllTheTime = allTheTime,
        };
        // customerName is set through Kit.Set by field name instead of in the initializer above.
        Kit.Set(type, "customerName", name);
        return type;
    }

    /// <summary>
    /// The prefab is named "Customer" plus the given name, for example "CustomerPelajar".
    /// </summary>
    static GameObject Customer(string name, MenuMakananData defaultMenu) => Kit.Prefab("Customer" + name, go =>
    {
        // The box is 0.6 × 1.8 × 0.6 m and spans from the feet to 1.8 m. At the agent's speed of 2
        // m/s, the 23 m to the dining area takes about 11.5 s.
        Kit.Add<BoxCollider>(go, b => { b.size = new Vector3(0.6f, 1.8f, 0.6f); b.center = new Vector3(0f, 0.9f, 0f); });
        Kit.Add<NavMeshAgent>(go, a => a.speed = 2f);
        go.AddComponent<Animator>();
        go.AddComponent<AudioSource>();
        // The give script is created first and kept, so the drink handover can be wired to the NPC
        // once it exists, at the end.
        var give = Kit.Add<GenericGiveItemScript>(go, g =>
        {
            g.interactionNameEn = "Give %item%";
            g.interactionNameId = "Berikan %item%";
        });

        // The reaction canvas gets four rating icons, RatingIcon0 to RatingIcon3, under its
        // ratingReaction object, and shows for 2 s.
        var reaction = Kit.FillUi(Kit.Add<CustomerReactionCanvasScript>(Kit.Ui("ReactionCanvas", go.transform)));
        reaction.ratingIcons = new GameObject[4];
        for (int i = 0; i < 4; i++) reaction.ratingIcons[i] = Kit.Ui("RatingIcon" + i, reaction.ratingReaction.transform);
        reaction.activeDuration = 2f;

        var timer = Kit.FillUi(Kit.Add<CustomerTimerCanvasScript>(Kit.Ui("TimerCanvas", go.transform)));
        timer.bonusPanelDuration = 3f;
        // One two-step colour scale, white from 0 and green from 10, shared by the eat-time and
        // wait-time bonus displays. Rating bonuses have their own scale, turning green at 0.02.
        var thresholds = new[] { new BonusColorThreshold { thresholdValue = 0f, color = Color.white }, new BonusColorThreshold { thresholdValue = 10f, color = Color.green } };
        timer.eatTimeBonusColors = thresholds;
        timer.waitTimeBonusColors = thresholds;
        timer.ratingBonusColors = new[] { new BonusColorThreshold { thresholdValue = 0f, color = Color.white }, new BonusColorThreshold { thresholdValue = 0.02f, color = Color.green } };

        var npc = Kit.Add<CustomerNPCScript>(go, c =>
        {
            c.targetMinDist = 0.5f;
            c.mangkok = Kit.Obj("Mangkok", go.transform);
            c.sendok = Kit.Obj("Sendok", go.transform);
            c.defaultMenu = defaultMenu;
            c.drinkParticle = Kit.Make<ParticleSystem>("DrinkParticle", go.transform);
            c.drinkSounds = new[] { Kit.Clip("drink") };
            c.sitSounds = new[] { Kit.Clip("sit") };
            c.ambilMangkokSounds = new[] { Kit.Clip("ambilMangkok") };
            c.paySounds = new[] { Kit.Clip("pay") };
            // Three rating sounds in order: bad, ok, good.
            c.rateSounds = new[] { Kit.Clip("rateBad"), Kit.Clip("rateOk"), Kit.Clip("rateGood") };
            c.reactionCanvas = reaction;
            c.timerCanvas = timer;
            c.customerIconForRatingApp = Kit.Sprite("Icon" + name);
        });
        // Handing the customer an item calls Minum on its CustomerNPCScript. This is why the NPC
        // is built before this line.
        give.WhenGiveItem.AddListener(npc.Minum);
    });

    // ---------- the cart's stock app on the tablet ----------

    static void BuildStockApp()
    {
        // Each bakso stock gets a new, empty (float, float) event before the stock app is made, so
        // any listener added to it has an event object to attach to.
        foreach (var stock in Cart.baksoStocks) stock.OnCurrentStockChange = new UnityEngine.Events.UnityEvent<float, float>();
        StockApp = Kit.Make<UIGerobakStockSystem>("StockApp", Tablet.transform, s =>
        {
            // The app's row prefab is built and filled before FillUi runs on the app itself.
            s.stockGerobakPrefab = Kit.FillUi(Kit.Add<UIStockGerobakPrefab>(Kit.Prefab("UIStockGerobak")));
            Kit.FillUi(s);
        });
        // The restock buttons go under restockSmallParent and restockBigParent, which must already
        // be set when this runs. They restock 25 and 100.
        Kit.AddButton("RestockSmall", StockApp.restockSmallParent.transform, () => StockApp.RestockBahan(25));
        Kit.AddButton("RestockBig", StockApp.restockBigParent.transform, () => StockApp.RestockBahan(100));
    }

    // ---------- the rating app on the tablet ----------

    static void BuildRatingApp()
    {
        RatingApp = Kit.Make<RatingAppScript>("RatingApp", Tablet.transform, r =>
        {
            r.starPrefab = Kit.FillUi(Kit.Add<UIStarParentScript>(Kit.Prefab("UIStar")));
            r.customerPrefab = Kit.FillUi(Kit.Add<UICustomerGridParentScript>(Kit.Prefab("UICustomerGrid")));
            r.baksoPrefab = Kit.FillUi(Kit.Add<UIBaksoParentScript>(Kit.Prefab("UIBakso")));
            // maxRating 5 matches the five CustomerStar images made below.
            r.maxRating = 5;
            r.starFilling = Kit.Sprite("StarFilling");
            r.starFilled = Kit.Sprite("StarFilled");
            r.customerLockedColor = new Color(0.45f, 0.45f, 0.45f, 1f);
            // Two colours, one for each of the two customer types set up in BuildCustomers.
            r.customerTypeColor = new[] { new Color(0.4f, 0.8f, 1f), new Color(1f, 0.6f, 0.2f) };
            Kit.FillUi(r);
            // The five customer star images are created after FillUi, under the popupWindow it
            // provides.
            r._listCustomerStar = new Image[5];
            for (int i = 0; i < 5; i++) r._listCustomerStar[i] = Kit.AddImage("CustomerStar" + i, r.popupWindow.transform);
            // Every text pair is English first, then Indonesian, as in customerTypeName.
            r.patienceTextGood = new[] { "Very patient", "Sangat sabar" };
            r.patienceTextNormal = new[] { "Patient", "Sabar" };
            r.patienceTextBad = new[] { "Impatient", "Tidak sabar" };
            r.speedEatingTextGood = new[] { "Eats fast", "Makan cepat" };
            r.speedEatingTextNormal = new[] { "Eats normally", "Makan biasa" };
            r.speedEatingTextBad = new[] { "Eats slowly", "Makan lama" };
        });
    }

    // ---------- the clock on the HUD; the bed in the house ----------

    static void BuildClockAndBed()
    {
        Clock = Kit.Make<TimeDisplay>("Clock", Canvas, t => t.text = Kit.AddText("ClockText", t.transform));

        // The floor slab is 0.1 m thick, centred 0.05 m up, so its top is at 0.1 m. That is
        // exactly where the bed's origin sits.
        var floor = Kit.Obj("HouseFloor", World, HouseFloor + new Vector3(0f, 0.05f, 0f));
        floor.layer = PlaceableGroundHomeLayer;
        Kit.Add<BoxCollider>(floor, b => b.size = new Vector3(6f, 0.1f, 6f));
        var bed = Kit.Obj("Bed", World, HouseFloor + new Vector3(0f, 0.1f, 0f));
        bed.tag = "InteractableRaycast";
        bed.layer = PickablesLayer;
        Kit.Add<BoxCollider>(bed, b => { b.size = new Vector3(1f, 0.5f, 2f); b.center = new Vector3(0f, 0.25f, 0f); });
        Bed = Kit.Add<BedInteractionScript>(bed, b =>
        {
            b.interactionNameEn = "Sleep";
            b.interactionNameId = "Tidur";
            // The bed wakes the player at 6. It offers sleep for a window given as 20 to 5, where
            // the start is later than the end.
            b.awakeTime = 6f;
            b.sleepAvailableTime = new Vector2(20f, 5f);
            b.fadeToBlackDur = 0.5f;
            b.fadeInDur = 0.5f;
            b.groundRaycastDist = 1f;
            // The bed's 1 m downward check sees only PlaceableGroundHomeLayer, the house floor
            // laid at HouseFloor just above.
            b.groundRaycastLayerMask = 1 << PlaceableGroundHomeLayer;
        });
    }

    // ---------- staff: the guard's watch area, the musician's bonus, what the robot takes ----------

    static void BuildStaffPlaces()
    {
        var g = GameManager;
        // The trigger box sits at the guard's idle position. It is 16 × 3 × 16 m and raised 1.5 m,
        // so it runs from the ground up to 3 m.
        var area = Kit.Obj("SatpamArea", World, g.satpamScript.idlePos.position);
        area.layer = IgnoreRaycastLayer;
        // A kinematic Rigidbody lets the trigger get Unity's trigger events without being moved by
        // physics.
        area.AddComponent<Rigidbody>().isKinematic = true;
        Kit.Add<BoxCollider>(area, b => { b.isTrigger = true; b.size = new Vector3(16f, 3f, 16f); b.center = new Vector3(0f, 1.5f, 0f); });
        GuardArea = Kit.Add<SatpamAreaDetectorScript>(area, a => a.satpam = g.satpamScript);

        // The musician adds 15 to waiting time and 0.01 to rating.
        g.musisiScript.waitDurBonus = 15f;
        g.musisiScript.ratingBonus = 0.01f;

        var robot = g.robotDrinkScript;
        robot.drinkItemData = new[] { IceTea };
        // The robot takes the battery the radio takes too; that item is made by the trouble area, after this one.
        Engine.RunOnMainThread(() => robot.batteryItemData = new[] { Battery });
        // The battery setting is 60.
        robot.mpyDurationBattery = 60f;
        robot.interactionBattery = new InteractionDescription { interactionNameEn = "Charge the robot with %item%", interactionNameId = "Isi robot dengan %item%" };
        robot.interactionDrink = new InteractionDescription { interactionNameEn = "Load %item% into the robot", interactionNameId = "Isi %item% ke robot" };
        var body = robot.GetComponent<BoxCollider>();
        body.size = new Vector3(0.8f, 1.8f, 0.8f);
        body.center = new Vector3(0f, 0.9f, 0f);
        // Items handed to the robot go to its PutItem. The robot's own box is resized to 0.8 × 1.8
        // × 0.8 m, covering the ground up to 1.8 m.
        robot.GetComponent<GenericGiveItemScript>().WhenGiveItem.AddListener(robot.PutItem);
    }

    // A persistent call with an argument, as the inspector stores one on a button: it belongs to its object,
    // so a copy of the prefab calls its own copy of the target. A listener added to the prefab's button is not
    // copied (Unity copies only the persistent calls), so each copy hooks its own button when it wakes.
    public class PersistentCall : MonoBehaviour
    {
        /// <summary>
        /// The button whose click triggers this call; Awake hooks it.
        /// </summary>
        public Button button;
        public bool argument;
        /// <summary>
        /// The object that receives the call. The method is looked up by name on its runtime type
        /// each time Invoke runs.
        /// </summary>
        public MonoBehaviour target;
        public string method;

        void Awake() => button.onClick.AddListener(Invoke);

        /// <summary>
        /// Reflection finds a public method with the stored name and calls it with the stored bool
        /// as its only argument.
        /// </summary>
        public void Invoke() => target.GetType().GetMethod(method).Invoke(target, new object[] { argument });
    }

    /// <summary>
    /// Turns a delegate into a component stored on the button's own object. The delegate's Target
    /// must be a MonoBehaviour (here the card) and its method name is kept as a string, because
    /// only fields like these survive copying the prefab.
    /// </summary>
    static PersistentCall Call(Button button, bool argument, System.Action<bool> method)
    {
        var call = button.gameObject.AddComponent<PersistentCall>();
        call.button = button;
        call.argument = argument;
        call.target = (MonoBehaviour)method.Target;
        call.method = method.Method.Name;
        return call;
    }
}
