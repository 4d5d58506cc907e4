// Thieves, the cart thief, the tuyul, the thug and the toll; the ghost, the pocong, the knocking kid.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Shared helpers for the trouble tests: posing the player, forcing spawns and reading pop-ups.
/// </summary>
public abstract class TroubleTest : GameTest
{
    protected static PlayerScript Player => GameScene.Player;

    // The player stands `distance` metres south of the point, facing north, and looks at it (a point on the ground: at 1 m up).
    protected static void Face(Vector3 point, float distance = 1.5f)
    {
        // Only an exact 0 counts as a point on the ground; a point at y = 0.001 is looked at as it
        // is.
        if (point.y == 0f) point.y = 1f;
        // The body stands at ground height, `distance` metres toward -z, which is south in these
        // tests.
        GameScene.PlayerBody.transform.position = new Vector3(point.x, 0f, point.z - distance);
        // An identity rotation faces the body along +z, toward the point.
        GameScene.PlayerBody.transform.rotation = Quaternion.identity;
        // The look direction is taken from Player.transform.position after the body has moved.
        Player.transform.rotation = Quaternion.LookRotation(point - Player.transform.position);
        // One engine step lets the new pose count before the next key press.
        Engine.Step(Frame);
    }

    // Mouse0, then the punch animation's events, sent as the engine sends them.
    protected static void Punch()
    {
        Press(KeyCode.Mouse0);
        Player.gameObject.SendMessage("HitEvent");
        // ReadyToHit follows HitEvent so the next Punch call is accepted; without it a click is
        // ignored, as HealthTests shows.
        Player.gameObject.SendMessage("ReadyToHit");
    }

    // The spawner's own roll, made certain: the timer is due and the chance is 100 (the fields kept "for testing").
    protected static T Due<T>(SpawnObstacleData data) where T : Object
    {
        // FindObjectOfType returns null when nothing spawned, and only one instance if several
        // exist, so callers that need a spawn assert NotNull.
        MakeDue(data);
        Engine.Step(Frame);
        return Object.FindObjectOfType<T>();
    }

    protected static void MakeDue(SpawnObstacleData data)
    {
        // With the chance at 100 and the timer at the full duration, the spawner's next update is
        // due and its roll cannot fail.
        data.currSpawnPercentageChance = 100f;
        data.spawnTimer = data.currSpawnDuration;
    }

    protected static void Night() => Game.dayNightManager.timeOfDay = 21f;

    /// <summary>
    /// RunUntil may stop at the time limit, so the condition is read again and its value returned
    /// for the caller to assert.
    /// </summary>
    protected static bool Until(System.Func<bool> done, float seconds)
    {
        Engine.RunUntil(done, seconds, Frame);
        return done();
    }

    /// <summary>
    /// A pop-up matches only if the first element of its text equals `text`; pop-ups with empty
    /// text arrays are skipped by the Length check.
    /// </summary>
    protected static bool PopupShows(string text) =>
        Object.FindObjectsOfType<BasePopupTextPrefab>().Any(p => p.popupText.stringText.Length > 0 && p.popupText.stringText[0] == text);

    /// <summary>
    /// The item is created 0.6 m above the point, under pickableItemsParent, and is left to drop.
    /// </summary>
    protected static GameObject Place(GameObject prefab, Vector3 at) =>
        Object.Instantiate(prefab, at + Vector3.up * 0.6f, Quaternion.identity, Game.pickableItemsParent);
}

public class TroubleTests : TroubleTest
{
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void HazardsComeOnlyWhileTheStallIsOpenAndTheNightOnesOnlyAtNight(bool closedAtNight)
    {
        StartGame();
        if (closedAtNight)
        {
            // The player is moved onto the gerobak's open/close trigger, and F closes the stall
            // before night is set.
            GameScene.PlayerBody.transform.position = Game.gerobak.interactionTriggerBukaTutup.transform.position;
            Run(0.2f);
            Press(KeyCode.F);
            Assert.True(Game.gerobak.isClosedInteraction);
            Night();
        }
        var s = Game.npcSpawner;
        // All five spawners are made due in the same frame, so a single step shows which of them
        // may spawn.
        foreach (var d in new[] { s.thiefSpawnData, s.gerobakThiefSpawnData, s.tuyulSpawnData, s.hantuSpawnData, GameScene.Pocong.pocongSpawnData })
            MakeDue(d);
        Engine.Step(Frame);
        Assert.Equal(!closedAtNight, Object.FindObjectOfType<ThiefNPCScript>() != null);
        Assert.Equal(!closedAtNight, Object.FindObjectOfType<ThiefGerobakNPCScript>() != null);
        // The night hazards stay away in both cases: by day while open, and when closed at night.
        Assert.Null(Object.FindObjectOfType<NPCTuyulScript>());
        Assert.Null(Object.FindObjectOfType<HantuNPCScript>());
        Assert.Null(Object.FindObjectOfType<PocongPickableScript>());
    }

    [Fact]
    public void ThiefTakesAnItemButNotANotStealableOneAndDropsItWhenKnockedOut()
    {
        StartGame();
        var target = GameScene.ThiefTargets[0].position;
        var item = Place(GameScene.Battery.Prefab, target + new Vector3(1.5f, 0f, 0f));
        var fixedItem = Place(GameScene.Battery.Prefab, target + new Vector3(-1.5f, 0f, 0f));
        // The flag is ORed in so the item's other flags stay set.
        fixedItem.GetComponent<EntityEnumFlag>().EntityEnum |= EntityEnum.NotStealable;

        var thief = Due<ThiefNPCScript>(Game.npcSpawner.thiefSpawnData);
        Assert.NotNull(thief);
        // The thief is moved 6 m east of the target to shorten his walk.
        thief.transform.position = target + new Vector3(6f, 0f, 0f);
        Assert.True(Until(() => thief.State == ThiefState.Exit, 10f));
        Assert.Equal("StolenItem", item.transform.parent.name);
        // The NotStealable battery keeps its parent.
        Assert.Equal(Game.pickableItemsParent, fixedItem.transform.parent);
        Assert.True(PopupShows(thief.popUpText[0]));

        Face(thief.transform.position);
        for (int i = 0; i < 3; i++) Punch();
        Assert.True(thief.GetComponent<HealthController>().isDead);
        // Knocking the thief out puts the stolen battery back under pickableItemsParent.
        Assert.Equal(Game.pickableItemsParent, item.transform.parent);
        Run(3.5f);
        // After 3.5 s the thief is destroyed while the dropped item remains.
        Assert.True(thief == null);
        Assert.True(item != null);

        // The next thief leaves when the player picks up the item he is after (an item of two colliders).
        item.transform.position = target + new Vector3(1.5f, 0.6f, 0f);
        // The added sphere gives the battery a second collider, which the pick-up must handle.
        item.AddComponent<SphereCollider>().radius = 0.2f;
        thief = Due<ThiefNPCScript>(Game.npcSpawner.thiefSpawnData);
        thief.transform.position = target + new Vector3(6f, 0f, 0f);
        Run(0.5f);
        Face(item.transform.position + Vector3.up * 0.2f, 1f);
        Press(KeyCode.E);
        Run(0.5f);
        Assert.Equal(ThiefState.Exit, thief.State);
        Assert.Same(Player.heldItemParent, item.transform.parent);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void ThiefWhoGetsAwayTakesTheItemWithHim()
    {
        StartGame();
        var target = GameScene.ThiefTargets[0].position;
        var item = Place(GameScene.Battery.Prefab, target + new Vector3(1f, 0f, 0f));
        var thief = Due<ThiefNPCScript>(Game.npcSpawner.thiefSpawnData);
        thief.transform.position = target + new Vector3(3f, 0f, 0f);
        Assert.True(Until(() => thief.State == ThiefState.Exit, 10f));
        // Moving the thief 3 m from the first spawn point shortens his way out.
        thief.transform.position = Game.npcSpawner.spawnPoints[0].position + new Vector3(3f, 0f, 0f);
        Assert.True(Until(() => thief == null, 5f));
        // The stolen battery is destroyed together with the thief.
        Assert.True(item == null);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void CartThiefTakesTheCartAndTheSellerFetchesItWhenHeIsBeaten()
    {
        StartGame();
        var cart = Game.gerobak;
        var thief = Due<ThiefGerobakNPCScript>(Game.npcSpawner.gerobakThiefSpawnData);
        Assert.True(Game.npcSpawner.IsGerobakThiefSpawned);
        thief.transform.position = cart.transform.position + new Vector3(3f, 0f, 0f);
        Assert.True(Until(() => cart.IsStolen, 5f));
        // While stolen, the gerobak is reparented to an object named StolenCart.
        Assert.Equal("StolenCart", cart.transform.parent.name);
        Assert.Equal(ThiefGerobakState.WalkMuterMuter, thief.State);

        Face(thief.transform.position);
        for (int i = 0; i < 3; i++) Punch();
        Assert.True(thief.GetComponent<HealthController>().isDead);
        Assert.False(Game.npcSpawner.IsGerobakThiefSpawned);
        // Beating the thief detaches the gerobak to the scene root, but IsStolen stays set until
        // the fetch below, which may take up to 30 s.
        Assert.Null(cart.transform.parent);
        Assert.True(Until(() => !cart.IsStolen, 30f));
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void CartThiefStillAboutComesBackAfterARestart()
    {
        StartGame();
        Assert.NotNull(Due<ThiefGerobakNPCScript>(Game.npcSpawner.gerobakThiefSpawnData));
        Restart();
        Assert.True(Game.npcSpawner.IsGerobakThiefSpawned);
        var thief = Object.FindObjectOfType<ThiefGerobakNPCScript>();
        Assert.NotNull(thief);
        // Precision 0 compares the x positions rounded to whole metres.
        Assert.Equal(Game.npcSpawner.gerobakThiefSpawnPosAtStart.position.x, thief.transform.position.x, 0);
    }

    [Fact]
    public void TuyulTakesItsShareOfTheMoneyAndRefundsItWhenHit()
    {
        StartGame();
        Game.Money = 100000f;
        Night();
        var tuyul = Due<NPCTuyulScript>(Game.npcSpawner.tuyulSpawnData);
        tuyul.transform.position = Game.npcSpawner.tuyulTarget.position + new Vector3(2f, 0f, 0f);
        Assert.True(Until(() => tuyul.State == TuyulState.Fixing, 3f));
        Assert.True(PopupShows(tuyul.popUpText[0]));
        Assert.True(Until(() => tuyul.State == TuyulState.Exit, 6f));
        // The Tuyul takes a tenth: 100000 becomes 90000, so 10000 is taken.
        Assert.Equal(90000f, (float)Game.Money);

        Face(tuyul.transform.position);
        Punch();
        Assert.Equal(100000f, (float)Game.Money);
        // The first punch refunds exactly the 10000, and the pop-up text is built with the same
        // TextFormat.CurrencyDigit call the game uses.
        Assert.True(PopupShows("You got your money back! Lp" + TextFormat.CurrencyDigit(10000f)));
        // A second punch refunds nothing more.
        Punch();
        Assert.Equal(100000f, (float)Game.Money);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void ThugTakesHisPriceAndGivesAPrizeOrRunsOff()
    {
        StartGame();
        var thug = GameScene.Preman;
        var trigger = thug.GetComponentInChildren<OnTriggerPremanScript>();
        Assert.Equal(PremanState.Idle, thug.State);
        Assert.True(trigger.gameObject.activeSelf);
        Face(thug.transform.position, 0.5f);
        // Standing 0.5 m away must make this trigger the player's current one before F is pressed.
        Assert.Same(trigger, GameScene.PlayerBody.GetComponent<PlayerInteractScript>().CurrentTriggerEvent);

        // With 0 money the Preman takes nothing and stays Idle.
        Press(KeyCode.F);
        Assert.Equal(0f, (float)Game.Money);
        Assert.True(PopupShows(thug.popUpMoneyNotEnoughText[0]));
        Assert.Equal(PremanState.Idle, thug.State);

        Game.Money = 20000f;
        int items = Game.pickableItemsParent.childCount;
        // A fixed seed makes the paid amount and the prize roll the same on every run.
        Random.InitState(7);
        Press(KeyCode.F);
        float paid = 20000f - Game.Money;
        Assert.Contains(paid, thug.randomPayAmount);
        // A prize is judged by exactly one more child under pickableItemsParent.
        bool prize = Game.pickableItemsParent.childCount == items + 1;
        Assert.True(PopupShows(prize ? thug.popUpRewardText[0] : thug.popUpScamText[0]));
        Assert.Equal(PremanState.WalkOut, thug.State);
        Assert.False(trigger.gameObject.activeSelf);
        Assert.Null(GameScene.PlayerBody.GetComponent<PlayerInteractScript>().CurrentTriggerEvent);
        float far = Vector3.Distance(thug.transform.position, thug.outOfTownPos.position);
        Run(1f);
        // Within one second the Preman must get more than 1 m closer to outOfTownPos.
        Assert.True(Vector3.Distance(thug.transform.position, thug.outOfTownPos.position) < far - 1f);
        Assert.Empty(Exceptions);
    }

    [Theory]
    [InlineData(MoneyType.Lp)]
    [InlineData(MoneyType.SpecialToken)]
    [InlineData(MoneyType.Gold)]
    public void TollTakesItsPriceInTheCurrencyItNames(MoneyType type)
    {
        StartGame();
        var toll = GameScene.TollGate;
        toll.type = type;
        // The player starts 1000 short. Example: a cost of 5000 gives 4000, which F leaves
        // unchanged; adding 2000 makes 6000, and paying leaves 1000.
        Game.AddCurrencyBasedOnType(type, toll.moneyCost - 1000f);
        Face(toll.transform.position, 0.5f);
        Press(KeyCode.F);
        Assert.Equal(toll.moneyCost - 1000f, Game.GetCurrencyBasedOnType(type));
        Assert.True(GameScene.TollBarrier.activeSelf);

        Game.AddCurrencyBasedOnType(type, 2000f);
        Press(KeyCode.F);
        Assert.Equal(1000f, Game.GetCurrencyBasedOnType(type));
        Assert.False(GameScene.TollBarrier.activeSelf);
        Assert.False(toll.gameObject.activeSelf);
        Assert.Empty(Exceptions);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void GhostScaresTheStallThenVanishesOrIsPunchedAway(bool punch)
    {
        StartGame();
        Night();
        var ghost = Due<HantuNPCScript>(Game.npcSpawner.hantuSpawnData);
        // The ghost is moved 2 m from its target so it reaches it well within the 3 s wait.
        ghost.transform.position = Game.npcSpawner.hantuTarget.position + new Vector3(2f, 0f, 0f);
        Assert.True(Until(() => PopupShows(ghost.popUpText[0]), 3f));
        Assert.Contains(ghost, Game.npcSpawner.spawnedHantu);
        if (punch)
        {
            Face(ghost.transform.position);
            Punch();
            // The first punch does not remove the ghost; the second does, and the extra frame lets
            // the destroy take effect.
            Assert.True(ghost != null);
            Punch();
            Run(Frame);
        }
        else Run(Game.npcSpawner.hantuIdleDur);
        Assert.True(ghost == null);
        Assert.Empty(Game.npcSpawner.spawnedHantu);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void PocongDrivesTheSellerOffUntilThrownIntoTheHauntedHouse()
    {
        StartGame();
        Night();
        var pocong = Due<PocongPickableScript>(GameScene.Pocong.pocongSpawnData);
        Assert.NotNull(pocong);
        Assert.Contains(pocong.gameObject, Game.gerobak.SpawnedPocong);
        // The spawn alone changes tukangBakso's state, before the player does anything.
        Assert.Equal(TukangBaksoState.KaburAdaPocong, Game.gerobak.tukangBakso.State);
        Assert.True(PopupShows(GameScene.Pocong.textPopup[0]));

        Run(0.5f);
        Face(pocong.transform.position);
        Press(KeyCode.E);
        Run(0.5f);
        // Once the Pocong is held it is no longer in SpawnedPocong, tukangBakso goes back to
        // WalkToIdle, and the effect marks the house to throw it at.
        Assert.Empty(Game.gerobak.SpawnedPocong);
        Assert.Equal(TukangBaksoState.WalkToIdle, Game.gerobak.tukangBakso.State);
        Assert.True(GameScene.Pocong.rumahHantuEffect.activeSelf);

        // The player stands 3 m south of the house and aims 1.6 m up, then G throws the Pocong.
        Face(GameScene.HauntedHouse.transform.position + Vector3.up * 1.6f, 3f);
        Press(KeyCode.G);
        Assert.False(GameScene.Pocong.rumahHantuEffect.activeSelf);
        Assert.True(Until(() => pocong == null, 2f));
        // Four more seconds with no Pocong show that one thrown into the house does not come back.
        Run(4f);
        Assert.Null(Object.FindObjectOfType<PocongPickableScript>());
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void PocongThrownElsewhereComesBack()
    {
        StartGame();
        Night();
        var pocong = Due<PocongPickableScript>(GameScene.Pocong.pocongSpawnData);
        Run(0.5f);
        Face(pocong.transform.position);
        Press(KeyCode.E);
        Run(0.5f);
        // G is pressed without facing the house, so the Pocong lands elsewhere and a new one is
        // registered a frame after it is destroyed.
        Press(KeyCode.G);
        Assert.True(Until(() => pocong == null, 4f));
        Run(Frame);
        var again = Object.FindObjectOfType<PocongPickableScript>();
        Assert.NotNull(again);
        Assert.Contains(again.gameObject, Game.gerobak.SpawnedPocong);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void KidKnocksAtNightUntilPunchedAwayAndTheNextOneLeavesInTheMorning()
    {
        StartGame();
        var system = GameScene.Bocil;
        // The clock is set to 22, a night hour, before the kid's spawner is made due.
        Game.dayNightManager.timeOfDay = 22f;
        var kid = Due<BocilGanggu>(system.bocilGangguSpawnData);
        Assert.True(system.spawnedBocilGanggu);
        Assert.True(PopupShows(system.textPopup[0]));
        kid.transform.position = system.pintuTarget.position + new Vector3(2f, 0f, 0f);
        Assert.True(Until(() => kid.State == BocilGangguState.KetukPintu, 2f));
        Assert.True(system.audioInterior.isPlaying);

        Face(kid.transform.position);
        Punch();
        // The kid runs off after two punches.
        Punch();
        Assert.True(system.bocilGangguKabur);
        Assert.Equal(BocilGangguState.Exit, kid.State);
        // Moving the kid 2 m from kaburTarget lets him leave within 2 s, after which the spawned
        // flag clears.
        kid.transform.position = system.kaburTarget.position + new Vector3(2f, 0f, 0f);
        Assert.True(Until(() => kid == null, 2f));
        Assert.False(system.spawnedBocilGanggu);

        var next = Due<BocilGanggu>(system.bocilGangguSpawnData);
        // A new spawn resets bocilGangguKabur.
        Assert.False(system.bocilGangguKabur);
        Run(1f);
        // At 6.5 the clock reads morning, and within 1.5 s the new kid must be in his Exit state.
        Game.dayNightManager.timeOfDay = 6.5f;
        Run(1.5f);
        Assert.Empty(Exceptions);
        Assert.Equal(BocilGangguState.Exit, next.State);
    }

    // SpawnObstacleData: the sign of durationIncrementalAfterNotSleep says whether the interval grows (+) or shrinks (-).
    [Theory]
    [InlineData(2)]
    [InlineData(40)]
    public void NightsWithoutSleepBringTheNightHazardsSoonerAndMoreOften(int nights)
    {
        StartGame();
        // No frame runs after the setter, so both current values must be recalculated inside it.
        Game.TotalNotSleep = nights;
        foreach (var d in new[] { Game.npcSpawner.hantuSpawnData, Game.npcSpawner.tuyulSpawnData, GameScene.Pocong.pocongSpawnData })
        {
            // Example: a spawnDuration of 60, a step of -5 and 2 nights give 50. With 40 nights,
            // 60 - 200 = -140, which the Max raises to minDurationIncreament. Precision 3 compares
            // to three decimals.
            Assert.Equal(Mathf.Max(d.minDurationIncreament, d.spawnDuration + d.durationIncrementalAfterNotSleep * nights), d.currSpawnDuration, 3);
            // The chance grows per night but is capped at maxSpawnChanceIncreament.
            Assert.Equal(Mathf.Min(d.maxSpawnChanceIncreament, d.spawnPercentageChance + d.spawnChanceIncrementalAfterNotSleep * nights), d.currSpawnPercentageChance, 3);
        }
    }
}
