// The cart cooks for queued customers; a customer's visit; drinks; the food menu and trending food; the rating app.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameScene;

/// <summary>
/// BusinessTest gives the business tests a seeded game start, player-like helpers (Look, Hold,
/// OnTablet, Restock, PlaceChair) and waits on the simulation (Until, SeatedCustomer).
/// BusinessTests uses these on the cart's cooking, customer visits, the spawner, the food menu and
/// the rating app. A typical test places a chair, waits for a customer to sit and restocks through
/// the tablet. It then follows the customer through his CustomerState values while checking money,
/// rating and the cart's stock. The waits step at Tick and fail with a message when time runs out.
/// </summary>
public abstract class BusinessTest : GameTest
{
    protected void Open(int seed = 1)
    {
        StartGame();
        // Seeding after StartGame fixes the later random draws, such as which customer comes and
        // whether he runs off, so each run sees the same customers.
        UnityEngine.Random.InitState(seed);
        Spawner.lalatSpawnChance = 0f;   // no flies on the food today (their cut is the trouble area's job)
    }

    // Long waits run at 10 frames a second: the agents' steps stay well under the distances the scripts check.
    protected const float Tick = 0.1f;

    protected static void Until(Func<bool> done, float seconds, string what)
    {
        // RunUntil can stop at the time limit without the condition being met, and the Assert
        // after it turns that into a failure with the given message.
        Engine.RunUntil(done, seconds, Tick);
        Assert.True(done(), what);
    }

    protected static ChairScript PlaceChair(Vector3 at)
    {
        // Customers find the chair by themselves, and SeatedCustomer waits for the one who sits on
        // it.
        var chair = UnityEngine.Object.Instantiate(ChairItem.Prefab, PickableItems);
        chair.transform.position = at;
        return chair.GetComponent<ChairScript>();
    }

    // The player stands at `from` and turns the camera to `target`, as the mouse does.
    protected static void Look(Vector3 from, Vector3 target)
    {
        PlayerBody.transform.position = from;
        Player.transform.LookAt(target);
    }

    // Picks an item up from the ground 2 m ahead of the player (E).
    protected static GameObject Hold(BuildSystem.BuildItem item)
    {
        // The item is placed 2 m along +z, not along the view, and Look then turns the player to a
        // point just above it.
        var at = PlayerBody.transform.position + new Vector3(0f, 0f, 2f);
        var obj = UnityEngine.Object.Instantiate(item.Prefab, PickableItems);
        obj.transform.position = at;
        Look(PlayerBody.transform.position, at + new Vector3(0f, 0.2f, 0f));
        Press(KeyCode.E);
        Run(0.5f);
        // The item counts as held once it sits under heldItemParent. It is returned so a test can
        // later check that it was used up (== null).
        Assert.Same(obj.transform.parent, Player.heldItemParent);
        return obj;
    }

    protected static bool Shown(string text) =>
        PopupTextManager.Instance.popupTextParent.GetComponentsInChildren<BasePopupTextPrefab>(true).Any(p => p.popupText.stringText.FirstOrDefault() == text);

    protected static float Stock(StockType type) => Cart.baksoStocks.First(s => s.type == type).currStockAmount;

    protected static CustomerNPCScript SeatedCustomer(ChairScript chair)
    {
        // Waits up to 60 s for the chair's first seat to hold a customer who is in the Waiting
        // state.
        Until(() => chair.customers[0].Customer != null && chair.customers[0].Customer.State == CustomerState.Waiting, 60f, "no customer sat down");
        return chair.customers[0].Customer;
    }

    // Opens the tablet (Tab), clicks a button of one of its apps, and closes it again.
    protected static bool OnTablet(string button) => OnTablet(() => Click(button));

    protected static bool OnTablet(Func<bool> click)
    {
        Press(KeyCode.Tab);
        // The half-second runs let the tablet open before the click and close after it.
        Run(0.5f);
        bool clicked = click();
        Press(KeyCode.Tab);
        Run(0.5f);
        return clicked;
    }

    protected static void Restock(float money = 200000f)
    {
        // Money is set first so the restock can be paid. From the default 200000, a small restock
        // leaves 50000, as the first test checks.
        Game.Money = money;
        Assert.True(OnTablet("RestockSmall"), "no restock button in the stock app");
    }
}

public class BusinessTests : BusinessTest
{
    [Fact]
    public void CartCooksAQueuedCustomersBowlFromStockAndGas()
    {
        Open();
        Restock();
        Assert.Equal(50000f, (float)Game.Money);
        Assert.All(Cart.baksoStocks, s => Assert.Equal(25f, s.currStockAmount));
        Assert.Equal("25 / 100", StockApp.parentSpawnStock.GetComponentsInChildren<UIStockGerobakPrefab>(true)[0].stockText.text);

        var cust = SeatedCustomer(PlaceChair(ByTheCart));
        Assert.Equal("#1", cust.timerCanvas.custNumberText.text);
        Assert.True(Cart.tukangBakso.timerCanvas.gameObject.activeSelf);
        Until(() => cust.State == CustomerState.WalkGetBakso, 10.5f, "no bowl at the cooking speed (10 s)");
        // One bowl takes one unit from the first and third stocks, none from the others, and one
        // unit of gas (50 to 49).
        Assert.Equal(new[] { 24f, 25f, 24f, 25f, 25f }, Cart.baksoStocks.Select(s => s.currStockAmount));
        Assert.Equal(49f, Cart.currGasAmount);
        Assert.True(Cart.mangkok[0].activeSelf);
        Until(() => cust.State == CustomerState.WalkBack, 10f, "the customer did not take the bowl");
        Assert.False(Cart.mangkok[0].activeSelf);
        Assert.False(Cart.stockStatusCanvas.gameObject.activeSelf);
        Assert.Empty(Exceptions);
    }

    [Theory]
    [InlineData("gerobakUnlock-2", 1000f, 1)]
    [InlineData("gerobakUnlock-3", 3000f, 2)]
    public void ABiggerCartCapacityRaisesTheStockLimitAndShowsItsTier(string upgrade, float capacity, int tier)
    {
        Open();
        ShopUpgradeTests.Buy(upgrade);
        Assert.All(Cart.baksoStocks, s => Assert.Equal(capacity, s.maxStock));
        Assert.Equal(tier, Cart.currentGerobakTier);
        // Only the tier's own model is active: for tier 2 the pattern is false, false, true.
        Assert.Equal(new[] { 0, 1, 2 }.Select(i => i == tier), Cart.gerobakTierGameobjects.Select(t => t.activeSelf));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void EmptyStockOrGasStopsCookingUntilRefilled(bool gasOut)
    {
        Open();
        // 100000 is less than the small restock's 150000, so the click happens but is refused and
        // the money stays.
        Game.Money = 100000f;
        Assert.True(OnTablet("RestockSmall"));
        Assert.True(Shown("Not enough money"));
        Assert.Equal(100000f, (float)Game.Money);
        // With gas out, the stock is filled first so that gas is the only shortage.
        if (gasOut) { Restock(); Cart.currGasAmount = 0f; }

        var cust = SeatedCustomer(PlaceChair(ByTheCart));
        Run(1f);
        Assert.True(Cart.stockStatusCanvas.gameObject.activeSelf);
        Assert.Equal(gasOut, Cart.stockStatusCanvas.gasImage.activeSelf);
        // Without stock, only the icons of the first and third stocks show, the two a bowl uses.
        // With gas out, no stock icon shows.
        Assert.Equal(gasOut ? new[] { false, false, false, false, false } : new[] { true, false, true, false, false },
            Cart.stockStatusCanvas.stockImages.Select(i => i.activeSelf));
        Assert.True(Shown(gasOut ? "Not enough gas" : "Not enough stock"));
        Assert.True(StockApp.restockSmallParent.activeSelf);
        // This is longer than one cooking time: while short, nothing is cooked and the customer
        // keeps waiting.
        Run(11f);
        Assert.Equal(CustomerState.Waiting, cust.State);

        if (gasOut)
        {
            // Picks up a gas tank 1 m in front of the origin, then looks at the cart and presses F
            // to pour it in.
            Look(new Vector3(0f, 0f, -1f), Vector3.zero);
            var tank = Hold(GasTank);
            Look(new Vector3(0f, 0f, -1f), Cart.transform.position + new Vector3(0f, 1.2f, 0f));
            Press(KeyCode.F);
            // One tank brings the empty cart to 30.
            Assert.Equal(30f, Cart.currGasAmount);
            Assert.True(tank == null);
        }
        else Restock();
        Until(() => cust.State == CustomerState.WalkGetBakso, 10.5f, "cooking did not start again");
    }

    [Fact]
    public void OpenCloseTriggerClosesTheStallAndSendsWaitingCustomersAway()
    {
        Open();
        Spawner.customerPrefabs[0].orderBeverageChance = 100f;
        var cust = SeatedCustomer(PlaceChair(ByTheCart));
        // The player stands on the open/close trigger, and 0.2 s pass before F is pressed.
        PlayerBody.transform.position = Cart.interactionTriggerBukaTutup.transform.position;
        Run(0.2f);
        Press(KeyCode.F);
        Assert.True(Cart.isClosedInteraction);
        Assert.Equal(CustomerState.Exit, cust.State);
        Assert.True(Cart.interactionTriggerBukaTutup.objectsToActivateWhenClosed[0].activeSelf);
        Run(6f);   // past the drink order's delay: a customer who leaves orders none
        Assert.False(cust.isOrderBeverage || cust.timerCanvas.beveragePanel.gameObject.activeSelf);
        Run(19f);
        Assert.Empty(Spawner.spawnedCustomers);
        Assert.Empty(Exceptions);
        Press(KeyCode.F);
        Assert.False(Cart.isClosedInteraction);
    }

    [Fact]
    public void ACustomerAtADiningSetIsServedADrinkThenPaysRatesAndLeaves()
    {
        Open();
        Restock();
        var table = UnityEngine.Object.Instantiate(TableItem.Prefab, PickableItems);
        table.transform.position = ByTheCart + new Vector3(1f, 0f, 0f);
        var chair = PlaceChair(ByTheCart);
        chair.notPlacedCorrectlyCanvas = null;   // made without the not-placed warning (it is optional): lands, and is picked up at the end
        Spawner.customerPrefabs[0].orderBeverageChance = 100f;
        Run(0.5f);
        Assert.Equal(ChairState.Standby, chair.State);
        // With the table beside it, the chair reports a 10 s wait bonus, a 5 s eat bonus and a
        // 0.02 rating bonus.
        Assert.Equal(new[] { 10f, 5f, 0.02f }, new[] { chair.AdditionalWaitingTimeBonus, chair.AdditionalEatingTimeBonus, chair.AdditionalRatingBonus });
        Assert.Equal("1", table.GetComponentInChildren<PartsDetectorScript>().chairAmountText[0].text);
        var stand = ByTheCart + new Vector3(0f, 0f, -3f);
        Look(stand, stand);
        // The iced tea is picked up before the customer comes, ready for his order.
        var tea = Hold(IceTea);

        var cust = SeatedCustomer(chair);
        Assert.Equal(ChairState.InUse, chair.State);
        Assert.Equal(105f, cust.maxWaitDuration);   // 90 s, the chair's own 5 s and the set's 10 s
        Assert.True(cust.timerCanvas.waitTimeBonusObj.activeSelf && cust.timerCanvas.ratingBonusObj.activeSelf);
        Until(() => cust.isOrderBeverage, 6f, "no drink ordered");
        Assert.True(cust.timerCanvas.beveragePanel.gameObject.activeSelf);
        Look(stand, cust.transform.position + new Vector3(0f, 1.2f, 0f));
        Press(KeyCode.F);
        Assert.True(cust.isGiveBeverage);
        Assert.True(tea == null);

        Until(() => cust.State == CustomerState.Eat, 40f, "the customer did not fetch the bowl and sit to eat");
        Assert.True(cust.mangkok.activeSelf && cust.timerCanvas.eatTimerReaction.activeSelf);
        Assert.Equal(10f, cust.eatDuration);   // 12 s less the set's 5 s, but never under 10 s
        float price = Mathf.Floor(Menus.GetMenuMakananPrice(cust.chosenMenu.menuID)), rating = Game.Rating, money = Game.Money;
        Until(() => cust.State == CustomerState.Exit, 11f, "the customer did not finish eating");
        Assert.Equal(money + price + 2250f, (float)Game.Money);   // the drink: its price 2000 x 0.75 on PC, x 1.5
        // 0.01 for the visit plus the chair's 0.02 rating bonus, compared to 4 decimals.
        Assert.Equal(rating + 0.01f + 0.02f, (float)Game.Rating, 4);
        Assert.True(cust.reactionCanvas.ratingIcons[3].activeSelf);
        Assert.StartsWith("Lp", cust.reactionCanvas.bayarText.text);
        Assert.Equal(ChairState.Standby, chair.State);
        // True by Unity's equality once the customer object is destroyed.
        Until(() => cust == null, 30f, "the customer did not walk out");
        Look(ByTheCart + new Vector3(0f, 0f, -2f), ByTheCart + new Vector3(0f, 0.5f, 0f));
        Press(KeyCode.E);
        Run(0.5f);
        Assert.Same(Player.heldItemParent, chair.transform.parent);
        Assert.Empty(Exceptions);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ACustomerLeavesUnpaidWhenKeptWaitingOrRunsOffAndPaysWhenPunched(bool runsOff)
    {
        Open(runsOff ? 23 : 1);   // seed 23: the first customer is one of the Student type's 1 in 10 who run off
        if (runsOff) Restock();
        // 15 s of patience makes the unserved customer give up within the 45 s wait. In the
        // kept-waiting case there is no restock, so nothing is cooked for him.
        Spawner.customerPrefabs[0].waitDuration = 15f;
        float rating = Game.Rating, money = Game.Money;
        var cust = SeatedCustomer(PlaceChair(ByTheCart));
        Until(() => cust.State == CustomerState.Exit, 45f, "the customer did not leave");
        Assert.Equal(money, (float)Game.Money);
        if (!runsOff)
        {
            Assert.Equal(rating - 0.05f, (float)Game.Rating, 4);
            Assert.True(cust.reactionCanvas.ratingIcons[0].activeSelf);
            return;
        }
        Assert.True(cust.CompareTag("CustomerKabur"));
        // Stands 2 m to his side, facing his upper body, before the punch lands.
        var from = cust.transform.position + new Vector3(-2f, 0f, 0f);
        Look(from, cust.transform.position + new Vector3(0f, 1.2f, 0f));
        Player.gameObject.SendMessage("HitEvent");   // the punch animation's hit frame
        // The punch makes him pay the floor of his menu's price, and the rating stays the same.
        Assert.Equal(money + Mathf.Floor(Menus.GetMenuMakananPrice(cust.chosenMenu.menuID)), (float)Game.Money);
        Assert.Equal(rating, (float)Game.Rating, 4);
    }

    [Fact]
    public void WithTwoBowlsReadyTheNextBowlGoesToTheNextCustomerInLine()
    {
        Open();
        // Three chairs 1.5 m apart. All three customers sit before any stock arrives, so cooking
        // starts with the first in line.
        var chairs = new[] { -1.5f, 0f, 1.5f }.Select(z => PlaceChair(DiningArea + new Vector3(0f, 0f, z))).ToArray();
        Until(() => chairs.All(c => c.customers[0].Customer != null && c.customers[0].Customer.State == CustomerState.Waiting), 60f, "three customers did not sit");
        // Sorted by the number text (#1, #2, #3), which sorts correctly as strings while there are
        // fewer than ten.
        var line = chairs.Select(c => c.customers[0].Customer).OrderBy(c => c.timerCanvas.custNumberText.text).ToArray();
        Restock();
        Until(() => line[0].State == CustomerState.WalkGetBakso, 10.5f, "no first bowl");
        Until(() => line[1].State != CustomerState.Waiting || line[2].State != CustomerState.Waiting, 10.5f, "no second bowl");
        Assert.Equal(CustomerState.WalkGetBakso, line[0].State);   // still on the way: two bowls wait on the cart
        Assert.Equal(CustomerState.WalkGetBakso, line[1].State);
        Assert.Equal(CustomerState.Waiting, line[2].State);
        Until(() => line[2].State == CustomerState.WalkGetBakso, 10.5f, "no third bowl");
    }

    [Fact]
    public void TheSpawnerSendsOnlyTheCustomerTypesTheRatingAndHourAllow()
    {
        Open();
        string Types(float rating, float hour)
        {
            Game.Rating = rating;
            Game.dayNightManager.timeOfDay = hour;
            // Ten spawns at the cart's pick-up point. Each is destroyed and the list cleared, so
            // the next setting starts empty.
            var sent = Enumerable.Range(0, 10).Select(_ => Spawner.SpawnCustomer(Cart.npcAmbilBaksoPos, null, Cart.npcAmbilBaksoPos, null)).ToArray();
            foreach (var c in sent) UnityEngine.Object.Destroy(c);
            Spawner.spawnedCustomers.Clear();
            // The distinct prefab names, sorted and joined, such as
            // CustomerPekerja(Clone),CustomerPelajar(Clone).
            return string.Join(",", sent.Select(c => c.name).Distinct().OrderBy(n => n));
        }
        // Rating 1 at 20:00 and rating 3 at 10:00 each give one type, and only rating 3 at 20:00
        // gives both. The second type therefore needs both the rating and the hour.
        Assert.Equal("CustomerPelajar(Clone)", Types(1f, 20f));
        Assert.Equal("CustomerPelajar(Clone)", Types(3f, 10f));
        Assert.Equal("CustomerPekerja(Clone),CustomerPelajar(Clone)", Types(3f, 20f));
    }

    [Fact]
    public void UnlockedMenusShowAsCardsThatSwitchOnAndOffAndTrendingRaisesAPrice()
    {
        Open();
        // A function, because the cards are read again after the unlock adds one.
        var cards = () => Tablet.GetComponentsInChildren<UIMenuMakananPrefab>(true);
        Assert.Single(cards());
        Game.Unlock("menu-2");
        var card = cards()[1];
        // The foreground panel shows while the menu is off and hides while it is on.
        Assert.True(card.objPanelForeground.activeSelf);
        Assert.False(Menus.IsMenuMakananAvailable("menu-2"));
        Assert.True(OnTablet("onMenuButton"));
        Assert.False(card.objPanelForeground.activeSelf);
        Assert.True(Menus.IsMenuMakananAvailable("menu-2"));
        Assert.True(OnTablet("offMenuButton"));
        Assert.True(card.objPanelForeground.activeSelf);
        Assert.False(Menus.IsMenuMakananAvailable("menu-2"));

        var news = Menus.UIMenuTrendingScript;
        // Single checks that exactly one menu is trending, the one whose price differs from its
        // base moneyAmount.
        var trending = Menus.menuMakananData.Single(m => Menus.GetMenuMakananPrice(m.menuID) != m.moneyAmount);
        // The price over the base is the trend's multiplier. It must be one of the menu's moneyMpy
        // values and appear in the news text.
        float mpy = Menus.GetMenuMakananPrice(trending.menuID) / trending.moneyAmount;
        Assert.Contains(mpy, trending.moneyMpy);
        Assert.Contains(trending.menuName[0].ToUpper(), news.namaJudul.text);
        Assert.Contains(mpy.ToString(), news.description.text);

        float fixedStep = Time.fixedDeltaTime;
        // For the 661 s run in 1 s frames, the fixed step is raised to 0.5 s and then restored, so
        // later tests keep the usual step.
        Time.fixedDeltaTime = 0.5f;
        Engine.Run(661f, 1f);
        Time.fixedDeltaTime = fixedStep;
        Assert.True(Shown("New news updated"));
        Assert.Single(Menus.menuMakananData, m => Menus.GetMenuMakananPrice(m.menuID) != m.moneyAmount);
    }

    [Fact]
    public void RatingAppStarsAndCustomerTypesFollowTheRatingUpAndDown()
    {
        Open();
        Press(KeyCode.Tab);
        Run(0.5f);
        var stars = RatingApp.starGroup.GetComponentsInChildren<UIStarParentScript>(true);
        var grids = RatingApp.customerGroup.GetComponentsInChildren<UICustomerGridParentScript>(true);
        Assert.Equal(2, grids.Length);
        Assert.Equal(new[] { 1f, 0f, 0f, 0f, 0f }, stars.Select(s => s.starFill.fillAmount));   // the loaded rating, 1
        Assert.Equal(new[] { false, false, false, true, true }, stars.Select(s => s.starLock.activeSelf));   // up to the max rating, 3
        Game.Rating = 2.5f;
        // 2.5 fills two stars and half of the third, and 1.25 below fills one star and a quarter
        // of the next.
        Assert.Equal(new[] { 1f, 1f, 0.5f, 0f, 0f }, stars.Select(s => s.starFill.fillAmount));
        // At 2.5 the second customer type has its own color, and at 1.25 it turns to the locked
        // color.
        Assert.Equal(RatingApp.customerTypeColor[1], grids[1].imageParent.color);
        Game.Rating = 1.25f;
        Assert.Equal(new[] { 1f, 0.25f, 0f, 0f, 0f }, stars.Select(s => s.starFill.fillAmount));
        Assert.Equal(RatingApp.customerLockedColor, grids[1].imageParent.color);
        Assert.Equal(RatingApp.customerTypeColor[0], grids[0].imageParent.color);

        // Opens the second type's popup, and each attribute is read from the first entry of its
        // text.
        Assert.True(Engine.Click(grids[1].customerBtn));
        Run(0.5f);
        Assert.True(RatingApp.popupWindow.gameObject.activeSelf);
        Assert.Equal("Office worker", RatingApp.customerTypeText.stringText[0]);
        Assert.Equal("Patient", RatingApp.patienceAttributeText.stringText[0]);
        Assert.Equal("Eats fast", RatingApp.eatSpeedAttributeText.stringText[0]);
        Assert.Equal("Pays 1.5x\nthe price", RatingApp.drinkPayAttributeText.stringText[0]);
        Assert.Equal(new[] { false, true }, RatingApp.baksoParent.GetComponentsInChildren<UIBaksoParentScript>(true).Select(b => b.gameObject.activeSelf));
        Assert.Equal(new[] { 1f, 1f, 0f, 0f, 0f }, RatingApp._listCustomerStar.Select(i => i.fillAmount));
    }
}
