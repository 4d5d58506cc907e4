// The player's corner of the game scene — a shelf of pickable items laid out for a new game (the newspaper, not saved, at every start),
// a wall and the floor the placing raycast hits, a time-gated zone with its event, and a testing zone.
using BuildSystem;
using UnityEngine;

public static partial class GameScene
{
    /// <summary>
    /// Steam app ID of the Golden Lamp DLC, handed to the lamp prefab's SteamDLCItemChecker.
    /// </summary>
    public const uint GoldenLampDlc = 3456780;

    // Where the player's corner is: the player stands at StoreroomStand facing +z to see the shelf.
    public static readonly Vector3 StoreroomStand = new Vector3(-20f, 0f, -20f);
    public static GameObject[] ShelfItems { get; private set; }
    public static BuildItem GoldenLamp { get; private set; }
    public static GenericTriggerEventScript NightMarketZone { get; private set; }
    public static GenericEventScript NightMarketEvent { get; private set; }
    public static OnTriggerTesting TestingZone { get; private set; }

    static partial void BuildPlayerWorld()
    {
        // Every piece below is placed relative to this room, so moving StoreroomStand moves the
        // whole corner.
        var room = Kit.Obj("Storeroom", World, StoreroomStand).transform;

        // A shelf 1.5 m ahead whose top is at 1.3 m, so the items on it, one a metre to the left of the other, are at eye height.
        Kit.Add<BoxCollider>(Kit.Obj("Shelf", room, new Vector3(-2.5f, 0.65f, 1.5f)), b => b.size = new Vector3(7f, 1.3f, 1f));
        var items = new[]
        {
            SmallItem("kotak-kayu", "Wooden Crate", "Kotak Kayu"),
            SmallItem("ember", "Bucket", "Ember"),
            SmallItem("sapu", "Broom", "Sapu"),
            SmallItem("kipas", "Fan", "Kipas"),
            SmallItem("lampu", "Lamp", "Lampu"),
            SmallItem("koran", "Newspaper", "Koran", EntityEnum.NoSave),
        };
        ShelfItems = new GameObject[items.Length];
        for (int i = 0; i < items.Length; i++)
        {
            // Items are registered in array order, so the database lists them in shelf order.
            Data.buildItems.Add(items[i]);
            // Item i sits at x = -i from the stand; the newspaper (i = 5) lands at (-25, 1.3,
            // -18.5), still inside the 7 m shelf that spans x -6 to 1 around the stand.
            ShelfItems[i] = LayOut(items[i], StoreroomStand + new Vector3(-i, 1.3f, 1.5f));
        }

        // A DLC item the database knows; nothing in the scene hands it out.
        GoldenLamp = SmallItem("lampu-emas", "Golden Lamp", "Lampu Emas");
        Kit.Add<SteamDLCItemChecker>(GoldenLamp.Prefab, d => d.dlcAppID = GoldenLampDlc);
        Data.buildItems.Add(GoldenLamp);

        // A wall 0.7 m to the player's right.
        Kit.Add<BoxCollider>(Kit.Obj("StoreroomWall", room, new Vector3(1f, 1.5f, 0f)), b => b.size = new Vector3(0.6f, 3f, 4f));

        // A night market stall zone 9 m to the player's left, open 19:00-23:00; F there rings its event.
        var zone = Kit.Obj("NightMarketZone", room, new Vector3(-9f, 1f, 0f));
        // A trigger, so the player walks into it rather than against it; it spans x -10 to -8
        // around the stand.
        Kit.Add<BoxCollider>(zone, b => { b.isTrigger = true; b.size = new Vector3(2f, 2f, 2f); });
        // The bell sits 1 m past the zone's left edge, outside the trigger.
        var eventObj = Kit.Obj("NightMarketBell", room, new Vector3(-11f, 1f, 0f));
        Kit.Add<BoxCollider>(eventObj, b => b.size = new Vector3(0.5f, 0.5f, 0.5f));
        var rang = Kit.Obj("BellRang", eventObj.transform);
        // Stays hidden until the event's onEnter listener shows it; nothing here hides it again.
        rang.SetActive(false);
        var prize = Kit.Obj("BellPrize", eventObj.transform);
        prize.SetActive(false);
        NightMarketEvent = Kit.Add<GenericEventScript>(eventObj, e =>
        {
            // This 19-23 window repeats the zone's; change both together or F can be offered while
            // the event is closed.
            e.isAvailableAllTheTime = false;
            e.timeStartAvailable = 19f;
            e.timeStopAvailable = 23f;
            e.onEnter.AddListener(() => rang.SetActive(true));
            e.onEnterChance.AddListener(() => prize.SetActive(true));
        });
        NightMarketZone = Kit.Add<GenericTriggerEventScript>(zone, z =>
        {
            z.interactionNameEn = "Ring the bell";
            z.interactionNameId = "Bunyikan lonceng";
            z.isAvailableAllTheTime = false;
            z.timeStartAvailable = 19f;
            z.timeStopAvailable = 23f;
            // Reads NightMarketEvent when F is pressed, not when the listener is added.
            z.onInteract.AddListener(() => NightMarketEvent.Execute(50f));
        });

        // The developers' testing zone 6 m behind the player.
        var testing = Kit.Obj("TestingZone", room, new Vector3(0f, 1f, -6f));
        Kit.Add<BoxCollider>(testing, b => { b.isTrigger = true; b.size = new Vector3(2f, 2f, 2f); });
        TestingZone = Kit.Add<OnTriggerTesting>(testing, t =>
        {
            t.interactionNameEn = "Test";
            t.interactionNameId = "Tes";
        });
    }

    // A small pickable item whose pivot is at its base, so it stands where it is placed.
    static BuildItem SmallItem(string id, string en, string idName, EntityEnum? flags = null) => Kit.Asset<BuildItem>(id, b =>
    {
        b.itemID = id;
        b.itemNameEn = en;
        b.itemNameId = idName;
        b.UiPicture = Kit.Sprite(id);
        b.Prefab = Kit.Prefab(id, go =>
        {
            go.layer = Scenes.PickablesLayer;
            go.tag = "Pickable";
            // Centre 0.25 with height 0.5 puts the collider's bottom at y = 0, the pivot.
            Kit.Add<BoxCollider>(go, c => { c.size = new Vector3(0.5f, 0.5f, 0.5f); c.center = new Vector3(0f, 0.25f, 0f); });
            go.AddComponent<Rigidbody>();
            // Points the prefab back at the asset being built, so picking it up places this same
            // item.
            Kit.Add<PickablesScript>(go, p => p.itemToPlace = b);
            // Only items given flags get the component; here that is only the newspaper, with
            // NoSave.
            if (flags != null) Kit.Add<EntityEnumFlag>(go, f => f.EntityEnum = flags.Value);
        });
    });
}
