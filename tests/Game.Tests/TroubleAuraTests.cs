// Aura items turned on with F; punching and health.
using UnityEngine;
using static GameScene;
using Xunit;

public class TroubleAuraTests : TroubleTest
{
    /// <summary>
    /// The aura is placed through Place, 0.6 m above `at`, and given 0.5 s to settle. The player
    /// then faces its collider centre and presses F; the caller checks whether it turned on.
    /// </summary>
    static BaseItemAura TurnOn(BuildSystem.BuildItem item, Vector3 at)
    {
        var aura = Place(item.Prefab, at).GetComponent<BaseItemAura>();
        Run(0.5f);
        Face(aura.GetComponent<Collider>().bounds.center);
        Press(KeyCode.F);
        return aura;
    }

    [Theory]
    [InlineData("Hantu")]
    [InlineData("Tuyul")]
    [InlineData("PocongPickable")]
    public void GhostRepellerSendsOffWhatEntersItsAura(string tag)
    {
        StartGame();
        // The three hazards are night ones, and these tests spawn them only at night.
        Night();
        var repeller = TurnOn(GameScene.GhostRepeller, new Vector3(3f, 0f, 4f));
        Assert.True(repeller.IsActive);
        Assert.True(repeller.durationIndicatorCanvas.activeSelf);
        // While it is on, the repeller carries this tag; the radio test shows an item back on
        // PickableInteractable once it is off.
        Assert.Equal("MiscPickables", repeller.tag);

        var s = Game.npcSpawner;
        // Due forces the matching spawner to roll now, so exactly the hazard named by the tag
        // appears.
        Component hazard = tag == "Hantu" ? Due<HantuNPCScript>(s.hantuSpawnData)
            : tag == "Tuyul" ? Due<NPCTuyulScript>(s.tuyulSpawnData) : Due<PocongPickableScript>(GameScene.Pocong.pocongSpawnData);
        // The Hantu and the Tuyul are moved to (12, 0, 4), 9 m east of the repeller on the same z;
        // the Pocong stays where it spawned.
        if (tag != "PocongPickable") hazard.transform.position = new Vector3(12f, 0f, 4f);
        // Until returns the condition's final value, so a repeller whose ItemDuration never
        // reaches minusDuration within 5 s fails here instead of timing out silently.
        Assert.True(Until(() => repeller.ItemDuration >= repeller.minusDuration, 5f));
        // A Tuyul is sent into its Exit state; the other hazards must be destroyed, which Unity's
        // overloaded == reports as null.
        if (hazard is NPCTuyulScript tuyul) Assert.Equal(TuyulState.Exit, tuyul.State);
        else Assert.True(hazard == null);
        Assert.Empty(s.spawnedHantu);
        Assert.Empty(Game.gerobak.SpawnedPocong);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void RadioRunsItsDurationThenWantsABattery()
    {
        StartGame();
        var at = new Vector3(-5f, 0f, -10f);
        var radio = Place(GameScene.Radio.Prefab, at).GetComponent<RadioItemAura>();
        // One second of running time is left. Example: with a duration of 100, ItemDuration starts
        // at 99.
        radio.ItemDuration = radio.duration - 1f;
        Run(0.5f);
        Face(radio.GetComponent<Collider>().bounds.center);
        Press(KeyCode.F);
        Assert.True(radio.IsActive);
        Run(0.5f);
        // After 0.5 s about 0.5 s remains, so the fill must lie between 0.1 and 0.9 divided by
        // duration; with a duration of 100 that is 0.001 to 0.009.
        Assert.InRange(radio.canvasScript.barFillImage.fillAmount, 0.1f / radio.duration, 0.9f / radio.duration);
        // 0.5 + 0.55 = 1.05 s in all, just past the one second left, so the radio has run out.
        Run(0.55f);
        Assert.False(radio.IsActive);
        Assert.Equal("PickableInteractable", radio.tag);

        // F on a radio with no time left does not turn it on and shows the empty pop-up.
        Press(KeyCode.F);
        Assert.False(radio.IsActive);
        Assert.True(PopupShows(radio.durationEmptyPopUpText[0]));

        // The battery is placed 1 m east of the radio so both are reachable from where the player
        // stands.
        var battery = Place(GameScene.Battery.Prefab, at + new Vector3(1f, 0f, 0f));
        Run(0.5f);
        Face(battery.GetComponent<Collider>().bounds.center);
        Press(KeyCode.E);
        Run(0.5f);
        Face(radio.GetComponent<Collider>().bounds.center);
        Press(KeyCode.F);
        // The battery is used up by the F on the radio, and the destroyed object compares equal to
        // null.
        Assert.True(battery == null);
        // Precision 1 compares the values rounded to one decimal; the battery takes 60 off
        // ItemDuration.
        Assert.Equal(radio.duration - 60f, radio.ItemDuration, 1);
        // A second F is needed to turn the recharged radio on.
        Press(KeyCode.F);
        Assert.True(radio.IsActive);
        Assert.Empty(Exceptions);
    }
}

public class HealthTests : TroubleTest
{
    [Fact]
    public void PunchHitsWhenTheSwingLandsAndOnlyAfterTheLastOneIsDone()
    {
        StartGame();
        // Moving the thief to (20, 0, 20) and running 0.1 s places him apart from the other
        // objects before the player faces him.
        var thief = Due<ThiefNPCScript>(Game.npcSpawner.thiefSpawnData);
        var health = thief.GetComponent<HealthController>();
        int hits = 0;
        health.OnHit.AddListener(() => hits++);
        thief.transform.position = new Vector3(20f, 0f, 20f);
        Run(0.1f);
        Face(thief.transform.position);

        // The click only sets the punch trigger; the hit count stays 0 until the animation's
        // HitEvent arrives.
        Press(KeyCode.Mouse0);
        Assert.True(Player.handsAnim.GetBool("punch"));
        Assert.Equal(0, hits);
        // SendMessage delivers the event the punch animation would send, so the hit lands at that
        // moment and not on the click.
        Player.gameObject.SendMessage("HitEvent");
        Assert.Equal(1, hits);
        // One hit takes exactly 1 off maxHealth.
        Assert.Equal(health.maxHealth - 1f, health.Health);

        // The trigger is reset so GetBool shows only what the next click does.
        Player.handsAnim.ResetTrigger("punch");
        // Before ReadyToHit arrives a click is ignored and the trigger stays unset.
        Press(KeyCode.Mouse0);
        Assert.False(Player.handsAnim.GetBool("punch"));
        Player.gameObject.SendMessage("ReadyToHit");
        Press(KeyCode.Mouse0);
        Assert.True(Player.handsAnim.GetBool("punch"));
    }

    [Fact]
    public void AKnockedOutNpcFallsAsARagdollAndIsGoneAfterItsDeathDelay()
    {
        StartGame();
        var thief = Due<ThiefNPCScript>(Game.npcSpawner.thiefSpawnData);
        var health = thief.GetComponent<HealthController>();
        // The ragdoll's Rigidbody is found on health.mesh; while the NPC lives it stays kinematic.
        var bone = health.mesh.GetComponent<Rigidbody>();
        thief.transform.position = new Vector3(20f, 0f, 20f);
        Run(0.1f);
        Assert.True(bone.isKinematic);
        Face(thief.transform.position);
        int dead = 0;
        health.OnDead.AddListener(() => dead++);
        // A thief dies after three punches, so the fourth lands on a dead one and dead must still
        // be 1, meaning OnDead fires only once.
        for (int i = 0; i < 4; i++) Punch();
        Assert.Equal(1, dead);
        Assert.False(bone.isKinematic);
        Assert.False(thief.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled);
        // The thief must still exist 0.2 s before DeathDelay ends and be destroyed 0.1 s after it
        // ends.
        Run(health.DeathDelay - 0.2f);
        Assert.True(thief != null);
        Run(0.3f);
        Assert.True(thief == null);
        Assert.Empty(Exceptions);
    }
}

public class TroubleFlyTests : BusinessTest
{
    static BaseItemAura TurnOn(BuildSystem.BuildItem item, Vector3 at)
    {
        // Instantiated directly under PickableItems without Place's 0.6 m lift, because callers
        // already give a y of 0.6.
        var aura = Object.Instantiate(item.Prefab, at, Quaternion.identity, PickableItems).GetComponent<BaseItemAura>();
        Run(0.5f);
        // The player looks from 1.5 m south of the item, at ground height.
        Look(new Vector3(at.x, 0f, at.z - 1.5f), aura.transform.position);
        Press(KeyCode.F);
        return aura;
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AFlyOnAnEatingCustomerCutsThePaymentUnlessSprayedAwayAndTheRadioAddsItsBonus(bool auras)
    {
        Open();
        // A chance of 100 makes the fly spawn for this customer without fail.
        Spawner.lalatSpawnChance = 100f;
        // Twelve seconds of eating leave time to place the spray and the radio before the customer
        // pays.
        Spawner.customerPrefabs[0].eatDuration = 12f;
        foreach (var c in Spawner.customerPrefabs[0].customerPrefab)   // the fly finds him where he sits, a metre off the chair's point
            c.GetComponent<CustomerNPCScript>().sitPositionOffset = new Vector3(1f, 0f, 0f);
        Restock();
        var cust = SeatedCustomer(PlaceChair(ByTheCart));
        Until(() => cust.State == CustomerState.Eat, 40f, "the customer did not sit to eat");
        var fly = Object.FindObjectOfType<LalatNPCScript>();
        // Exactly one fly is counted, which is the one found above.
        Assert.Equal(1, Spawner.CurrLalatSpawned);
        Until(() => cust.isLalatAttach, 15f, "the fly did not land");
        Assert.True(Shown(fly.popUpText[0]));
        float cut = fly.decreasePercentage;

        CustomerNPCScript.CustomerPayAndRatingPayload pay = null;
        // The listener keeps only the last payload; the test expects one customer to pay.
        Spawner.onCustomerPay.AddListener(p => pay = p);
        RadioItemAura radio = null;
        if (auras)
        {
            var c = cust.transform.position;
            // The spray goes 1.2 m south of the customer at 0.6 m height, and the radio 1 m
            // further west, so both cover the seated customer.
            var spray = TurnOn(FlySpray, new Vector3(c.x, 0.6f, c.z - 1.2f));
            radio = (RadioItemAura)TurnOn(Radio, new Vector3(c.x - 1f, 0.6f, c.z - 1.2f));
            Run(0.1f);
            // Within 0.1 s the spray has taken minusDuration once, and no more than one second
            // beyond it.
            Assert.InRange(spray.ItemDuration, spray.minusDuration, spray.minusDuration + 1f);
        }
        Run(0.1f);
        // The fly is gone and detached only when the auras are on.
        Assert.Equal(!auras, fly != null);
        Assert.Equal(!auras, cust.isLalatAttach);
        float price = Mathf.Floor(Menus.GetMenuMakananPrice(cust.chosenMenu.menuID));
        Until(() => pay != null, 25f, "the customer did not pay");
        // Without auras the cut is floored separately. Example: a price of 10000 with a 20% cut
        // gives 10000 - floor(2000) = 8000.
        Assert.Equal(auras ? price : price - Mathf.Floor(price * cut / 100f), pay.moneyAdded);
        // With the radio the rating gained is above its bonus alone; with the fly it is negative.
        if (auras) Assert.True(pay.ratingAdded > radio.customerBonusRating);
        else Assert.True(pay.ratingAdded < 0f);
        Run(0.1f);
        // In both cases the fly is gone after the payment and the spawn counter is back to 0.
        Assert.True(fly == null);
        Assert.Equal(0, Spawner.CurrLalatSpawned);
        Assert.Empty(Exceptions);
    }
}
