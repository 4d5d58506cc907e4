// The games — slot machine, wheel of fortune, pick-a-card casino and fly-swatting game (arcade machines the
// player walks up to and presses F at), the gacha app on the tablet, air-dropped crates with a bomb and a bomb stall, a bin to search daily.
using System.Collections.Generic;
using BuildSystem;
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScene
{
    public static OnTriggerEnterCasinoSlot SlotMachine { get; private set; }
    public static OnTriggerEnterCasinoSlot WheelMachine { get; private set; }
    public static OnTriggerEnterCasinoSlot CardMachine { get; private set; }
    public static OnTriggerEnterCasinoSlot FlyMachine { get; private set; }
    public static SlotSystem Slot { get; private set; }
    public static WheelOfFortuneScript Wheel { get; private set; }
    public static GenericCasinoSystem Cards { get; private set; }
    public static ShootingGameScript FlyGame { get; private set; }
    public static GachaSystem Gacha { get; private set; }
    public static CrateSpawner Crates { get; private set; }
    public static BombScript Bomb { get; private set; }
    public static GenericInteractItemScript SearchBin { get; private set; }
    public static BuildItem Doll { get; private set; }

    /// <summary>
    /// Prizes shared by several games below: the lamp comes from the existing item data; the radio
    /// and trophy are registered here.
    /// </summary>
    static BuildItem _lamp, _radio, _trophy;

    static partial void BuildGames()
    {
        Doll = RegisteredItem("boneka", "Doll", "Boneka");
        _lamp = Data.GetBuildItemPrefab("lampu-hias");
        _radio = RegisteredItem("radio-tua", "Old Radio", "Radio Tua");
        _trophy = RegisteredItem("piala", "Trophy", "Piala");
        // The number of gacha keys is capped at 10.
        GameManager.hardLimitGachaKey = 10;

        // Every game below uses the items set just above. Gacha and the bin need the radio, the
        // wheel and gacha need the trophy, and the cards and gacha need the lamp.
        BuildSlot();
        BuildWheel();
        BuildCards();
        BuildFlyGame();
        BuildGacha();
        BuildCrates();
        BuildSearchBin();
    }

    /// <summary>
    /// Without an item, objectPrefab stays null; an item's prefab is stored otherwise.
    /// </summary>
    static SlotReward Reward(RewardEnum kind, RewardType tier, float rate, float value = 0f, BuildItem item = null) =>
        new SlotReward { rewardEnum = kind, rewardType = tier, spawnRate = rate, currenctValue = value, objectPrefab = item?.Prefab };

    // An arcade machine: a trigger zone to stand in and press F, its camera, and its screen (a canvas that opens and closes).
    static T Machine<T>(string name, Vector3 at, System.Action<OnTriggerEnterCasinoSlot> keep) where T : Component
    {
        // Each machine is a world object whose 2 × 2 × 2 m trigger, centred 1 m up, covers the
        // floor up to 2 m.
        var machine = Kit.Obj(name, World, at);
        Kit.Add<BoxCollider>(machine, b =>
        {
            b.isTrigger = true;
            b.center = new Vector3(0f, 1f, 0f);
            b.size = new Vector3(2f, 2f, 2f);
        });
        // The screen is a child canvas. The game component T is added to that same object, so
        // GetComponent<Canvas> in Arcade finds it.
        var screen = Kit.Ui(name + "Screen", machine.transform);
        screen.AddComponent<Canvas>();
        Kit.Anim(screen);
        // The trigger component is handed to `keep`, so the caller can store it in its own machine
        // property.
        keep(Kit.Add<OnTriggerEnterCasinoSlot>(machine, t =>
        {
            t.interactionNameEn = "Play " + name;
            t.interactionNameId = "Main " + name;
            t.cinemachineVCam = Kit.Make<CinemachineVirtualCamera>(name + "Camera", machine.transform).gameObject;
            t.casinoCanvas = screen;
        }));
        return Kit.Add<T>(screen);
    }

    // What every arcade game (GenericArcadeGame) is given: price, buttons, the money display and where its prizes appear.
    static void Arcade(GenericArcadeGame game, string name, MoneyType priceType, int price, Transform buttons = null)
    {
        var t = game.transform;
        game.priceType = priceType;
        // One price for PC and mobile.
        game.casinoPricePC = game.casinoPriceMobile = price;
        game.canvas = game.GetComponent<Canvas>();
        // The play button goes under `buttons` when given (the fly game's menu panel) and under
        // the screen otherwise; the ads button always goes under the screen.
        game.playButton = Kit.AddButton(name + "Play", buttons ?? t, game.PlayButton).gameObject;
        game.adsButton = Kit.AddButton(name + "Ads", t, game.AdsButton).gameObject;
        game.casinoPriceText = Kit.AddText(name + "Price", t);
        game.moneyDisplay = Kit.FillUi(Kit.Add<MoneyHUDDisplayScript>(Kit.Ui(name + "Money", t)));
        // The prize spawn point sits under the machine, not the screen, 0.5 m up and 1.5 m in
        // front. Its one PrizePoint is a further 0.5 m to the side.
        game.spawnPoints = Kit.Add<GenericBuyableItemSpawnPointsScript>(Kit.Obj(name + "PrizeSpawn", t.parent, new Vector3(0f, 0.5f, 1.5f)));
        Kit.Obj("PrizePoint", game.spawnPoints.transform, new Vector3(0.5f, 0f, 0f));
    }

    static GameObject IconPrefab(string name)
    {
        var go = Kit.Prefab(name);
        // Each icon is 100 × 100 px and shows money amounts in yellow.
        go.AddComponent<RectTransform>().sizeDelta = new Vector2(100f, 100f);
        Kit.FillUi(Kit.Add<SlotIcon>(go, i => i.moneyTextColor = Color.yellow));
        return go;
    }

    static SlotIcon Icon(string name, Transform parent) => Kit.FillUi(Kit.Add<SlotIcon>(Kit.Ui(name, parent)));

    static SlotPrizePanelScript PrizePanel(Transform parent)
    {
        var panel = Kit.Make<SlotPrizePanelScript>("PrizePanel", parent);
        // The popup and its background are opened and closed together by the two buttons below.
        panel.popUpPanel = Kit.Panel("PrizePopup", panel.transform, true);
        panel.bgPopUpPanel = Kit.Panel("PrizePopupBackground", panel.transform, true);
        panel.topPrize = Kit.FillUi(Kit.Add<PrizeDisplay>(Kit.Ui("TopPrize", panel.popUpPanel.transform), p => p.slotIcon = Icon("Icon", p.transform)));
        panel.otherPrizeParent = Kit.Ui("OtherPrizes", panel.popUpPanel.transform).transform;
        panel.prizeDisplayPrefab = Kit.Prefab("PrizeDisplay", p =>
        {
            p.AddComponent<RectTransform>();
            Kit.FillUi(Kit.Add<PrizeDisplay>(p, d => d.slotIcon = Icon("Icon", p.transform)));
        });
        Kit.AddButton("PrizeList", parent, () => panel.OpenPanel(true));
        Kit.AddButton("ClosePrizeList", panel.popUpPanel.transform, () => panel.OpenPanel(false));
        return panel;
    }

    static void BuildSlot()
    {
        // One play costs 1000 Lp. Half of spins win (50). Among the prizes, 500 Lp, 3000 Lp and
        // the doll are weighted 60, 30 and 10.
        Slot = Machine<SlotSystem>("SlotMachine", new Vector3(-30f, 0f, 20f), m => SlotMachine = m);
        Arcade(Slot, "Slot", MoneyType.Lp, 1000);
        Slot.spinTime = 1f;
        Slot.winningChance = 50f;
        Slot.slotRewardsList = new[]
        {
            Reward(RewardEnum.Lp, RewardType.Low, 60f, 500f),
            Reward(RewardEnum.Lp, RewardType.Medium, 30f, 3000f),
            Reward(RewardEnum.Object, RewardType.High, 10f, 0f, Doll),
        };
        Slot.slotIconPrefab = IconPrefab("SlotIcon");
        var reels = Kit.Ui("Reels", Slot.transform).transform;
        Slot.slotIconColumnParent = new Transform[3];
        // Three reel columns, each 100 px wide and 300 px tall, room for three 100 px icons
        // stacked.
        for (int i = 0; i < 3; i++)
        {
            var column = Kit.Ui("Column" + i, reels).GetComponent<RectTransform>();
            column.sizeDelta = new Vector2(100f, 300f);
            Slot.slotIconColumnParent[i] = column;
        }
        Slot.prizePanelScript = PrizePanel(Slot.transform);
        // The pity entry has count 5 and targets the High tier, the doll.
        Slot.pitySystem = Kit.Add<PitySystem>(Slot.gameObject, p =>
            p.pityList = new List<PityData> { new PityData { pityCount = 5, rewardType = RewardType.High } });
    }

    static void BuildWheel()
    {
        Wheel = Machine<WheelOfFortuneScript>("WheelMachine", new Vector3(-34f, 0f, 20f), m => WheelMachine = m);
        // One spin costs 5 special tokens. The slices are weighted 40, 30, 20 and 10, from 1000 Lp
        // up to the trophy.
        Arcade(Wheel, "Wheel", MoneyType.SpecialToken, 5);
        Wheel.spinTime = 1f;
        Wheel.slowSpinTime = 1f;
        Wheel.spinSpeed = 10f;
        Wheel.spinSlow = 3f;
        Wheel.arrowStopRange = 50f;
        Wheel.slotRewardsList = new[]
        {
            Reward(RewardEnum.Lp, RewardType.Low, 40f, 1000f),
            Reward(RewardEnum.Lp, RewardType.Medium, 30f, 5000f),
            Reward(RewardEnum.Lp, RewardType.High, 20f, 20000f),
            Reward(RewardEnum.Object, RewardType.Epic, 10f, 0f, _trophy),
        };
        var wheel = Kit.Ui("Wheel", Wheel.transform).GetComponent<RectTransform>();
        wheel.sizeDelta = new Vector2(600f, 600f);
        Wheel.mainWheel = wheel;
        Wheel.wheelSliceParent = Kit.Ui("Slices", wheel).transform;
        Wheel.arrowChoose = Kit.Ui("Arrow", Wheel.transform).transform;
        // The wheel is 600 px across, so its rim is 300 px above its centre; the arrow sits 20 px
        // beyond, at 320.
        Wheel.arrowChoose.localPosition = new Vector3(0f, 320f, 0f);
        Wheel.wheelSlicePrefab = Kit.Prefab("WheelSlice", p =>
        {
            // Each slice prefab is as big as the whole wheel.
            p.AddComponent<RectTransform>().sizeDelta = new Vector2(600f, 600f);
            Kit.Add<WheelSlice>(p, s =>
            {
                s.sliceImage = p.AddComponent<Image>();
                s.slotIconParent = Kit.Ui("IconParent", p.transform).transform;
                s.slotIcon = Icon("Icon", s.slotIconParent);
            });
        });
        Wheel.prizePanel = PrizePanel(Wheel.transform);
    }

    static CasinoMoneyData MoneyCard(string name, MoneyType type, float amount, RewardType tier) => Kit.Asset<CasinoMoneyData>(name, c =>
    {
        c.CurrencyType = type;
        c.MoneyReward = amount;
        c.RewardType = tier;
    });

    static void BuildCards()
    {
        Cards = Machine<GenericCasinoSystem>("CardMachine", new Vector3(-38f, 0f, 20f), m => CardMachine = m);
        var t = Cards.transform;
        Cards.paymentType = MoneyType.Lp;
        // One pick costs 500 Lp, on PC and mobile alike. The same five cards are used for both.
        Cards.casinoPricePC = Cards.casinoPriceMobile = 500;
        Cards.casinoDataPC = Cards.casinoDataMobile = new CasinoItemData[]
        {
            MoneyCard("CardLow", MoneyType.Lp, 200f, RewardType.Low),
            MoneyCard("CardMedium", MoneyType.SpecialToken, 5f, RewardType.Medium),
            MoneyCard("CardHigh", MoneyType.Lp, 3000f, RewardType.High),
            MoneyCard("CardDanger", MoneyType.Lp, 0f, RewardType.Dangerous),
            Kit.Asset<CasinoObjectData>("CardLamp", c =>
            {
                c.RewardType = RewardType.Epic;
                // The lamp card's prefab goes into the private "_objectToSpawn" field by name.
                Kit.Set(c, "_objectToSpawn", _lamp.Prefab);
            }),
        };
        var card = Kit.Prefab("Card");
        card.AddComponent<RectTransform>();
        card.AddComponent<Image>();
        var item = Kit.FillUi(Kit.Add<UICasinoItem>(card, c =>
        {
            c.currencyImage = new[] { Kit.AddImage("CurrencyIcon", card.transform) };
            c.currencyTypeSpecialToken = Kit.Sprite("SpecialToken");
            c.currencyTypeGold = Kit.Sprite("Gold");
        }));
        // The card prefab's child named "backsideItem" is hidden.
        card.transform.Find("backsideItem").gameObject.SetActive(false);
        // Clicking a card chooses it through its UICasinoItem.
        card.AddComponent<Button>().onClick.AddListener(item.ChooseThisCasinoItem);
        Cards.casinoItemPrefabUI = item;
        Cards.casinoItemParentUI = Kit.Ui("Cards", t).transform;
        Cards.casinoPriceText = Kit.AddText("CardPrice", t);
        Cards.coverWhenPlaying = Kit.Ui("CardCover", t);
        // The ads button is kept in the private "_adsButton" field.
        Kit.Set(Cards, "_adsButton", Kit.AddButton("CardAds", t, Cards.WatchAds).gameObject);
        // Each background sprite has the same name as the private field it fills.
        foreach (var bg in new[] { "lowBackground", "mediumBackground", "highBackground", "epicBackground", "dangerBackground" })
            Kit.Set(Cards, bg, Kit.Sprite(bg));
        Kit.AddButton("CardPlay", t, Cards.PlayCasino);
    }

    // A fly or a bomb on the game's screen: clicked, it is hit; a fly's collider hurts the bowl it reaches.
    static GameObject Target(string name, ShootingTargetEnum kind, int score, float speed) => Kit.Prefab(name, p =>
    {
        p.AddComponent<RectTransform>().sizeDelta = new Vector2(60f, 60f);
        p.AddComponent<Image>();
        var target = Kit.Add<ShootingTargetScript>(p, s =>
        {
            s.targetEnum = kind;
            s.score = score;
            s.speed = speed;
        });
        // Clicking a target on screen calls its OnTrigger.
        p.AddComponent<Button>().onClick.AddListener(target.OnTrigger);
        // Only flies get a 60 × 60 trigger matching their size, so only a fly can touch the bowl
        // on the screen. A bomb has none.
        if (kind == ShootingTargetEnum.Fly)
            Kit.Add<BoxCollider2D>(p, b =>
            {
                b.isTrigger = true;
                b.size = new Vector2(60f, 60f);
            });
    });

    static void BuildFlyGame()
    {
        FlyGame = Machine<ShootingGameScript>("FlyMachine", new Vector3(-42f, 0f, 20f), m => FlyMachine = m);
        var t = FlyGame.transform;
        FlyGame.MenuPanel = Kit.Ui("FlyMenu", t);
        // Flies cost 500 Lp to play, and the play button is put in the menu panel.
        Arcade(FlyGame, "Fly", MoneyType.Lp, 500, FlyGame.MenuPanel.transform);
        FlyGame.GameoverPanel = Kit.Ui("FlyGameOver", t);
        FlyGame.finalScoreText = Kit.AddText("FinalScore", FlyGame.GameoverPanel.transform);
        FlyGame.prizeIcon = Icon("FlyPrize", FlyGame.GameoverPanel.transform);
        FlyGame.willReceiveAdsBonus = Kit.Ui("AdsBonus", FlyGame.GameoverPanel.transform);
        Kit.AddButton("FlyClaim", FlyGame.GameoverPanel.transform, FlyGame.ClaimPrize);
        FlyGame.scoreText = Kit.AddText("FlyScore", t, "0", "0");
        FlyGame.scoreTargetText = Kit.AddText("FlyScoreTarget", t, "10", "10");
        // Three hearts for three lives. A score of 10 is the target the text shows.
        FlyGame.maxHealth = 3;
        FlyGame.maxScore = 10;
        FlyGame.healthIcon = new GameObject[3];
        for (int i = 0; i < 3; i++) FlyGame.healthIcon[i] = Kit.Ui("Heart" + i, t);

        var bakso = Kit.Ui("Bakso", t);
        bakso.tag = "Player";
        // Gravity is turned off so the bowl stays put on the screen; its 80 × 80 trigger is what
        // the flies reach.
        bakso.AddComponent<Rigidbody2D>().gravityScale = 0f;
        Kit.Add<BoxCollider2D>(bakso, b =>
        {
            b.isTrigger = true;
            b.size = new Vector2(80f, 80f);
        });
        FlyGame.bakso = bakso.transform;
        FlyGame.targetParent = Kit.Ui("Targets", t).transform;
        FlyGame.spawnPos = new Transform[4];
        // Targets come from the four screen corners, ±400 px across and ±300 px up.
        var corners = new[] { new Vector3(-400f, 300f, 0f), new Vector3(400f, 300f, 0f), new Vector3(400f, -300f, 0f), new Vector3(-400f, -300f, 0f) };
        for (int i = 0; i < 4; i++)
        {
            FlyGame.spawnPos[i] = Kit.Ui("FlySpawn" + i, t).transform;
            FlyGame.spawnPos[i].localPosition = corners[i];
        }

        // A fly scores 1 at speed 180. A bomb scores 0 and moves twice as fast.
        var fly = Target("Fly", ShootingTargetEnum.Fly, 1, 180f);
        var bomb = Target("FlyBomb", ShootingTargetEnum.Bomb, 0, 360f);
        // Stage two starts at score 5. Its waves come every 3 instead of 4, with 3–6 targets
        // instead of 2–4, at 1.5 times the speed and with a bomb chance of 30 instead of 20.
        FlyGame.stages = new List<ShootingStage>
        {
            new ShootingStage { enterScoreReq = 0, waveTime = 4f, minSpawnQuantity = 2, maxSpawnQuantity = 4, speedMultiplier = 1f,
                LalatList = new List<LalatSpawn> { new LalatSpawn { spawnChance = 80f, lalatPrefab = fly }, new LalatSpawn { spawnChance = 20f, lalatPrefab = bomb } } },
            new ShootingStage { enterScoreReq = 5, waveTime = 3f, minSpawnQuantity = 3, maxSpawnQuantity = 6, speedMultiplier = 1.5f,
                LalatList = new List<LalatSpawn> { new LalatSpawn { spawnChance = 70f, lalatPrefab = fly }, new LalatSpawn { spawnChance = 30f, lalatPrefab = bomb } } },
        };
        // Score bands with no gaps: 0–4 gives 200 Lp, 5–9 gives 2000 Lp, and exactly 10 gives the
        // radio.
        FlyGame.gameRewards = new List<ShootingGameReward>
        {
            new ShootingGameReward { minScore = 0, maxScore = 4, rewards = new List<SlotReward> { Reward(RewardEnum.Lp, RewardType.Low, 1f, 200f) } },
            new ShootingGameReward { minScore = 5, maxScore = 9, rewards = new List<SlotReward> { Reward(RewardEnum.Lp, RewardType.Medium, 1f, 2000f) } },
            new ShootingGameReward { minScore = 10, maxScore = 10, rewards = new List<SlotReward> { Reward(RewardEnum.Item, RewardType.High, 1f, 0f, _radio) } },
        };
    }

    /// <summary>
    /// The pool's prizes are stored as the PickablesScript of each item's prefab. Every item passed
    /// in needs that component.
    /// </summary>
    static GachaData GachaPool(string name, RewardType tier, float chance, params BuildItem[] items) => Kit.Asset<GachaData>(name, g =>
    {
        g.RewardType = tier;
        g.ChancePC = g.ChanceMobile = chance;
        Kit.Set(g, "_objectToSpawn", System.Array.ConvertAll(items, i => i.Prefab.GetComponent<PickablesScript>()));
    });

    static GachaUIPrefab GachaCard(GameObject go) => Kit.FillUi(go.AddComponent<GachaUIPrefab>());

    static void BuildGacha()
    {
        var app = Kit.Ui("GachaApp", Tablet.transform);
        var t = app.transform;
        Gacha = Kit.Add<GachaSystem>(app);
        // Pools weighted 60, 30 and 10: lamp or radio, doll, trophy.
        Kit.Set(Gacha, "gachaDatas", new[]
        {
            GachaPool("GachaCommon", RewardType.Low, 60f, _lamp, _radio),
            GachaPool("GachaRare", RewardType.High, 30f, Doll),
            GachaPool("GachaLegendary", RewardType.Legendary, 10f, _trophy),
        });
        Kit.Set(Gacha, "_spawnGachaParent", Kit.Ui("GachaPreview", t).transform);
        Kit.Set(Gacha, "_gachaPrefab", GachaCard(Kit.Prefab("GachaCard", p => p.AddComponent<RectTransform>())));
        foreach (var bg in new[] { "commonBackground", "uncommonBackground", "rareBackground", "epicBackground", "legendaryBackground" })
            Kit.Set(Gacha, bg, Kit.Sprite(bg));
        var blocker = Kit.Ui("GachaBlocker", t);
        blocker.AddComponent<Image>();
        Kit.Set(Gacha, "blocker", blocker.GetComponent<RectTransform>());
        // Buying a key and rolling are the two buttons the gacha keeps in its "buttons" field.
        Kit.Set(Gacha, "buttons", new[]
        {
            Kit.AddButton("BuyGachaKey", t, Gacha.PurchaseTicket).gameObject,
            Kit.AddButton("RollGacha", t, Gacha.TryGacha).gameObject,
        });
        Kit.Set(Gacha, "reward", GachaCard(Kit.Ui("GachaReward", t)));
        Kit.Set(Gacha, "_gachaKeyText", Kit.AddText("GachaKeys", t));
        Kit.Set(Gacha, "_adsButton", Kit.AddButton("GachaAds", t, Gacha.FreeTickets).gameObject);
    }

    static CrateContent Content(int rate, params CrateReward[] rewards) => new CrateContent { spawnRate = rate, rewardList = rewards };

    static CrateReward Loot(RewardEnum kind, int value, BuildItem item = null) => new CrateReward { rewardEnum = kind, value = value, objectPrefab = item?.Prefab };

    static void BuildCrates()
    {
        // The crate's asset is made first with no prefab. The prefab is assigned right after, so
        // the PickablesScript inside can point back to the asset.
        var crateItem = Kit.Asset<BuildItem>("crate", b =>
        {
            b.itemID = "crate";
            b.itemNameEn = "Crate";
            b.itemNameId = "Peti";
            b.UiPicture = Kit.Sprite("crate");
        });
        var crate = crateItem.Prefab = Kit.Prefab("Crate", p =>
        {
            p.tag = "Pickable";
            p.AddComponent<AudioSource>();
            Kit.Add<PickablesScript>(p, s => s.itemToPlace = crateItem);
            Kit.Add<CrateScript>(p, c =>
            {
                c.collider = Kit.Add<BoxCollider>(p, b => b.center = new Vector3(0f, 0.5f, 0f));
                c.rb = p.AddComponent<Rigidbody>();
                c.umbrella = Kit.Obj("Umbrella", p.transform, new Vector3(0f, 1.5f, 0f));
                c.explosionEffect = Kit.Prefab("CrateExplosion");
                c.crateBrokenSounds = new[] { Kit.Clip("crateBroken1"), Kit.Clip("crateBroken2") };
                c.speedOnUmbrella = 3f;
                c.timeUntilFall = 10f;
                c.dropRate = 1;
                // Contents weighted 50, 30, 15 and 5, which add up to 100. The fixed content,
                // weight 0, holds 100 Lp.
                c.contentList = new[]
                {
                    Content(50, Loot(RewardEnum.Lp, 1000), Loot(RewardEnum.Lp, 2000)),
                    Content(30, Loot(RewardEnum.Sp, 5)),
                    Content(15, Loot(RewardEnum.Gold, 1)),
                    Content(5, Loot(RewardEnum.Item, 0, Doll)),
                };
                c.fixedRewardContent = Content(0, Loot(RewardEnum.Lp, 100));
            });
        });
        Data.buildItems.Add(crateItem);

        Crates = Kit.Make<CrateSpawner>("CrateSpawner", World, s =>
        {
            s.cratePrefabs = new[] { crate };
            // A crate is tried every 300 to 600, each time with chance 0.5.
            s.minSpawnDuration = 300f;
            s.maxSpawnDuration = 600f;
            s.spawnChance = 0.5f;
        });
        Crates.transform.localPosition = new Vector3(30f, 0f, 30f);
        // The drop point is 12 m above the spawner at (30, 0, 30).
        Kit.Obj("CrateDrop", Crates.transform, new Vector3(0f, 12f, 0f));

        // The bomb by the drop point, laid out for a new game; once used it is gone.
        var bombItem = Kit.Asset<BuildItem>("bomb", b =>
        {
            b.itemID = "bomb";
            b.itemNameEn = "Bomb";
            b.itemNameId = "Bom";
            b.UiPicture = Kit.Sprite("bomb");
        });
        var bomb = bombItem.Prefab = Kit.Prefab("Bomb");
        Data.buildItems.Add(bombItem);
        bomb.tag = "PickableInteractable";
        bomb.AddComponent<Rigidbody>();
        Kit.Add<PickablesScript>(bomb, p => p.itemToPlace = bombItem);
        Kit.Add<BoxCollider>(bomb, b =>
        {
            b.center = new Vector3(0f, 1f, 0f);
            b.size = new Vector3(0.6f, 2f, 0.6f);
        });
        Kit.Add<BombScript>(bomb, b =>
        {
            b.interactionNameEn = "Light the bomb";
            b.interactionNameId = "Nyalakan bom";
            b.typeInteraction = TypeOfInteraction.InteractItem;
            // The bomb goes off 3 after lighting, with a 4 m radius.
            b.timeToExplode = 3f;
            b.explosionRadius = 4f;
            b.explosionEffect = Kit.Prefab("BombExplosion");
            b.fireEffect = Kit.Obj("Fuse", bomb.transform, new Vector3(0f, 2f, 0f));
        });
        // Laid 1.5 m from where crates come down, well within its 4 m blast. Bomb is null if
        // LayOut returns null.
        Bomb = LayOut(bombItem, new Vector3(31.5f, 0f, 30f))?.GetComponent<BombScript>();

        // More bombs at a stall beside the drop point: one bought lands within a blast of where a crate comes down.
        var bombShop = ShopObject("vendor-bomb", MoneyType.Lp, 500f, bomb);
        // The bomb prefab's PickablesScript carries the stall's shop entry, priced 500 Lp.
        bomb.GetComponent<PickablesScript>().Shopitem = bombShop;
        Vendor("BombVendor", World, new Vector3(33f, 1.6f, 31f), bombShop, Kit.Asset<NPCIconData>("BombSellerIcon", d => d.iconNPC = Kit.Sprite("BombSeller")), null);
    }

    static void BuildSearchBin()
    {
        var bin = Kit.Obj("TrashBin", World, new Vector3(-30f, 0f, 30f));
        bin.tag = "InteractableRaycast";
        Kit.Add<BoxCollider>(bin, b =>
        {
            b.center = new Vector3(0f, 1f, 0f);
            b.size = new Vector3(1f, 2f, 1f);
        });
        SearchBin = Kit.Add<GenericInteractItemScript>(bin, s =>
        {
            s.interactionNameEn = "Search the bin";
            s.interactionNameId = "Cari di tong sampah";
            s.typeInteraction = TypeOfInteraction.InteractItem;
            s.audioSource = bin.AddComponent<AudioSource>();
            s.spawnPosition = Kit.Obj("FoundItemSpawn", bin.transform, new Vector3(1f, 0.5f, 0f)).transform;
            // The bin gives something 60 percent of the time: 300 Lp weighted 70 or the radio
            // weighted 30.
            s.spawnChancePercent = 60f;
            s.rewardsList = new[]
            {
                new InteractItemReward { rewardEnum = RewardEnum.Lp, rewardType = RewardType.Low, spawnRate = 70f, currenctValue = 300f },
                new InteractItemReward { rewardEnum = RewardEnum.Prefab, rewardType = RewardType.Medium, spawnRate = 30f, objectPrefab = _radio.Prefab },
            };
        });
    }
}
