// One-time upgrade stands — the unlock changes the stat its readers use, the stand sells out, both survive a restart.
using UnityEngine;
using Xunit;

public class ShopUpgradeTests : GameTest
{
    /// <summary>
    /// A stand is found by the "Upgrade-" prefix plus the upgrade id in its object name.
    /// </summary>
    static GenericBuyableIUnlockableItemInteractables Stand(string id) =>
        GameObject.Find("Upgrade-" + id).GetComponent<GenericBuyableIUnlockableItemInteractables>();

    // F at the stand, with the money for it.
    internal static void Buy(string id)
    {
        GiveMoney();
        // A tilt of the view left by an earlier step is cleared before facing the stand.
        GameScene.Player.transform.localRotation = Quaternion.identity;   // looking straight ahead
        ShopTests.Face(Stand(id).gameObject);
        Press(KeyCode.F);
        Run(0.2f);
    }

    // What the stat's readers see: GerobakSystem, TukangBaksoNPCScript, GameManager.Rating, the house, the cart, the menu,
    // the farm's second plot, the robot.
    static float Stat(string id)
    {
        var stats = GameScene.Stats;
        switch (id)
        {
            case "cook-2": return stats.GetTukangBaksoCookingSpeed();
            case "walkingSpeed-2": return stats.GetTukangBaksoWalkingSpeed();
            case "endHour-2": return stats.GetTukangBaksoEndHour();
            case "gasUnlock-2": return GameScene.Cart.maxGasAmount;
            case "maxRating-2":
                // Rating is set to 3.9 and read back, so the value read is capped by the max
                // rating: 3 before the unlock, 3.9 after.
                SceneInstance<GameManager>.Instance.Rating = 3.9f;
                return SceneInstance<GameManager>.Instance.Rating;
            case "rumahUnlock-2": return GameObject.Find("HouseLevel2") != null ? 1f : 0f;
            // Both cart upgrades are read from the first stock's maxStock: 100 before, then 1000
            // or 3000.
            case "gerobakUnlock-2": case "gerobakUnlock-3": return GameScene.Cart.baksoStocks[0].maxStock;
            case "landUnlock-2": return GameScene.FarmLand2.gameObject.activeInHierarchy ? 1f : 0f;
            case "robotDrinkUnlock-2": return SceneInstance<GameManager>.Instance.robotDrinkScript.robotItem.maximumDrink;
            // Any other id is a menu: 1 if the players' menu list holds a menu with that id.
            default: return MenuMakananInstance.Instance.menuMakananPlayers.Exists(m => m.menuID == id) ? 1f : 0f;
        }
    }

    static void GiveMoney()
    {
        // These balances are more than any stand costs, whether the price is in Lp, special tokens
        // or gold.
        SceneInstance<GameManager>.Instance.Money = 100000f;
        SceneInstance<GameManager>.Instance.SpecialToken = 100;
        SceneInstance<GameManager>.Instance.Gold = 100;
    }

    static void AssertSoldOut(GenericBuyableIUnlockableItemInteractables stand, bool soldOut)
    {
        // Sold out means the sold-out object shows while the first deactivated object, the
        // collider and the price canvas are all turned off; all four must agree.
        Assert.Equal(soldOut, stand.soldOutObj.activeSelf);
        Assert.Equal(!soldOut, stand.deactivateObj[0].activeSelf);
        Assert.Equal(!soldOut, stand.coll.enabled);
        Assert.Equal(!soldOut, stand.canvas.gameObject.activeSelf);
    }

    [Theory]
    [InlineData("cook-2", 10f, 6f)]
    [InlineData("walkingSpeed-2", 2f, 3.5f)]
    [InlineData("maxRating-2", 3f, 3.9f)]
    [InlineData("endHour-2", 22f, 24f)]
    [InlineData("gasUnlock-2", 100f, 200f)]
    [InlineData("rumahUnlock-2", 0f, 1f)]
    [InlineData("menu-2", 0f, 1f)]
    [InlineData("gerobakUnlock-2", 100f, 1000f)]
    [InlineData("gerobakUnlock-3", 100f, 3000f)]
    [InlineData("landUnlock-2", 0f, 1f)]
    [InlineData("robotDrinkUnlock-2", 5f, 10f)]
    public void StandUnlocksTheUpgradeSellsOutAndKeepsItAfterRestart(string id, float before, float after)
    {
        StartGame();
        GiveMoney();
        var stand = Stand(id);
        AssertSoldOut(stand, false);
        if (id == "cook-2")   // open only in its hours (06:00-22:00, as a designer may set it): it stays sold out while they go on
        {
            (stand.isAvailableAllTheTime, stand.timeStartAvailable, stand.timeStopAvailable) = (false, 6f, 22f);
            // Disabling and re-enabling runs OnEnable again with the new hours.
            stand.gameObject.SetActive(false);
            stand.gameObject.SetActive(true);   // OnEnable: it follows the clock
        }
        Assert.Equal(id, stand.interactionNameEn);
        Assert.Equal(before, Stat(id));
        var type = stand.shopItemUnlockData.MoneyType;
        float price = stand.shopItemUnlockData.Price;

        ShopTests.Face(stand.gameObject);
        Press(KeyCode.F);
        Run(0.2f);
        Assert.Equal(after, Stat(id));
        // Lp starts at 100000 and tokens and gold at 100; for example, cook-2 at Lp7.500 leaves
        // 92500 and maxRating-2 at Sp15 leaves 85.
        Assert.Equal(type == MoneyType.Lp ? 100000f - price : 100f - price, Game.GetCurrencyBasedOnType(type));
        AssertSoldOut(stand, true);
        // listSkills holds the bought upgrade's id.
        Assert.Contains(id, GameScene.Stats.listSkills);

        // Sold out: F finds nothing to buy there any more.
        Press(KeyCode.F);
        // For cook-2, the longer run lets the clock move, so a reopening inside its hours would
        // show in the checks below.
        Run(id == "cook-2" ? 1.5f : 0.2f);
        Assert.Equal(type == MoneyType.Lp ? 100000f - price : 100f - price, Game.GetCurrencyBasedOnType(type));
        AssertSoldOut(stand, true);

        Restart();
        Assert.Equal(after, Stat(id));
        AssertSoldOut(Stand(id), true);
        // Another stand is checked after the restart to show the sold-out state belongs to one
        // stand only.
        AssertSoldOut(Stand(id == "cook-2" ? "menu-2" : "cook-2"), false);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void StandShowsItsPriceAndRefusesWithoutEnoughMoney()
    {
        StartGame();
        var stand = Stand("maxRating-2");
        // The price label shows each currency's own form: "Sp" before tokens, "Lp" with a dot
        // between thousands, "Gold " before gold.
        Assert.Equal("Sp15", stand.canvas.priceText.text);
        Assert.Equal("Lp7.500", Stand("cook-2").canvas.priceText.text);
        Assert.Equal("Gold 30", Stand("endHour-2").canvas.priceText.text);
        Assert.Equal("maxRating-2", stand.textDescription.text);
        // 14 is one token short of the 15 this stand costs.
        Game.SpecialToken = 14;

        ShopTests.Face(stand.gameObject);
        Press(KeyCode.F);
        Run(0.2f);
        Assert.Equal("ALIEN:\"LOL, YOU GOT NO MONEY!\"", ShopTests.Popups());
        Assert.Equal(14, (int)Game.SpecialToken);
        // The refused purchase leaves the max rating at 3 and adds no skill.
        Assert.Equal(3f, GameScene.Stats.GetMaxRating());
        Assert.DoesNotContain("maxRating-2", GameScene.Stats.listSkills);
        AssertSoldOut(stand, false);
    }
}
