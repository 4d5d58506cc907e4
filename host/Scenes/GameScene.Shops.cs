// The shops' corner of the game scene — the tablet shop's stock, world vendors, upgrade stands, paint racks,
// a paintable wall, the cart's paint cans, and the recycle, trash and instant-destroy areas.
using BuildSystem;
using UnityEngine;

public static partial class GameScene
{
    // The market: the player stands at a stall's Stand point facing +z and sees the stall 1.5 m ahead at eye height.
    public static readonly Vector3 Market = new Vector3(40f, 0f, -20f);
    /// <summary>
    /// Stalls are placed 1.6 m up, so this drops to the ground and steps 1.5 m to -z. A stall at
    /// (x, 1.6, z) gives the point (x, 0, z - 1.5).
    /// </summary>
    public static Vector3 Stand(GameObject stall) => stall.transform.position + new Vector3(0f, -1.6f, -1.5f);

    /// <summary>
    /// Read through GameManager each time, not cached.
    /// </summary>
    public static ShopUIScript Shop => GameManager.shopScript;
    public static PaintableWallScript ShopWall { get; private set; }

    static partial void BuildShops()
    {
        var market = Kit.Obj("Market", World, Market).transform;
        var icon = Kit.Asset<NPCIconData>("ClerkIcon", d => d.iconNPC = Kit.Sprite("Clerk"));

        // A box: bought online and at a vendor, worth half its price at the recycler.
        var box = RegisteredItem("kardus", "Box", "Kardus");
        // The same box prefab is sold twice: 2000 Lp online and 4000 Lp at the vendors. The
        // prefab's Shopitem is the online entry.
        var boxItem = ShopObject("shop-kardus", MoneyType.Lp, 2000f, box.Prefab);
        box.Prefab.GetComponent<PickablesScript>().Shopitem = boxItem;
        var vendorBox = ShopObject("vendor-kardus", MoneyType.Lp, 4000f, box.Prefab);
        // Looked up by ID rather than created, so the lamp must already be in Data.
        var lamp = Data.GetBuildItemPrefab("lampu-hias");   // the decorative lamp the DataManager holds

        // The tablet shop: two tabs of cards.
        var shopBody = Kit.Ui("ShopTabs", Shop.transform).transform;
        // A bundle of the box and the lamp prefabs for 8 SpecialToken, with its own icon prefab.
        var set = Kit.Asset<ShopItemObjectUIData>("set-kardus", s =>
        {
            Kit.Set(s, "_itemID", "set-kardus");
            Kit.Set(s, "_moneyType", MoneyType.SpecialToken);
            Kit.Set(s, "_price", 8f);
            s.ItemPrefab = new[] { box.Prefab, lamp.Prefab };
            s.itemNames = new[] { "Box and lamp", "Kardus dan lampu" };
            s.ItemDescriptions = new[] { "A set", "Satu set" };
            s.itemTier = RewardType.High;
            s.iconPrefab = Kit.Prefab("SetIcon");
        });
        // Sells the same robotDrinkUnlock-2 unlock that has a stand below; here it costs 40 Gold,
        // at the stand 20000 Lp.
        var online = ShopUnlock("robot-online", "robotDrinkUnlock-2", MoneyType.Gold, 40f, "Robot capacity", "Kapasitas robot");
        // Two tabs: items (3 boxes and 5 sets) and upgrades (1 robot unlock).
        Shop.shopUIContainer = new[]
        {
            ShopTab("ShopTabItems", shopBody, new ShopStock { shopData = boxItem, stockAmount = 3 }, new ShopStock { shopData = set, stockAmount = 5 }),
            ShopTab("ShopTabUpgrades", shopBody, new ShopStock { shopData = online, stockAmount = 1 }),
        };

        // World vendors: one open all day, one only from 20:00 to 04:00.
        Vendor("BoxVendor", market, new Vector3(0f, 1.6f, 0f), vendorBox, icon, null);
        // The window runs from 20 past midnight to 4, so the stop hour is below the start hour.
        Vendor("NightVendor", market, new Vector3(3f, 1.6f, 0f), vendorBox, icon, v =>
        {
            v.isAvailableAllTheTime = false;
            v.timeStartAvailable = 20f;
            v.timeStopAvailable = 4f;
        });

        // Upgrade stands: one per kind of unlock, the next level after the one a new save starts with.
        Stats.tukangBaksoCookingSpeedDatas.Add(Level("cook-2", 6f));
        Stats.tukangBaksoWalkingSpeedDatas.Add(Level("walkingSpeed-2", 3.5f));
        Stats.maxRatingDatas.Add(Level("maxRating-2", 4f));
        Stats.tukangBaksoEndHourDatas.Add(Level("endHour-2", 24f));
        Stats.gasCapacityDatas.Add(Level("gasUnlock-2", 200f));
        Stats.robotDrinkCapacityDatas.Add(Level("robotDrinkUnlock-2", 10f));
        var house2 = Kit.Obj("HouseLevel2", market, new Vector3(0f, 0f, 30f));
        // Hidden until rumahUnlock-2 is bought; upgradeItemList links it to that ID.
        house2.SetActive(false);
        Stats.houseUpgradeDatas.Add(Level("rumahUnlock-2", 2f));
        Stats.houseUpgradeItems.upgradeItemList = new[] { new UpgradeItemEvent { itemID = "rumahUnlock-2", itemUpgradeObject = house2 } };
        // Appends one menu: the array grows by one, then its new last slot gets the asset.
        var menus = Object.FindObjectOfType<MenuMakananInstance>();
        System.Array.Resize(ref menus.menuMakananData, menus.menuMakananData.Length + 1);
        menus.menuMakananData[menus.menuMakananData.Length - 1] = Kit.Asset<MenuMakananData>("menu-2", d =>
        {
            d.menuID = "menu-2";
            d.menuName = new[] { "Bakso Urat", "Bakso Urat" };
            d.payCustomerMoneyType = MoneyType.Lp;
            d.moneyAmount = 15000;
            d.mangkokImage = Kit.Sprite("MangkokUrat");
            // Each bowl of this menu takes 2 units of Bakso stock and pays 15000 Lp.
            d.menuMakananStock = new[] { new MenuMakananStock { stockType = StockType.Bakso, stockAmount = 2 } };
        });
        // Eleven stands. gerobakUnlock-2 and -3, landUnlock-2 and menu-2 add no levels above.
        var stands = new (string id, MoneyType type, float price)[]
        {
            ("cook-2", MoneyType.Lp, 10000f), ("walkingSpeed-2", MoneyType.Lp, 10000f), ("maxRating-2", MoneyType.SpecialToken, 20f),
            ("endHour-2", MoneyType.Gold, 40f), ("gasUnlock-2", MoneyType.Lp, 8000f), ("rumahUnlock-2", MoneyType.Lp, 50000f),
            ("menu-2", MoneyType.Lp, 12000f), ("gerobakUnlock-2", MoneyType.Lp, 25000f), ("gerobakUnlock-3", MoneyType.Lp, 75000f),
            ("landUnlock-2", MoneyType.Lp, 15000f), ("robotDrinkUnlock-2", MoneyType.Lp, 20000f),
        };
        // The first seven in a row from x 6, the rest past the paint racks, from x 32.
        for (int i = 0; i < stands.Length; i++)
            UpgradeStand(market, new Vector3((i < 7 ? 6f : 18f) + 2f * i, 1.6f, 0f), ShopUnlock("stand-" + stands[i].id, stands[i].id, stands[i].type, stands[i].price, stands[i].id, stands[i].id), icon);

        // Paint: two cans on racks, a wall to paint, and the cart's own paint cans.
        var canItem = Kit.Asset<BuildItem>("kaleng-cat", b =>
        {
            b.itemID = "kaleng-cat";
            b.itemNameEn = "Paint Can";
            b.itemNameId = "Kaleng Cat";
            b.UiPicture = Kit.Sprite("kaleng-cat");
            b.Prefab = Pickable("kaleng-cat", "Pickable", b);
            Kit.Add<EntityEnumFlag>(b.Prefab, f => f.EntityEnum = EntityEnum.GiveableItem);
            Kit.Add<PaintCanScript>(b.Prefab, c => c.paintCanMesh = Kit.Make<MeshRenderer>("CanMesh", b.Prefab.transform));
        });
        Data.buildItems.Add(canItem);
        // Paints are all priced in Lp; only the texture kinds load a texture.
        var green = PaintItem("cat-hijau", PaintType.Color, new Color(0f, 0.8f, 0f), 3000f);
        var brick = PaintItem("cat-bata", PaintType.Texture, Color.white, 5000f);
        var yellow = PaintItem("cat-gerobak-kuning", PaintType.Color, Color.yellow, 6000f);
        var stripes = PaintItem("cat-gerobak-belang", PaintType.Texture, Color.white, 7000f);
        Kit.Make<PaintShopManager>("PaintShopManager", market, p =>
        {
            p.paintCanPrefab = canItem.Prefab;
            // Bought cans appear at one of two points just to -z of the racks.
            p.boughtPaintCanSpawnPos = new[] { Kit.Obj("CanSpawn1", market, new Vector3(20f, 1f, -1f)).transform, Kit.Obj("CanSpawn2", market, new Vector3(21f, 1f, -1f)).transform };
            p.iconData = icon;
        });
        // Racks sit at x 20 and 22, in the gap between the stand rows at 18 and 32.
        PaintRack<PaintRackScript>("PaintRackGreen", market, new Vector3(20f, 1.6f, 0f), green);
        PaintRack<PaintRackScript>("PaintRackBrick", market, new Vector3(22f, 1.6f, 0f), brick);
        var wallObj = Kit.Obj("ShopWall", market, new Vector3(24f, 1.6f, 0f));
        Kit.Add<BoxCollider>(wallObj, b => b.size = new Vector3(1.5f, 3f, 0.2f));
        wallObj.AddComponent<MeshRenderer>();
        // The wall accepts only paint cans, so painting is a give.
        Kit.Add<GenericGiveItemScript>(wallObj, g =>
        {
            g.interactionNameEn = "Paint with %item%";
            g.interactionNameId = "Cat pakai %item%";
            g.buildItems = new[] { canItem };
        });
        ShopWall = Kit.Add<PaintableWallScript>(wallObj, w => w.WallID = "wall-toko");
        // The wall manager's "_walls" holds only this wall.
        Kit.Set(GameManager.wallManager, "_walls", new[] { ShopWall });
        var cartPaint = Object.FindObjectOfType<PaintGerobakManager>();
        // The cart's paint racks go at 26 and 28. The cart paint manager is found in the scene,
        // not created.
        cartPaint.paintGerobakScripts = new[]
        {
            PaintRack<PaintGerobakScript>("CartPaintYellow", market, new Vector3(26f, 1.6f, 0f), yellow),
            PaintRack<PaintGerobakScript>("CartPaintStripes", market, new Vector3(28f, 1.6f, 0f), stripes),
        };
        cartPaint.iconData = icon;

        // Getting rid of items: each area a 2 m trigger on the ground.
        Kit.Make<RecycleSceneInstance>("RecycleSceneInstance", market, r =>
        {
            r.sellDuration = 3f;
            r.becomeTrashDuration = 2f;
            // Recycling returns 50 percent of an item's price.
            r.recycleMoneyReturnPercent = 50f;
            r.dataIcon = Kit.Asset<NPCIconData>("RecyclerIcon", d => d.iconNPC = Kit.Sprite("Recycler"));
        });
        // Three areas 5 m apart in a line at z -10.
        ThrowArea("RecycleArea", market, new Vector3(0f, 0.5f, -10f), EntityEnum.RecycleArea);
        ThrowArea("TrashArea", market, new Vector3(5f, 0.5f, -10f), EntityEnum.TrashArea);
        ThrowArea("InstantDestroyArea", market, new Vector3(10f, 0.5f, -10f), EntityEnum.InstantDestroyArea);
    }

    /// <summary>
    /// Price, currency and ID are written by field name; only the prefab goes through a public
    /// member.
    /// </summary>
    static ShopItemObject ShopObject(string id, MoneyType type, float price, GameObject prefab) => Kit.Asset<ShopItemObject>(id, s =>
    {
        Kit.Set(s, "_itemID", id);
        Kit.Set(s, "_moneyType", type);
        Kit.Set(s, "_price", price);
        s.ItemPrefab = prefab;
    });

    /// <summary>
    /// Two IDs: _itemID is the asset ID, e.g. "stand-cook-2", and itemID is the unlock it grants,
    /// e.g. "cook-2". The icon sprite is looked up by the asset ID.
    /// </summary>
    static ShopItemUnlockableData ShopUnlock(string assetID, string unlockID, MoneyType type, float price, string en, string idName) =>
        Kit.Asset<ShopItemUnlockableData>(assetID, s =>
        {
            Kit.Set(s, "_itemID", assetID);
            Kit.Set(s, "_moneyType", type);
            Kit.Set(s, "_price", price);
            s.itemID = unlockID;
            s.itemNames = new[] { en, idName };
            s.itemDescriptions = new[] { en, idName };
            s.iconSprite = Kit.Sprite(assetID);
        });

    static ShopUIContainer ShopTab(string name, Transform parent, params ShopStock[] stocks)
    {
        var scroll = Kit.Ui(name + "Scroll", parent);
        // The card container sits inside the scroll object, while the tab button is a sibling of
        // the scroll under the same parent.
        return new ShopUIContainer
        {
            shopStocks = stocks,
            scrollContainer = scroll,
            spawnParent = Kit.Ui(name + "Cards", scroll.transform).transform,
            button = Kit.Ui(name, parent).AddComponent<ButtonWithSound>(),
        };
    }

    // A stall the player's raycast finds: on the Pickables layer, tagged InteractableRaycast, with a price tag.
    static GameObject Stall(string name, Transform parent, Vector3 at, string tag)
    {
        // The collider is added with default size.
        var go = Kit.Obj(name, parent, at);
        go.layer = PickablesLayer;
        go.tag = tag;
        go.AddComponent<BoxCollider>();
        return go;
    }

    /// <summary>
    /// One sprite for each currency the price tag can show.
    /// </summary>
    static GenericBuyableItemCanvas PriceTag(Transform parent) => Kit.FillUi(Kit.Add<GenericBuyableItemCanvas>(Kit.Ui("PriceTag", parent), c =>
    {
        c.lpSprite = Kit.Sprite("PriceLp");
        c.spSprite = Kit.Sprite("PriceSp");
        c.goldSprite = Kit.Sprite("PriceGold");
        c.gemSprite = Kit.Sprite("PriceGem");
    }));

    static void Vendor(string name, Transform parent, Vector3 at, ShopItemObject item, NPCIconData icon, System.Action<GenericBuyableItemInteractables> set)
    {
        var go = Stall(name, parent, at, "InteractableRaycast");
        // Bought items spawn 1.1 m below and 0.8 m in front of the stall, at two points 1 m apart.
        var spawn = Kit.Add<GenericBuyableItemSpawnPointsScript>(Kit.Obj(name + "Spawn", parent, at + new Vector3(0f, -1.1f, -0.8f)));
        Kit.Obj("Point1", spawn.transform, new Vector3(-0.5f, 0f, 0f));
        Kit.Obj("Point2", spawn.transform, new Vector3(0.5f, 0f, 0f));
        Kit.Add<GenericBuyableItemInteractables>(go, v =>
        {
            v.shopItem = item;
            v.canvas = PriceTag(go.transform);
            v.spawnPointsManager = spawn;
            v.iconData = icon;
            // Runs last, so the caller's changes override the defaults above.
            set?.Invoke(v);
        });
    }

    static void UpgradeStand(Transform parent, Vector3 at, ShopItemUnlockableData data, NPCIconData icon)
    {
        // Named after the unlock ID, e.g. "Upgrade-cook-2".
        var go = Stall("Upgrade-" + data.itemID, parent, at, "InteractableRaycast");
        Kit.Add<GenericBuyableIUnlockableItemInteractables>(go, u =>
        {
            u.shopItemUnlockData = data;
            u.canvas = PriceTag(go.transform);
            u.textDescription = Kit.AddText("Description", go.transform, "", "");
            u.soldOutObj = Kit.Obj("SoldOut", go.transform);
            // The stand's Goods child is its one object to deactivate, beside a SoldOut child.
            u.deactivateObj = new[] { Kit.Obj("Goods", go.transform) };
            u.dataIcon = icon;
        });
    }

    static PaintDataItem PaintItem(string id, PaintType type, Color color, float price)
    {
        var paint = Kit.Asset<PaintDataItem>(id, p =>
        {
            Kit.Set(p, "_itemID", id);
            Kit.Set(p, "_moneyType", MoneyType.Lp);
            Kit.Set(p, "_price", price);
            p.type = type;
            p.color = color;
            if (type == PaintType.Texture) p.tex = Kit.Texture(id);
        });
        // Also registered in Data.paintDatas.
        Data.paintDatas.Add(paint);
        return paint;
    }

    static T PaintRack<T>(string name, Transform parent, Vector3 at, PaintDataItem data) where T : PaintRackScript
    {
        // Tagged "PaintRack", not "InteractableRaycast" as vendors and stands are.
        var go = Stall(name, parent, at, "PaintRack");
        return Kit.Add<T>(go, r =>
        {
            r.data = data;
            r.canvas = PriceTag(go.transform);
            // paintCanMesh is written by field name, unlike the public fields around it.
            Kit.Set(r, "paintCanMesh", Kit.Make<MeshRenderer>("CanMesh", go.transform));
            r.materialIdxTexture = 1;
            // The interaction text uses the object name, e.g. "Buy PaintRackGreen".
            r.interactionNameEn = "Buy " + name;
            r.interactionNameId = "Beli " + name;
        });
    }

    static void ThrowArea(string name, Transform parent, Vector3 at, EntityEnum type)
    {
        var go = Kit.Obj(name, parent, at);
        go.layer = IgnoreRaycastLayer;   // the player's aim passes through to the item lying in it
        go.tag = GameManager.AREA_NAME;
        // A 2 × 1 × 2 trigger; the EntityEnumFlag tells which of the three kinds of area it is.
        Kit.Add<BoxCollider>(go, b => { b.isTrigger = true; b.size = new Vector3(2f, 1f, 2f); });
        Kit.Add<EntityEnumFlag>(go, f => f.EntityEnum = type);
    }
}
