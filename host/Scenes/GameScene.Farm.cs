// The farm in the game scene — the plots of the first land level and of a second one, hidden until their
// level is unlocked (StatsSceneInstance.UnlockLandUpgrade; "landUnlock-1" at every load), the seeds, the watering can and
// the crops, and a shelf by the plots with seeds and cans laid out for a new game.
using BuildSystem;
using UnityEngine;

public static partial class GameScene
{
    /// <summary>
    /// The farm's root sits 60 m out on both axes. The plots and shelf are placed relative to it.
    /// </summary>
    public static readonly Vector3 FarmArea = new Vector3(-60f, 0f, 60f);
    public static LandGroup FarmLand { get; private set; }
    public static LandGroup FarmLand2 { get; private set; }
    public static BuildItem ChiliSeed { get; private set; }
    public static BuildItem TomatoSeed { get; private set; }
    public static BuildItem WateringCan { get; private set; }

    static partial void BuildFarm()
    {
        // The two crops are plain pickables with no extra component. The seeds below point to
        // their prefabs as what grows.
        var chili = FarmItem("cabai", "Chili", "Cabai", null);
        var tomato = FarmItem("tomat", "Tomato", "Tomat", null);
        // The chili takes 10 and the tomato 20. Both have a thirst limit of 6.
        var chiliData = Seed("cabai-seed", chili, 10f, 6f);
        var tomatoData = Seed("tomat-seed", tomato, 20f, 6f);
        ChiliSeed = FarmItem("bibit-cabai", "Chili Seeds", "Bibit Cabai", go => SeedOf(go, chiliData));
        TomatoSeed = FarmItem("bibit-tomat", "Tomato Seeds", "Bibit Tomat", go => SeedOf(go, tomatoData));
        // The watering can is flagged as a drink and a giveable item, and holds 4 water for
        // thirst.
        WateringCan = FarmItem("penyiram", "Watering Can", "Penyiram", go =>
        {
            Kit.Add<EntityEnumFlag>(go, f => f.EntityEnum = EntityEnum.Beverage | EntityEnum.GiveableItem);
            Kit.Add<WaterCan>(go, w => w.thrist = 4f);
        });
        // FarmItem, unlike Giveable and Furniture, does not add to Data.buildItems, so the five
        // farm items are registered here.
        foreach (var item in new[] { chili, tomato, ChiliSeed, TomatoSeed, WateringCan }) Data.buildItems.Add(item);

        var farm = Kit.Obj("Farm", World, FarmArea).transform;
        var seeds = new[] { ChiliSeed, TomatoSeed };
        var plants = new[] { chiliData, tomatoData };
        // Level one is two plots at the farm's origin. Level two is one plot 4 m further along z.
        // Both offer the same two seeds and plants.
        FarmLand = Land("LandGroup1", "land1", farm, Vector3.zero, 2, seeds, plants);
        FarmLand2 = Land("LandGroup2", "land2", farm, new Vector3(0f, 0f, 4f), 1, seeds, plants);

        // A shelf by the farm with seed packets and watering cans, a metre-high box 4 m to the left of the plots.
        var shelf = Kit.Obj("SeedShelf", farm, new Vector3(-4f, 0.5f, 0f));
        // The shelf is 1 m tall, centred 0.5 m up, so its top is at 1 m. It is 5 m long on z.
        Kit.Add<BoxCollider>(shelf, b => b.size = new Vector3(1f, 1f, 5f));
        var stock = new[] { ChiliSeed, TomatoSeed, WateringCan, WateringCan, WateringCan };
        // Item i goes at z offset i − 2, so the five items land at −2, −1, 0, 1 and 2 along the
        // shelf. They are placed 1.5 m up, half a metre above its top.
        for (int i = 0; i < stock.Length; i++) LayOut(stock[i], shelf.transform.position + new Vector3(0f, 1f, i - 2f));

        // The existing "landUnlock-1" level is pointed at the first group, and a new
        // "landUnlock-2" level is appended for the second.
        Stats.landUpgradeDatas.Find(l => l.itemID == "landUnlock-1").landGroups = new[] { FarmLand };
        Stats.landUpgradeDatas.Add(new LandUpgradeData { itemID = "landUnlock-2", landGroups = new[] { FarmLand2 } });
    }

    /// <summary>
    /// The crop's prefab becomes the seed's result; duration and thirst limit come from the caller.
    /// </summary>
    static SeedItemData Seed(string id, BuildItem crop, float duration, float thirst) => Kit.Asset<SeedItemData>(id, s =>
    {
        s.itemID = id;
        s.maxDuration = duration;
        s.maxThrist = thirst;
        s.resultPrefab = crop.Prefab;
    });

    static void SeedOf(GameObject go, SeedItemData data)
    {
        // Seed packets are flagged Seed plus GiveableItem, and carry the plant data they grow.
        Kit.Add<EntityEnumFlag>(go, f => f.EntityEnum = EntityEnum.Seed | EntityEnum.GiveableItem);
        Kit.Add<PickableSeedScript>(go, p => p.seedItemData = data);
    }

    /// <summary>
    /// The prefab is made tagged "Pickable". `more` is optional: the plain crops pass null, so
    /// nothing more is added to them.
    /// </summary>
    static BuildItem FarmItem(string id, string en, string idName, System.Action<GameObject> more) => Kit.Asset<BuildItem>(id, b =>
    {
        b.itemID = id;
        b.itemNameEn = en;
        b.itemNameId = idName;
        b.UiPicture = Kit.Sprite(id);
        b.Prefab = Pickable(id, "Pickable", b);
        more?.Invoke(b.Prefab);
    });

    // A row of plots a metre and a half apart; each is given seeds or water (GenericGiveItemScript → LandSystem.PlantingItem).
    // Built inactive, so that the Awake of the group and its plots sees their fields, as when a scene loads.
    static LandGroup Land(string name, string id, Transform farm, Vector3 at, int plots, BuildItem[] seeds, SeedItemData[] plants)
    {
        var go = Kit.Obj(name, farm, at);
        // The group is switched off before its components are added, so their Awake runs only
        // later, with every field already set.
        go.SetActive(false);
        var group = Kit.Add<LandGroup>(go, g =>
        {
            g.idMain = id;
            // One LandGroupData slot per plot. Each slot is filled at the end of the loop with
            // that plot's LandSystem.
            g.landGroupDatas = new LandGroupData[plots];
        });
        for (int i = 0; i < plots; i++)
        {
            // Plots lie along x, 1.5 m apart: plot 0 at 0 and plot 1 at 1.5.
            var plot = Kit.Obj("Plot" + i, go.transform, new Vector3(1.5f * i, 0f, 0f));
            plot.layer = Scenes.PickablesLayer;
            Kit.Add<BoxCollider>(plot, b => { b.size = new Vector3(1f, 0.3f, 1f); b.center = new Vector3(0f, 0.15f, 0f); });
            plot.AddComponent<AudioSource>();
            var give = plot.AddComponent<GenericGiveItemScript>();
            var land = Kit.Add<LandSystem>(plot, l =>
            {
                l.interactionPlant = new InteractionDescription { interactionNameEn = "Plant %item%", interactionNameId = "Tanam %item%" };
                l.interactionWater = new InteractionDescription { interactionNameEn = "Water with %item%", interactionNameId = "Siram pakai %item%" };
                l.interactionHarvest = new InteractionDescription { interactionNameEn = "Harvest", interactionNameId = "Panen" };
                l.typeInteraction = TypeOfInteraction.InteractItem;
                // One PlantSystem per kind of plant, each named after its seed data and switched
                // off until planted.
                l.plantSystems = new PlantSystem[plants.Length];
                for (int p = 0; p < plants.Length; p++)
                {
                    var plant = Kit.Make<PlantSystem>(plants[p].name, plot.transform, s =>
                    {
                        s.seedItemData = plants[p];
                        s.landModelList = new GameObject[6];
                        // Six growth models named by steps of 20: Model0, Model20, Model40,
                        // Model60, Model80, Model100.
                        for (int m = 0; m < 6; m++) s.landModelList[m] = Kit.Obj("Model" + m * 20, s.transform);
                    });
                    plant.gameObject.SetActive(false);
                    l.plantSystems[p] = plant;
                }
                l.spawnResultPosition = Kit.Obj("ResultSpawn", plot.transform, new Vector3(0f, 0.5f, 0f)).transform;
                l.durationCanvas = Kit.Ui("DurationCanvas", plot.transform);
                l.waterIcon = Kit.Ui("WaterIcon", l.durationCanvas.transform);
                l.durationBarIndicator = Kit.AddImage("DurationBar", l.durationCanvas.transform);
                l.thristBarIndicator = Kit.AddImage("ThirstBar", l.durationCanvas.transform);
                l.tanamParticle = Particle("PlantParticle", plot.transform);
                l.siramParticle = Particle("WaterParticle", plot.transform);
                l.panenParticle = Particle("HarvestParticle", plot.transform);
                l.tanamSound = Kit.Clip("tanam");
                l.siramSound = Kit.Clip("siram");
                l.panenSound = Kit.Clip("panen");
                l.seedItemData = seeds;
                l.waterItemData = new[] { WateringCan };
            });
            // Whatever the player hands a plot, seed or water, goes to that plot's PlantingItem.
            give.WhenGiveItem.AddListener(land.PlantingItem);
            group.landGroupDatas[i] = new LandGroupData { landSystem = land };
        }
        return group;
    }

    static ParticleSystem Particle(string name, Transform parent)
    {
        // Plot particles start switched off.
        var p = Kit.Make<ParticleSystem>(name, parent);
        p.gameObject.SetActive(false);
        return p;
    }
}
