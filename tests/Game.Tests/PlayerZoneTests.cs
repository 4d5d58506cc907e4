// Walk into a trigger zone and press F; the night market zone works only inside its time window.
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerZoneTests : PlayerTest
{
    static PlayerInteractScript Interact => Player.PlayerInteractScript;
    static GenericTriggerEventScript Zone => GameScene.NightMarketZone;
    static GenericEventScript Bell => GameScene.NightMarketEvent;
    static bool BellRang => Bell.transform.Find("BellRang").gameObject.activeSelf;

    static void SetClock(float hour)
    {
        // The hour is a float on a 24 h clock. The run lets zones and events react to the new
        // hour.
        Game.dayNightManager.timeOfDay = hour;
        Run(0.1f);
    }

    // Walks the player facing `yaw` for `seconds`, the forward axis held.
    static void Walk(float yaw, float seconds)
    {
        GameScene.PlayerBody.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
        // Vertical is set again on every frame stepped, not once.
        for (float t = 0f; t < seconds; t += Frame)
        {
            Engine.SetAxis("Vertical", 1f);
            Engine.Step(Frame);
        }
        Run(0.1f);
    }

    // From the end of the shelf the night market zone is 2 m to the left (-x).
    static void WalkIntoNightMarket()
    {
        Stand(6f);
        // 0.6 s of walking toward -x from the shelf end covers the 2 m into the zone.
        Walk(-90f, 0.6f);
    }

    [Fact]
    public void FInsideTheOpenZoneRunsItsEventOnceUntilThePlayerComesBack()
    {
        StartGame();
        int rings = 0;
        Bell.onEnter.AddListener(() => rings++);
        SetClock(20f);

        WalkIntoNightMarket();
        Assert.Same(Zone, Interact.CurrentTriggerEvent);
        Assert.Equal("Ring the bell", Player.interactionNameText.text);
        // No run after the press: the ring and the cleared trigger must show in the same step.
        Press(KeyCode.F);
        Assert.Equal(1, rings);
        Assert.True(BellRang);
        Assert.Null(Interact.CurrentTriggerEvent);

        // A second F without leaving the zone does not ring.
        Press(KeyCode.F);
        Assert.Equal(1, rings);

        // Walking out and back in is what lets the zone ring again.
        Walk(90f, 0.6f);
        Assert.Null(Interact.CurrentTriggerEvent);
        Walk(-90f, 0.6f);
        Press(KeyCode.F);
        Assert.Equal(2, rings);

        // Leaving one zone keeps the zone the player still stands in.
        GameScene.PlayerBody.transform.position = new Vector3(2.5f, 0f, -1.5f);
        Walk(0f, 0.6f);   // through the robot's talk zone into the guard's, next to it
        Assert.Same(GameScene.SatpamQuest.interactionTrigger.GetComponent<OnTriggerEnterNPCQuest>(), Interact.CurrentTriggerEvent);
        Assert.Empty(Exceptions);
    }

    [Theory]
    [InlineData(19f, 23f, 20f, 23.5f)]
    [InlineData(22f, 2f, 1f, 12f)] // a window over midnight
    public void ZoneAndEventWorkOnlyInsideTheirTimeWindow(float start, float stop, float openHour, float closedHour)
    {
        StartGame();
        int rings = 0;
        Bell.onEnter.AddListener(() => rings++);
        Zone.timeStartAvailable = Bell.timeStartAvailable = start;
        Zone.timeStopAvailable = Bell.timeStopAvailable = stop;
        var zoneCollider = Zone.GetComponent<Collider>();
        var bellCollider = Bell.GetComponent<Collider>();

        SetClock(openHour);
        Assert.True(zoneCollider.enabled && bellCollider.enabled);
        WalkIntoNightMarket();
        Assert.Same(Zone, Interact.CurrentTriggerEvent);

        // The window closes while the player stands in the zone.
        SetClock(closedHour);
        // Closing the window turns both colliders off and drops the current trigger, even though
        // the player never left.
        Assert.False(zoneCollider.enabled || bellCollider.enabled);
        Assert.Null(Interact.CurrentTriggerEvent);
        // This press must not ring; the count checked below stays 0.
        Press(KeyCode.F);

        Walk(90f, 0.6f);
        Walk(-90f, 0.6f);
        Assert.Null(Interact.CurrentTriggerEvent);
        Press(KeyCode.F);
        Assert.Equal(0, rings);

        // Reopening alone is not enough: the player has to walk in again.
        SetClock(openHour);
        Walk(90f, 0.6f);
        Walk(-90f, 0.6f);
        Press(KeyCode.F);
        Assert.Equal(1, rings);
    }

    [Theory]
    [InlineData(100f, true)] // the roll is 1..99
    [InlineData(1f, false)]
    public void EventRunsOnEnterAlwaysAndItsChanceEventBelowTheChance(float chance, bool prize)
    {
        StartGame();
        // With a roll of 1..99 and a prize only below the chance, 100 always gives the prize and 1
        // never does.
        Bell.Execute(chance);
        Assert.True(BellRang);
        Assert.Equal(prize, Bell.transform.Find("BellPrize").gameObject.activeSelf);
    }

    [Fact]
    public void TestingZoneLogsEveryF()
    {
        StartGame();
        Stand(0f);
        // Facing 180 degrees from the shelf start, 1.5 s of walking reaches the testing zone.
        Walk(180f, 1.5f);
        Assert.Same(GameScene.TestingZone, Interact.CurrentTriggerEvent);
        Assert.Equal("Test", Player.interactionNameText.text);
        Press(KeyCode.F);
        Press(KeyCode.F);
        // Counting log lines shows each F logs again, with no once-only guard like the bell's.
        Assert.Equal(2, Engine.Logs.Count(l => l.Contains("TESTING ON TRIGGER INTERACTION")));
    }
}
