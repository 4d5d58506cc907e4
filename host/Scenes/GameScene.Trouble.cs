// Trouble in the game scene — the spawner's thieves, cart thief, tuyul, ghost and fly; the pocong and its
// haunted house; the kid who knocks at night; the thug and the toll gate; the aura items (radio, fly spray, ghost repeller)
// and the radio's battery. Triggers that hand what enters them on (item auras, the thief's item scan) use TriggerColliderEvent.
using BuildSystem;
using UnityEngine;
using UnityEngine.AI;

public static partial class GameScene
{
    /// <summary>
    /// Index of Unity's built-in Ignore Raycast layer. The player's raycast mask in BuildPlayer
    /// leaves this layer out, so the trigger children put on it here (the thief's scanner, the
    /// pocong destroy area, each aura sphere) never block a pickup or a punch.
    /// </summary>
    public const int IgnoreRaycastLayer = 2;

    /// <summary>
    /// Holds the single thief target made in BuildTrouble. The spawner receives this same array
    /// instance.
    /// </summary>
    public static Transform[] ThiefTargets { get; private set; }
    public static PocongSystem Pocong { get; private set; }
    public static GameObject HauntedHouse { get; private set; }
    public static BocilGangguSystem Bocil { get; private set; }
    public static PremanNPCScript Preman { get; private set; }
    public static OnTriggerPayMoney TollGate { get; private set; }
    public static GameObject TollBarrier { get; private set; }
    public static BuildItem Radio { get; private set; }
    public static BuildItem FlySpray { get; private set; }
    public static BuildItem GhostRepeller { get; private set; }
    public static BuildItem Battery { get; private set; }

    /// <summary>
    /// Build runs this after Wire, so Spawner, Cart and World already exist here. It fills the
    /// spawner's hazard fields first and then calls the five builders. BuildAuraItems has to stay
    /// after BuildPreman, because it overwrites Preman.randomPrizes.
    /// </summary>
    static partial void BuildTrouble()
    {
        // Every hazard anchor, waypoint and spawn point in this file sits under this one "Trouble"
        // object below World.
        var area = Kit.Obj("Trouble", World).transform;
        var s = Spawner;

        // Item thieves walk to a spot by the stall and steal what their scan found there.
        ThiefTargets = new[] { Kit.Obj("ThiefTarget", area, new Vector3(4f, 0f, 6f)).transform };
        // HazardData(90, 30) gives spawnDuration 90, spawnPercentageChance 30,
        // minDurationIncreament 22.5 (90 / 4) and maxSpawnChanceIncreament 80.
        s.thiefSpawnData = HazardData(90f, 30f);
        s.thiefTargets = ThiefTargets;
        // With health 3 and ragdoll true, HostileNpc gives the thief a "Mesh" child that has its
        // own collider and Rigidbody, and a HealthController with isNPC set. Both exist before
        // this callback runs.
        s.thiefPrefabs = new[] { HostileNpc("Thief", "Thief", 3f, true, go =>
        {
            var thief = Kit.Add<ThiefNPCScript>(go, t =>
            {
                t.minTargetDist = 1f;
                t.sneakMoveSpeed = 2f;
                t.kaburMoveSpeed = 4f;
                t.maxItemScannedBeforeStealing = 2;
                // The carry point sits 1 unit up and 0.5 forward of the thief's root.
                t.stolenItemParent = Kit.Obj("StolenItem", go.transform, new Vector3(0f, 1f, 0.5f)).transform;
                t.carriedObjectForceWhenDied = 2f;
                t.deadRagdollForce = 5f;
                t.loopSFX = Kit.Make<AudioSource>("LoopSFX", go.transform);
                t.angkatBarangSound = Kit.Clip("angkatBarang");
                t.popUpIcon = NpcIcon("Thief");
            });
            // The thief only learns about items through this child. It is a trigger sphere of
            // radius 4, and its TriggerColliderEvent passes each collider that enters it to
            // thief.TriggerEnter. The thief variable is the component returned by Kit.Add just
            // above.
            var scan = Kit.Obj("ItemScanner", go.transform);
            scan.layer = IgnoreRaycastLayer;
            Kit.Add<SphereCollider>(scan, c => { c.isTrigger = true; c.radius = 4f; });
            Kit.Add<TriggerColliderEvent>(scan, e => e.onTriggerEnter.AddListener(thief.TriggerEnter));
        }) };

        // The cart thief takes the cart itself and runs it around the waypoints.
        s.gerobakThiefSpawnData = HazardData(300f, 10f);
        // The cart thief's target is the cart that BuildCart made, so BuildCart has to run before
        // BuildTrouble.
        s.gerobakThiefTarget = Cart.transform;
        s.gerobakThiefMuterTargets = new[]
        {
            Kit.Obj("MuterTarget0", area, new Vector3(12f, 0f, 12f)).transform,
            Kit.Obj("MuterTarget1", area, new Vector3(12f, 0f, -8f)).transform,
            Kit.Obj("MuterTarget2", area, new Vector3(-8f, 0f, 12f)).transform,
        };
        // The cart thief's start point is at (6, 0, 6), while the cart sits at (0, 0, 2).
        s.gerobakThiefSpawnPosAtStart = Kit.Obj("GerobakThiefStart", area, new Vector3(6f, 0f, 6f)).transform;
        s.gerobakThiefPrefabs = new[] { HostileNpc("GerobakThief", "Thief", 3f, true, go => Kit.Add<ThiefGerobakNPCScript>(go, t =>
        {
            t.minTargetDist = 1f;
            t.sneakMoveSpeed = 2f;
            t.kaburMoveSpeed = 3f;
            t.stolenItemParent = Kit.Obj("StolenCart", go.transform, new Vector3(0f, 0f, 1f)).transform;
            t.deadRagdollForce = 5f;
            t.loopSFX = Kit.Make<AudioSource>("LoopSFX", go.transform);
            t.angkatGerobakSound = Kit.Clip("angkatGerobak");
            t.popUpIcon = NpcIcon("GerobakThief");
        })) };

        // At night the tuyul takes a share of the money; the ghost scares the seated customers away.
        s.tuyulSpawnData = HazardData(120f, 20f);
        s.tuyulNyolongAnimDur = 5f;
        s.tuyulNyolongAmountPercent = 10f;
        s.tuyulTarget = Kit.Obj("TuyulTarget", area, new Vector3(-1f, 0f, 2f)).transform;
        // Health 0 means HostileNpc adds no HealthController and no Mesh child to the tuyul. It
        // keeps only the agent, animator, audio and box collider.
        s.tuyulPrefab = new[] { HostileNpc("Tuyul", "Tuyul", 0f, false, go => Kit.Add<NPCTuyulScript>(go, t =>
        {
            t.targetMinDist = 0.5f;
            t.tweenToPosDur = 0.3f;
            t.exitSpeed = 4f;
            t.nyolongSound = new[] { Kit.Clip("nyolong") };
            t.dipukulSound = Kit.Clip("dipukul");
            t.popUpIcon = NpcIcon("Tuyul");
        })) };

        s.hantuSpawnData = HazardData(120f, 20f);
        s.hantuIdleDur = 5f;
        s.hantuTarget = Kit.Obj("HantuTarget", area, new Vector3(1f, 0f, 4f)).transform;
        // Health 2 without ragdoll gives the ghost a HealthController with isNPC false and a null
        // mesh.
        s.hantuPrefab = new[] { HostileNpc("Hantu", "Hantu", 2f, false, go => Kit.Add<HantuNPCScript>(go, h =>
        {
            h.targetMinDist = 0.5f;
            h.tweenToPosDur = 0.5f;
            h.disappearEffect = Kit.Prefab("HantuDisappear");
            h.popUpIcon = NpcIcon("Hantu");
        })) };

        // A fly may come to a customer who sits down to eat.
        s.lalatSpawnChance = 30f;
        s.maxLalatSpawned = 2;
        s.lalatSpawnPoints = new[] { Kit.Obj("LalatSpawnPoint", area, new Vector3(-6f, 0f, 8f)).transform };
        // This array's element type is LalatNPCScript, so the script is looked up again on the
        // finished prefab instead of storing the GameObject.
        s.lalatPrefabs = new[] { HostileNpc("Lalat", "Lalat", 1f, false, go =>
        {
            // The NavMeshAgent is already there because HostileNpc adds it before it calls the
            // build callback.
            go.GetComponent<NavMeshAgent>().speed = 3f;
            Kit.Add<LalatNPCScript>(go, l =>
            {
                l.lalatMesh = Kit.Obj("LalatMesh", go.transform);
                l.lalatParticle = Kit.Obj("LalatParticle", go.transform);
                l.audioLalatOnTarget = Kit.Make<AudioSource>("LalatOnTargetSFX", go.transform);
                // The fly starts in the MoveToTargetNPC state of HantuState, the same enum type
                // the ghost uses.
                l.lalatState = HantuState.MoveToTargetNPC;
                l.targetMinDist = 0.5f;
                l.popUpIcon = NpcIcon("Lalat");
            });
        }).GetComponent<LalatNPCScript>() };

        BuildPocong(area);
        BuildBocil(area);
        BuildPreman(area);
        BuildTollGate(area);
        BuildAuraItems();
    }

    /// <summary>
    /// The minimum duration increment is always a quarter of the duration, for example 30 for
    /// HazardData(120, 20). The maximum chance increment is 80 for every hazard.
    /// </summary>
    static SpawnObstacleData HazardData(float duration, float chance) => new SpawnObstacleData
    {
        spawnDuration = duration,
        spawnPercentageChance = chance,
        minDurationIncreament = duration / 4f,
        maxSpawnChanceIncreament = 80f,
    };

    /// <summary>
    /// Makes an asset named "&lt;name&gt;Icon" that has the sprite of the same name. The same name
    /// goes in both entries of nameNPC, matching the two-entry English/Indonesian text arrays used
    /// elsewhere.
    /// </summary>
    static NPCIconData NpcIcon(string name) => Kit.Asset<NPCIconData>(name + "Icon", d =>
    {
        d.iconNPC = Kit.Sprite(name);
        d.nameNPC = new[] { name, name };
    });

    // A hostile NPC: walks by NavMeshAgent, is hit by the player's punch raycast (InteractableNPC layer, its tag), and,
    // with health, has a HealthController; a ragdoll NPC's body (a bone with its collider and body) is the "Mesh" child.
    static GameObject HostileNpc(string name, string tag, float health, bool ragdoll, System.Action<GameObject> build)
    {
        // Tag and layer are set first. The build callback runs last so it can look up the
        // components added here.
        var go = Kit.Prefab(name);
        go.tag = tag;
        go.layer = InteractableNPCLayer;
        go.AddComponent<NavMeshAgent>();
        go.AddComponent<Animator>();
        go.AddComponent<AudioSource>();
        // A 0.8 × 2 × 0.8 box centred 1 up covers the NPC from the ground to 2 m. This box is what
        // the player's punch ray hits.
        Kit.Add<BoxCollider>(go, b => { b.center = new Vector3(0f, 1f, 0f); b.size = new Vector3(0.8f, 2f, 0.8f); });
        // Any health of zero or below skips the whole HealthController block.
        if (health > 0f)
        {
            Transform mesh = null;
            if (ragdoll)
            {
                // The ragdoll body is this child, 1 up, with its own BoxCollider and Rigidbody.
                // Non-ragdoll NPCs pass a null mesh.
                mesh = Kit.Obj("Mesh", go.transform, new Vector3(0f, 1f, 0f)).transform;
                mesh.gameObject.AddComponent<BoxCollider>();
                mesh.gameObject.AddComponent<Rigidbody>();
            }
            Kit.Add<HealthController>(go, h =>
            {
                h.maxHealth = health;
                // The NPC starts at full health, the same value as maxHealth.
                h.Health = health;
                h.isNPC = ragdoll;
                h.mesh = mesh;
                h.DeathDelay = 3f;
                // The disappear effect is looked up by the NPC's name, for example
                // "ThiefDisappear".
                h.ragdollDisappearEffect = Kit.Prefab(name + "Disappear");
                h.takeDamageAudio = new[] { Kit.Clip("hit") };
                h.deadAudio = new[] { Kit.Clip("dead") };
            });
        }
        build(go);
        return go;
    }

    // The pocong appears by the stall at night; picked up, it is thrown back into the haunted house.
    static void BuildPocong(Transform area)
    {
        // The haunted house stands at (-15, 0, 10). The destroy area is a child 1.5 up with a 4 ×
        // 3 × 4 trigger box, so it reaches from the ground to 3 m relative to the house.
        HauntedHouse = Kit.Obj("RumahHantu", area, new Vector3(-15f, 0f, 10f));
        var destroyArea = Kit.Obj("PocongDestroyArea", HauntedHouse.transform, new Vector3(0f, 1.5f, 0f));
        destroyArea.tag = "PocongDestroyArea";
        destroyArea.layer = IgnoreRaycastLayer;
        Kit.Add<BoxCollider>(destroyArea, b => { b.isTrigger = true; b.size = new Vector3(4f, 3f, 4f); });

        var item = Kit.Asset<BuildItem>("pocong", b =>
        {
            b.itemID = "pocong";
            b.itemNameEn = "Pocong";
            b.itemNameId = "Pocong";
            b.UiPicture = Kit.Sprite("pocong");
        });
        // The pocong's tag PocongPickable is in the player's pickableTags and in the ghost
        // repeller's tag list, so it can be carried and is affected by that aura.
        var prefab = Pickable("Pocong", "PocongPickable", item);
        // Item and prefab point at each other. Pickable has already stored the item in
        // PickablesScript.itemToPlace, and the item gets the prefab only here.
        item.Prefab = prefab;
        // Pickable added a default BoxCollider. It is resized to 0.6 × 1.8 × 0.6 and centred 0.9
        // up so the body stands on its base.
        var body = prefab.GetComponent<BoxCollider>();
        body.size = new Vector3(0.6f, 1.8f, 0.6f);
        body.center = new Vector3(0f, 0.9f, 0f);
        prefab.AddComponent<AudioSource>();
        // With NoSave, LayOut treats the pocong as belonging to the scene rather than to the save.
        Kit.Add<EntityEnumFlag>(prefab, f => f.EntityEnum = EntityEnum.NoSave);
        var pickable = prefab.GetComponent<PickablesScript>();
        pickable.destroyOnThrowDelay = 3f;
        pickable.trashedEffect = Kit.Prefab("PocongPoof");
        Kit.Add<PocongPickableScript>(prefab, p => p.spawnSounds = new[] { Kit.Clip("pocongSpawn") });

        // The system sits at the scene root and is also registered on the GameManager right after
        // it is built.
        Pocong = Kit.Make<PocongSystem>("PocongSystem", null, p =>
        {
            p.pocongSpawnData = HazardData(120f, 25f);
            p.pocongPrefab = prefab;
            p.spawnPoints = new[] { Kit.Obj("PocongSpawnPoint", area, new Vector3(-2f, 0.5f, 5f)).transform };
            p.rumahHantuEffect = Kit.Obj("RumahHantuEffect", HauntedHouse.transform);
            p.dataIcon = NpcIcon("Pocong");
        });
        GameManager.pocongSystemManager = Pocong;
    }

    // While the player is home at night a kid may come knocking at the door.
    static void BuildBocil(Transform area)
    {
        // The kid is a hostile NPC with health 2 and no ragdoll.
        var kid = HostileNpc("BocilGanggu", "BocilGanggu", 2f, false, go => Kit.Add<BocilGanggu>(go, b =>
        {
            b.walkSpeed = 2f;
            b.kaburSpeed = 4f;
            b.delayKetuk = 2f;
            b.ketukPintuSound = Kit.Clip("ketukPintu");
            b.minTargetDist = 1f;
        }));
        Bocil = Kit.Make<BocilGangguSystem>("BocilGangguSystem", null, b =>
        {
            b.bocilGangguSpawnData = HazardData(60f, 30f);
            b.bocilGangguPrefab = kid;
            b.pintuTarget = Kit.Obj("PintuRumahLuar", area, new Vector3(18f, 0f, 15f)).transform;
            b.kaburTarget = Kit.Obj("BocilKabur", area, new Vector3(30f, 0f, 30f)).transform;
            b.spawnPoints = new[] { Kit.Obj("BocilSpawnPoint", area, new Vector3(25f, 0f, 15f)).transform };
            b.dataIcon = NpcIcon("Bocil");
            // This interior knock sound is a separate AudioSource on the system object itself, not
            // the kid's own source.
            b.audioInterior = b.gameObject.AddComponent<AudioSource>();
            b.audioInterior.clip = Kit.Clip("ketukPintuDalam");
            // The start value 21 is greater than the stop value 4.
            b.timeStartAvailable = 21f;
            b.timeStopAvailable = 4f;
        });
    }

    // The thug stands at a spot in the daytime; paying him in his trigger (F) may give a prize.
    static void BuildPreman(Transform area)
    {
        // Unlike the spawned hazards, the thug is a fixed scene object rather than a prefab, and
        // it has no collider of its own.
        var go = Kit.Obj("Preman", area, new Vector3(10f, 0f, -6f));
        go.AddComponent<NavMeshAgent>();
        go.AddComponent<Animator>();
        var trigger = Kit.Obj("PremanTrigger", go.transform);
        // The pay trigger is a 3 × 2 × 3 box centred 1 up on the thug.
        Kit.Add<BoxCollider>(trigger, b => { b.isTrigger = true; b.size = new Vector3(3f, 2f, 3f); b.center = new Vector3(0f, 1f, 0f); });
        var canvas = Kit.Ui("PremanCanvas", go.transform);
        Preman = Kit.Add<PremanNPCScript>(go, p =>
        {
            p.randomPayAmount = new[] { 5000f, 10000f };
            p.chanceToGetPrize = 50f;
            // This is left empty for now. BuildAuraItems later replaces it with the radio and fly
            // spray prefabs.
            p.randomPrizes = new GameObject[0];
            p.timeStartAvailable = 8f;
            p.timeStopAvailable = 17f;
            p.text = Kit.AddText("PayText", canvas.transform, "", "");
            p.npcIcon = NpcIcon("Preman");
            p.idlePos = new[] { new PremanIdlePos
            {
                idlePos = Kit.Obj("PremanIdle", area, new Vector3(10f, 0f, -6f)).transform,
                rewardSpawnPos = Kit.Obj("PremanReward", area, new Vector3(10f, 0.5f, -4.5f)).transform,
            } };
            p.outOfTownPos = Kit.Obj("PremanOutOfTown", area, new Vector3(40f, 0f, -6f)).transform;
            p.walkSpeed = 2f;
            p.runSpeed = 5f;
            p.tweenToPosDur = 0.3f;
            p.targetMinDist = 0.25f;
            // The trigger and the canvas are the objects the thug switches on and off together.
            p.objectsToActivateDeactivate = new[] { trigger, canvas };
        });
        // This is added after Preman is assigned so the trigger can reference the finished thug
        // script.
        Kit.Add<OnTriggerPremanScript>(trigger, t =>
        {
            t.premanScript = Preman;
            t.interactionNameEn = "Pay the thug";
            t.interactionNameId = "Bayar preman";
        });
    }

    // A thug's toll on the road: pay to pass, the barrier opens.
    static void BuildTollGate(Transform area)
    {
        // The gate is a 3 × 2 × 3 trigger. Its child barrier is a solid 4 × 2 × 0.2 wall 2 units
        // ahead and 1 up.
        var gate = Kit.Obj("TollGate", area, new Vector3(10f, 0f, -14f));
        TollBarrier = Kit.Obj("TollBarrier", gate.transform, new Vector3(0f, 1f, 2f));
        Kit.Add<BoxCollider>(TollBarrier, b => b.size = new Vector3(4f, 2f, 0.2f));
        Kit.Add<BoxCollider>(gate, b => { b.isTrigger = true; b.size = new Vector3(3f, 2f, 3f); b.center = new Vector3(0f, 1f, 0f); });
        var canvas = Kit.Ui("TollCanvas", gate.transform);
        var progress = Kit.Ui("TollProgress", canvas.transform);
        TollGate = Kit.Add<OnTriggerPayMoney>(gate, t =>
        {
            t.interactionNameEn = "Pay the toll";
            t.interactionNameId = "Bayar pungli";
            t.type = MoneyType.Lp;
            t.moneyCost = 5000f;
            t.npcIcon = NpcIcon("Toll");
            // Kit.Set writes these fields by name, so the strings must match the field names
            // exactly.
            Kit.Set(t, "_progressText", new[] { Kit.Ui("PaidText", canvas.transform) });
            Kit.Set(t, "_payText", Kit.AddText("TollPrice", progress.transform, "", ""));
            Kit.Set(t, "_progressParent", progress);
            t.moneyIcon = Kit.AddImage("TollMoneyIcon", progress.transform);
            // Paying hides the barrier. Nothing in this file turns it back on.
            t.onPaid.AddListener(() => TollBarrier.SetActive(false));
        });
    }

    // Items the player places and turns on with F: each aura's trigger hands what enters and leaves it to the aura.
    static void BuildAuraItems()
    {
        // The radio has radius 5, duration 120 and a minusDuration of 0, and it selects objects
        // tagged "Customer". The fly spray uses 4 / 60 / 10 with tag "Lalat", and the repeller
        // uses 6 / 120 / 20 with three tags.
        Radio = AuraItemData<RadioItemAura>("radio", "Radio", "Radio", 5f, 120f, 0f, new[] { "Customer" }, r => r.customerBonusRating = 0.5f);
        FlySpray = AuraItemData<ObatLalatItemAura>("obat-lalat", "Fly Spray", "Obat Lalat", 4f, 60f, 10f, new[] { "Lalat" },
            a => a.particleOnItemAuraEnded = Kit.Prefab("ObatLalatEnded"));
        GhostRepeller = AuraItemData<PengusirHantuTuyulItemAura>("pengusir-hantu", "Ghost Repeller", "Pengusir Hantu", 6f, 120f, 20f,
            new[] { "Hantu", "Tuyul", "PocongPickable" }, a => a.particleOnItemAuraEnded = Kit.Prefab("PengusirHantuEnded"));

        // The battery is a plain "Pickable" prefab flagged Batere and GiveableItem. Its
        // ItemAuraDurationIncreaseScript carries a 60 increase.
        Battery = Kit.Asset<BuildItem>("baterai", b =>
        {
            b.itemID = "baterai";
            b.itemNameEn = "Battery";
            b.itemNameId = "Baterai";
            b.UiPicture = Kit.Sprite("baterai");
            b.Prefab = Pickable("baterai", "Pickable", b);
            Kit.Add<EntityEnumFlag>(b.Prefab, f => f.EntityEnum = EntityEnum.Batere | EntityEnum.GiveableItem);
            Kit.Add<ItemAuraDurationIncreaseScript>(b.Prefab, d =>
            {
                d.durationIncrease = 60f;
                d.particleEffectPrefab = Kit.Prefab("BateraiParticle");
            });
        });
        Data.buildItems.Add(Battery);

        // This is the radio aura component that AuraItemData added to the radio prefab.
        var radio = Radio.Prefab.GetComponent<RadioItemAura>();
        // The give script accepts only the battery, and each give calls the radio's IsiBaterai.
        Kit.Add<GenericGiveItemScript>(Radio.Prefab, g =>
        {
            g.interactionNameEn = "Put in %item%";
            g.interactionNameId = "Pasang %item%";
            g.buildItems = new[] { Battery };
            g.WhenGiveItem.AddListener(radio.IsiBaterai);
        });
        Data.buildItems.Add(Radio);
        // The radio's aura selects customers by their tag.
        foreach (var type in Spawner.customerPrefabs)
            foreach (var customer in type.customerPrefab) customer.tag = "Customer";
        Data.buildItems.Add(FlySpray);
        Data.buildItems.Add(GhostRepeller);
        // This replaces the empty prize list set in BuildPreman.
        Preman.randomPrizes = new[] { Radio.Prefab, FlySpray.Prefab };
    }

    /// <summary>
    /// Every aura item is built the same way: a pickable prefab tagged PickableInteractable, an
    /// "Aura" trigger child, a duration canvas, and the aura script T. The per-type set callback
    /// runs last, so it can override the shared defaults.
    /// </summary>
    static BuildItem AuraItemData<T>(string id, string en, string idName, float radius, float duration, float minusDuration, string[] tags,
        System.Action<T> set) where T : BaseItemAura => Kit.Asset<BuildItem>(id, b =>
    {
        b.itemID = id;
        b.itemNameEn = en;
        b.itemNameId = idName;
        b.UiPicture = Kit.Sprite(id);
        // The PickableInteractable tag is in the player's pickableTags, so aura items can be
        // carried and placed.
        b.Prefab = Pickable(id, "PickableInteractable", b);
        var go = b.Prefab;
        // The collider becomes a 0.5 unit cube resting on the ground, centred 0.25 up.
        var box = go.GetComponent<BoxCollider>();
        box.size = new Vector3(0.5f, 0.5f, 0.5f);
        box.center = new Vector3(0f, 0.25f, 0f);

        var aura = Kit.Obj("Aura", go.transform);
        aura.layer = IgnoreRaycastLayer;
        // The sphere's radius is not set here. The aura script receives the collider and the
        // radius value separately.
        var sphere = Kit.Add<SphereCollider>(aura, c => c.isTrigger = true);
        var canvas = Kit.Ui("DurationCanvas", go.transform);
        Kit.Anim(canvas);
        var bar = Kit.Add<ItemAuraDurationCanvasScript>(canvas, c => c.barFillImage = Kit.AddImage("BarFill", canvas.transform));

        var script = Kit.Add<T>(go, a =>
        {
            a.interactionNameEn = "Turn on " + en;
            a.interactionNameId = "Nyalakan " + idName;
            a.typeInteraction = TypeOfInteraction.InteractItem;
            a.radius = radius;
            a.duration = duration;
            a.minusDuration = minusDuration;
            // AddRange appends to the list the component already has; it does not replace it.
            a.tagSelection.AddRange(tags);
            a.colliderAura = sphere;
            a.radiusIndicator = Kit.Obj("RadiusIndicator", go.transform);
            a.indicatorAppearDur = 1f;
            a.indicatorAnim = new LTAnimationData { AnimationTypeEnum = AnimationType.Scale, ValueToUsedEnum = ValueUsed.Custom, Duration = 0.3f };
            a.durationIndicatorCanvas = canvas;
            a.durationIndicatorCanvasDur = 1f;
            a.canvasScript = bar;
            set(a);
        });
        // Added after T so the listeners are bound to this item's own aura script.
        Kit.Add<TriggerColliderEvent>(aura, e =>
        {
            e.onTriggerEnter.AddListener(script.OnTriggerEnterCallback);
            e.onTriggerExit.AddListener(script.OnTriggerExitCallback);
        });
    });
}
