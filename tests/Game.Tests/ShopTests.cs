// Currencies and their HUD, the tablet's online shop with its daily restock, world vendors.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
    // The player steps in front of a stall (or anything) and looks at it, as walking there would.
    internal static void Face(GameObject target)
    {
        // GameScene.Stand gives the standing point for the target; the body then always faces
        // world +z.
        GameScene.PlayerBody.transform.position = GameScene.Stand(target);
        GameScene.PlayerBody.transform.rotation = Quaternion.identity;
        Run(0.1f);
    }

    /// <summary>
    /// GameObject.Find finds only active objects; if nothing is found, Face fails on the null
    /// target.
    /// </summary>
    internal static void Face(string name) => Face(GameObject.Find(name));

    // The text of the popups on screen.
    internal static string Popups() => string.Join("|", PopupTextManager.Instance.popupTextParent.GetComponentsInChildren<BasePopupTextPrefab>()
        .Where(p => p.gameObject.activeInHierarchy).Select(p => p.popupText.text));

    static MoneyHUDDisplayScript Hud => GameScene.Player.moneyDisplay;

    /// <summary>
    /// Cards are the children of the tab's spawnParent, in child order, so index 0 is the first
    /// card.
    /// </summary>
    static UIShopPrefab Card(int tab, int index) => GameScene.Shop.shopUIContainer[tab].spawnParent.GetChild(index).GetComponent<UIShopPrefab>();

    /// <summary>
    /// Find returns null for an id not in the list, and reading stockAmount from it then throws.
    /// </summary>
    static int Stock(string id) => GameScene.Shop.GetStockAmount().Find(s => s.itemID == id).stockAmount;

    // What the shops deliver (boxes, lamps) among the items lying about.
    static Transform[] Items() => GameScene.PickableItems.Cast<Transform>().Where(t => t.name.StartsWith("kardus") || t.name.StartsWith("lampu-hias")).ToArray();

    [Fact]
    public void CurrenciesChangeAndTheHudShowsTheLoadedValues()
    {
        StartGame();
        Game.AddCurrencyBasedOnType(MoneyType.Lp, 12000f);
        Game.AddCurrencyBasedOnType(MoneyType.SpecialToken, 25f);
        Game.AddCurrencyBasedOnType(MoneyType.Gold, 40f);
        // Money, Lp, Coin and Normal read the same balance here: 12000 added as Lp minus 2000
        // taken as Money leaves 10000 for Coin and Normal.
        Game.ReduceCurrencyBasedOnType(MoneyType.Money, 2000f);
        Game.ReduceCurrencyBasedOnType(MoneyType.SpecialToken, 5f);
        Game.ReduceCurrencyBasedOnType(MoneyType.Gold, 10f);
        Game.AddCurrencyBasedOnType(MoneyType.Gem, 7f);
        Game.ReduceCurrencyBasedOnType(MoneyType.Gem, 2f);
        Assert.Equal(5f, Game.GetCurrencyBasedOnType(MoneyType.Gem));
        Assert.Equal(10000f, Game.GetCurrencyBasedOnType(MoneyType.Coin));
        Assert.Equal(10000f, Game.GetCurrencyBasedOnType(MoneyType.Normal));
        // The HUD writes Lp with a dot between thousands and Sp before the tokens: 25 - 5 = 20 and
        // 40 - 10 = 30.
        Assert.Equal("Lp10.000", Hud.moneyText.text);
        Assert.Equal("Sp20", Hud.tokenText.text);
        Assert.Equal("30", Hud.goldText.text);

        Restart();
        Assert.Equal(10000f, Game.GetCurrencyBasedOnType(MoneyType.Lp));
        Assert.Equal(20f, Game.GetCurrencyBasedOnType(MoneyType.SpecialToken));
        Assert.Equal(30f, Game.GetCurrencyBasedOnType(MoneyType.Gold));

        // Looking at a stall opens the HUD on the currency it sells for, with the balances loaded at start.
        Face("BoxVendor");
        Assert.Equal("Lp3.000", GameObject.Find("BoxVendor").GetComponentInChildren<GenericBuyableItemCanvas>().priceText.text);
        Assert.Equal("Lp10.000", Hud.moneyText.text);
        // The Lp vendor shows only the money display; the token and gold stands switch to their
        // own displays.
        Assert.True(Hud.moneyDisplay.activeSelf && !Hud.tokenDisplay.activeSelf && !Hud.goldDisplay.activeSelf);
        Face("Upgrade-maxRating-2");
        Assert.Equal("Sp20", Hud.tokenText.text);
        Assert.True(Hud.tokenDisplay.activeSelf && !Hud.moneyDisplay.activeSelf);
        Face("Upgrade-endHour-2");
        Assert.Equal("30", Hud.goldText.text);
        Assert.True(Hud.goldDisplay.activeSelf && !Hud.tokenDisplay.activeSelf);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void TabletShopSellsDeliversAndLowersStock()
    {
        StartGame();
        Game.Money = 5000f;
        Game.SpecialToken = 10;
        Press(KeyCode.Tab);
        Run(0.5f);
        Assert.True(GameScene.Player.isTabletOpen && GameScene.Tablet.gameObject.activeInHierarchy);
        // The ads button is hidden in the tablet shop.
        Assert.False(GameScene.Shop.adsButton.activeSelf);

        Assert.Equal("1.500", Card(0, 0).priceText.text);
        Assert.Equal("Box", Card(0, 0).shopName.text);
        Assert.True(Engine.Click(Card(0, 0).buttonShop));
        Run(0.1f);
        // 5000 - 1500 = 3500, and the Box stock drops from 3 to 2.
        Assert.Equal(3500f, (float)Game.Money);
        Assert.Equal(2, Stock("shop-kardus"));
        Assert.Equal("2", Card(0, 0).stockText.text);
        var box = Assert.Single(Items());
        Assert.Equal("kardus(Clone)", box.name);
        // The delivered box appears within 3 m of the pickup spawn.
        Assert.True((box.position - Game.pickupSpawn.transform.position).magnitude < 3f);

        // A card of several items delivers them all, for the special token.
        Assert.True(Engine.Click(Card(0, 1).buttonShop));
        Run(0.1f);
        // The set card costs 6 special tokens, 10 - 6 = 4, and its stock drops from 5 to 4.
        Assert.Equal(4, (int)Game.SpecialToken);
        Assert.Equal(4, Stock("set-kardus"));
        // The list holds the box bought before plus the set's box and lamp, sorted by name.
        Assert.Equal(new[] { "kardus(Clone)", "kardus(Clone)", "lampu-hias(Clone)" }, Items().Select(t => t.name).OrderBy(n => n));

        Press(KeyCode.Tab);
        Run(0.5f);
        Assert.False(GameScene.Player.isTabletOpen || GameScene.Tablet.gameObject.activeInHierarchy);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void SoldOutCardStopsAndStockRestocksAtMidnightAndAfterSleepAndIsSaved()
    {
        StartGame();
        Game.Money = 100000f;
        Press(KeyCode.Tab);
        Run(0.5f);
        // Only three of the four clicks go through, since the stock is 3; the fourth is stopped by
        // the sold-out card and charges nothing.
        for (int i = 0; i < 4; i++) Engine.Click(Card(0, 0).buttonShop);
        Assert.Equal(0, Stock("shop-kardus"));
        Assert.Equal(3, Items().Length);
        Assert.Equal(100000f - 3 * 1500f, (float)Game.Money);
        Assert.True(Card(0, 0).outOfStockPanel.activeSelf);

        Press(KeyCode.Tab);
        // 23.99 is just before midnight, so the two-second run crosses into the next day.
        Game.dayNightManager.timeOfDay = 23.99f;
        Run(2f);
        // After midnight the Box stock stands at 7 and the set at 10, and the sold-out panel
        // hides.
        Assert.Equal(7, Stock("shop-kardus"));
        Assert.Equal(10, Stock("set-kardus"));
        Assert.False(Card(0, 0).outOfStockPanel.activeSelf);

        // The sleep event is invoked directly; it brings the Box stock to 10.
        GameScene.Player.onPlayerSleep.Invoke();
        Assert.Equal(10, Stock("shop-kardus"));
        Game.dayNightManager.timeOfDay = 23.99f;
        Run(1f);
        Press(KeyCode.Tab);
        Run(0.5f);
        Engine.Click(Card(0, 0).buttonShop);
        // Another midnight did not raise the stock past 10, so one purchase leaves 9.
        Assert.Equal(9, Stock("shop-kardus"));

        // A save listing, before set-kardus, the stock of an item the shop no longer sells: the others still come back.
        var stocks = GameScene.Shop.shopUIContainer.SelectMany(c => c.shopStocks).ToArray();
        (stocks[2].shopData, stocks[2].stockAmount) = (stocks[1].shopData, stocks[1].stockAmount);
        // Entry 1 now names an item the shop does not have, created here with only its id set,
        // while entry 2 carries the old entry 1's data and amount.
        stocks[1].shopData = Kit.Asset<ShopItemObject>("shop-lama", s => Kit.Set(s, "_itemID", "shop-lama"));
        Restart();
        Assert.Equal(9, Stock("shop-kardus"));
        Assert.Equal(10, Stock("set-kardus"));
        Assert.Equal("9", Card(0, 0).stockText.text);
    }

    /// <summary>
    /// Card 0 costs 1500 Lp against 1000; card 1 costs 6 tokens against 5.
    /// </summary>
    [Theory]
    [InlineData(0, 1000f, 0)]
    [InlineData(1, 0f, 5)]
    public void TabletShopWithoutEnoughMoneyShowsThePopup(int card, float money, int tokens)
    {
        StartGame();
        Game.Money = money;
        Game.SpecialToken = tokens;
        Press(KeyCode.Tab);
        Run(0.5f);
        Engine.Click(Card(0, card).buttonShop);
        Run(0.1f);
        Assert.Equal("Not enough money", Popups());
        Assert.Equal(money, (float)Game.Money);
        Assert.Equal(tokens, (int)Game.SpecialToken);
        // The stocks stay at their starting 3 and 5.
        Assert.Equal(new[] { 3, 5 }[card], Stock(new[] { "shop-kardus", "set-kardus" }[card]));
        Assert.Empty(Items());
    }

    [Fact]
    public void VendorSellsTheItemAtItsSpawnPoint()
    {
        StartGame();
        // A fixed random seed makes the vendor's choice among its spawn points the same on every
        // run.
        Random.InitState(1);
        Game.Money = 10000f;
        Face("BoxVendor");
        Assert.Equal("Buy Box", GameScene.Player.interactionNameText.text);
        Press(KeyCode.F);
        Run(0.5f);
        // The Box vendor charges 3000: 10000 - 3000 = 7000.
        Assert.Equal(7000f, (float)Game.Money);
        var box = Assert.Single(Items());
        Assert.Equal("kardus(Clone)", box.name);
        var points = GameObject.Find("BoxVendorSpawn").transform.Cast<Transform>();   // its points, not the holder itself
        // Only x and z are compared, within 1 cm, so the box may have dropped from the point's
        // height.
        Assert.Contains(points, p => Mathf.Abs(p.position.x - box.position.x) < 0.01f && Mathf.Abs(p.position.z - box.position.z) < 0.01f);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void VendorWithoutEnoughMoneyShowsThePopup()
    {
        StartGame();
        // 2999 is one short of the vendor's 3000.
        Game.Money = 2999f;
        Face("BoxVendor");
        Press(KeyCode.F);
        Run(0.1f);
        Assert.Equal(2999f, (float)Game.Money);
        Assert.Empty(Items());
        Assert.Equal("ALIEN:\"LOL, YOU GOT NO MONEY!\"", Popups());
    }

    // The night vendor (20:00-04:00) closes once the clock ticks outside its hours and opens again inside them.
    [Theory]
    [InlineData(12f, false)]
    [InlineData(21f, true)]
    [InlineData(2f, true)]
    [InlineData(5f, false)]
    public void NightVendorSellsOnlyInItsHours(float hour, bool open)
    {
        StartGame();
        Game.Money = 10000f;
        // Starting at noon, with the clock ticking, puts the vendor in a known closed state before
        // the jump to the tested hour.
        Game.dayNightManager.timeOfDay = 12f;
        Run(1.5f);
        Game.dayNightManager.timeOfDay = hour;
        Run(1.5f);
        var vendor = GameObject.Find("NightVendor");
        Assert.Equal(open, vendor.GetComponent<Collider>().enabled);
        // Passing true includes inactive children, so the canvas is found even when the vendor is
        // closed.
        Assert.Equal(open, vendor.GetComponentInChildren<GenericBuyableItemCanvas>(true).gameObject.activeSelf);
        Face(vendor);
        Press(KeyCode.F);
        Run(0.2f);
        Assert.Equal(open ? 7000f : 10000f, (float)Game.Money);
        Assert.Equal(open ? 1 : 0, Items().Length);
    }

    // The PC price: the price times moneyPercentagePC, unless the platform prices are filled in (priceMobile set): then pricePC.
    [Theory]
    [InlineData(0f, 0f, 3000f)]
    [InlineData(5000f, 2500f, 2500f)]
    public void VendorChargesThePcPrice(float priceMobile, float pricePC, float charged)
    {
        StartGame();
        var item = GameObject.Find("BoxVendor").GetComponent<GenericBuyableItemInteractables>().shopItem;
        // The vendor's shop item has its platform prices replaced while the game runs, before the
        // purchase.
        item.Prices = new ShopItemBase.PricePlatform { priceMobile = priceMobile, pricePC = pricePC };
        Game.Money = 10000f;
        Face("BoxVendor");
        Press(KeyCode.F);
        Run(0.1f);
        Assert.Equal(10000f - charged, (float)Game.Money);
    }
}
