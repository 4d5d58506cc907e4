// The clock, day and night and the bed; staff wages, the guard, the musician and the drink robot; the seller's day.
using System.Linq;
using UnityEngine;
using Xunit;
using static GameScene;

/// <summary>
/// Runs the game scene through BusinessTest's helpers and checks the day-night clock, the bed,
/// hired staff and the cart seller's daily round. Most tests set DayNightManager.timeOfDay just
/// before an hour and run a second, so the hour is crossed in normal updates. Staff are hired with
/// Hire and paid with Pay on the tablet. The test then uses Until to wait until their currentState
/// reaches the expected SatpamState, and sends their animation events with SendMessage.
/// </summary>
public class BusinessStaffTests : BusinessTest
{
    static DayNightManager Time_ => Game.dayNightManager;

    [Fact]
    public void TheClockRunsAndShowsNightAndDayComeAndStayingUpCounts()
    {
        // A clock enabled before there is a game manager (at the start) waits for it instead of throwing.
        new GameObject("Clock").AddComponent<TimeDisplay>();
        // Exceptions holds what has been thrown so far, and it must still be empty after the clock
        // is enabled.
        Assert.Empty(Exceptions);
        Open();
        int nights = 0, days = 0;
        Time_.OnNightStartEvent.AddListener(() => nights++);
        Time_.OnDayStartEvent.AddListener(() => days++);
        Assert.Equal("08:00", Clock.text.text);
        Run(2.1f);
        // 2.1 s of frames move the clock from 08:00 to 08:02, about one game minute per second.
        Assert.Equal("08:02", Clock.text.text);
        Assert.False(Game.environmentScript._objectsToActivateDuringNight[0].activeSelf);

        // 17.99 plus one second crosses into hour 18: night begins and OnNightStartEvent fires
        // once.
        Time_.timeOfDay = 17.99f;
        Run(1f);
        Assert.True(Time_.IsNight);
        Assert.Equal(1, nights);
        Assert.True(Game.environmentScript._objectsToActivateDuringNight[0].activeSelf);
        // Crossing 3:00 while still awake raises TotalNotSleep by one.
        Time_.timeOfDay = 2.99f;
        Run(1.2f);
        Assert.Equal(1, (int)Game.TotalNotSleep);
        // Crossing 6:00 ends the night, fires the day event once and shows 06:00.
        Time_.timeOfDay = 5.99f;
        Run(1f);
        Assert.False(Time_.IsNight);
        Assert.Equal(1, days);
        Assert.Equal("06:00", Clock.text.text);
    }

    [Theory]
    [InlineData(23f, true)]
    [InlineData(12f, false)]
    public void TheBedSkipsTheNightToMorningButNotAtNoon(float hour, bool sleeps)
    {
        Open();
        // Starting the count at 2 shows that only a sleep resets it.
        Game.TotalNotSleep = 2;
        Time_.timeOfDay = hour;
        // Stands 2 m in front of the house floor point and looks just above the bed, where F acts
        // on it.
        Look(HouseFloor + new Vector3(0f, 0f, -2f), Bed.transform.position + new Vector3(0f, 0.3f, 0f));
        Press(KeyCode.F);
        Run(1.5f);
        // Precision 1 compares to one decimal place, leaving room for the clock to run during the
        // 1.5 s wait.
        Assert.Equal(sleeps ? 6f : hour, Time_.timeOfDay, 1);
        Assert.Equal(sleeps ? 0 : 2, (int)Game.TotalNotSleep);
        Assert.Equal(!sleeps, Shown("Can't sleep now"));
    }

    // The quest's end hires a staff member: his wage panel unlocks and he comes to work.
    static void Hire(KaryawanScript staff)
    {
        Staff.UnlockKaryawan(staff);
        staff.SetHireAfterQuest();
    }

    /// <summary>
    /// True means the pay button could be clicked, not that the wage was paid, as the refused click
    /// below shows.
    /// </summary>
    static bool Pay(KaryawanScript staff) => OnTablet(() => Engine.Click(Staff.GetGajiPanel(staff).payBtn));

    [Fact]
    public void AHiredMusicianIsUnpaidUntilHisWageIsPaidThenPlaysAndCustomersWaitLonger()
    {
        Open();
        var m = Game.musisiScript;
        Hire(m);
        Until(() => m.currentState == SatpamState.Unpaid, 5f, "the musician did not stand unpaid at his spot");
        Assert.True(m.canvasReaction.activeSelf);
        // With no money the click still happens, but the wage is refused with a popup and timerPay
        // stays 0.
        Assert.True(Pay(m));
        Assert.True(Shown("Not enough money"));
        Assert.Equal(0f, m.timerPay);

        Game.Money = 12000f;
        Assert.True(Pay(m));
        // 12000 less the wage leaves 7000, so the musician's wage is 5000.
        Assert.Equal(7000f, (float)Game.Money);
        Assert.Equal(SatpamState.Idle, m.currentState);
        Assert.False(m.canvasReaction.activeSelf);
        Assert.True(m.modelGitarDipegang.activeSelf);
        // 300 s of paid time, less what has run since the payment.
        Assert.InRange(m.timerPay, 298f, 300f);
        Staff.SetAppOpen(true);
        Run(0.2f);
        // The wage panel shows the remaining time as 00:04:5x, just under five minutes.
        Assert.StartsWith("00:04:5", Staff.GetGajiPanel(m).timerPayText.text);

        var cust = SeatedCustomer(PlaceChair(ByTheCart));
        Assert.Equal(110f, cust.maxWaitDuration);   // 90 s, the chair's 5 s and the musician's 15 s
    }

    [Fact]
    public void APaidGuardRunsAtAThiefInHisAreaAndKnocksHimOut()
    {
        Open();
        var guard = Game.satpamScript;
        Run(1f);
        Assert.False(guard.canvasReaction.activeSelf);   // not hired yet: no unpaid bubble over the quest giver
        Hire(guard);
        Game.Money = 5000f;
        Assert.True(Pay(guard));
        Until(() => guard.currentState == SatpamState.Idle, 5f, "the guard is not at his post");
        var thief = Spawner.SpawnThief().GetComponent<HealthController>();
        Until(() => guard.currentState == SatpamState.HitBomber, 40f, "the guard did not reach the thief");
        guard.gameObject.SendMessage("HitBomber");   // the hit animation's events
        guard.gameObject.SendMessage("FinishHit");
        Assert.True(thief.isDead);
        Until(() => guard.currentState == SatpamState.Idle, 20f, "the guard did not go back to his post");
    }

    [Fact]
    public void TheRobotTakesBatteriesAndDrinksAndServesACustomersDrinkOrder()
    {
        Open();
        var robot = Game.robotDrinkScript;
        Assert.NotNull(robot.RobotData);   // given by the robot capacity skill at load (StatsSceneInstance)
        Hire(robot);
        Game.Money = 5000f;
        Assert.True(Pay(robot));
        Until(() => robot.currentState == SatpamState.Idle, 5f, "the robot is not at its spot");

        // Stands 3 m in front of the robot. Each item is picked up there, then handed over with F
        // while looking at the robot's upper body.
        var stand = robot.transform.position + new Vector3(0f, 0f, -3f);
        foreach (var item in new[] { Battery, IceTea })
        {
            Look(stand, stand);
            var held = Hold(item);
            Look(stand, robot.transform.position + new Vector3(0f, 1.2f, 0f));
            Press(KeyCode.F);
            // == null uses Unity's equality, so it is true once the handed item has been
            // destroyed.
            Assert.True(held == null, item.itemID + " was not taken");
        }
        Assert.Equal(1f, robot.RobotData.currentDrink);
        Assert.True(robot.RobotData.currentBatteryDuration > 0f);
        Assert.True(robot.durationBatteryIndicator.fillAmount > 0f);

        Restock();
        // Drink orders become certain for the first customer prefab, so the seated customer orders
        // one for the robot to serve.
        Spawner.customerPrefabs[0].orderBeverageChance = 100f;
        var cust = SeatedCustomer(PlaceChair(ByTheCart));
        Until(() => robot.currentState == SatpamState.HitBomber, 15f, "the robot did not go to the customer");
        robot.gameObject.SendMessage("GiveDrink");   // the serving animation's event
        Assert.True(cust.isGiveBeverage);
        Assert.Equal(0f, robot.RobotData.currentDrink);
        Until(() => robot.currentState == SatpamState.Idle, 20f, "the robot did not go back");
    }

    [Fact]
    public void TheSellerTakesTheCartHomeAtClosingAndBackEachMorning()
    {
        Open();
        var seller = Cart.tukangBakso;
        var workPos = Cart.transform.position;
        // Runs two days, so the round must repeat and not just run once.
        for (int day = 0; day < 2; day++)
        {
            // Just before 22:00, so a second later the cart's work time is over.
            Time_.timeOfDay = 21.99f;
            Run(1f);
            Assert.False(Cart.isWorkTime);
            Until(() => seller.State == TukangBaksoState.Tidur, 60f, "the seller did not go home to sleep on day " + day);
            Assert.False(Cart.isOpen);
            Assert.True(Cart.isClosedInteraction);
            Assert.True(Vector3.Distance(Cart.transform.position, seller.posisiGerobakDiRumah.position) < 0.1f);

            Time_.timeOfDay = 6.99f;
            Run(1f);
            Assert.True(Cart.isWorkTime);
            Until(() => seller.State == TukangBaksoState.Idle && Cart.isOpen, 60f, "the seller did not bring the cart back");
            Run(1f);
            Assert.True(Vector3.Distance(Cart.transform.position, workPos) < 0.1f);
        }
    }

    [Fact]
    public void TheSellerFleesThePocongAndFetchesTheCartBackFromAThief()
    {
        Open();
        var seller = Cart.tukangBakso;
        var pocong = new GameObject("Pocong");
        // Registering an empty GameObject through AddPocongSpawned is enough to make the seller
        // flee, and removing it lets him return.
        Cart.AddPocongSpawned(pocong);
        Until(() => seller.State == TukangBaksoState.TakutAdaPocong, 15f, "the seller did not flee");
        Cart.RemovePocongSpawned(pocong);
        Until(() => seller.State == TukangBaksoState.Idle, 15f, "the seller did not come back");

        Spawner.SpawnGerobakThiefAtStart();
        var thief = Spawner.spawnedThiefGerobak[0];
        Until(() => Cart.IsStolen, 20f, "the thief did not take the cart");
        // 100 damage takes the thief down, and the seller then fetches the cart back.
        thief.GetComponent<HealthController>().ReduceHealth(100f);
        Until(() => !Cart.IsStolen, 60f, "the seller did not bring the cart back");
        Assert.Equal(TukangBaksoState.Idle, seller.State);
    }
}
