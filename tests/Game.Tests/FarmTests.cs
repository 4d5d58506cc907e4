// Farming — a seed or the watering can given to a plot, growth while watered, F harvests; saved plots.
using BuildSystem;
using UnityEngine;
using Xunit;
using static GameScene;

/// <summary>
/// Farm plot tests. Each test starts the game and works the plot only through player input: E picks
/// an item up and F gives it to the plot or harvests. The tests then check the plot's State, its
/// saved Land record and the objects it turns on and off.
/// </summary>
public class FarmTests : GameTest
{
    /// <summary>
    /// The landSystem of the i-th entry in FarmLand. Index 0 is the plot most tests use; after a
    /// restart, indexes 0 and 1 carry the item IDs "land1-0" and "land1-1".
    /// </summary>
    static LandSystem Plot(int i = 0) => FarmLand.landGroupDatas[i].landSystem;

    /// <summary>
    /// Puts the body at the point with identity rotation, so the body faces world +Z. Face and Give
    /// place the player on the -Z side of a target, which only works because of this.
    /// </summary>
    static void Stand(Vector3 at)
    {
        PlayerBody.transform.position = at;
        PlayerBody.transform.rotation = Quaternion.identity;
    }

    // The player stands in front of the target and looks at it.
    static void Face(Component target)
    {
        var at = target.transform.position;
        // Standing 1.5 m on the -Z side of the target, the player faces it once Stand has set
        // identity rotation.
        Stand(at + new Vector3(0f, 0f, -1.5f));
        // Only the Player transform is turned, toward a point 0.15 m above the target's origin, so
        // the look ray meets the plot rather than passing under it.
        Player.transform.LookAt(at + new Vector3(0f, 0.15f, 0f));
        // The short run lets the interaction text catch up; the harvest check reads
        // interactionNameText right after Face.
        Run(0.1f);
    }

    // A new item put in front of the player, picked up with E, then F on the plot: the give action.
    static GameObject Give(BuildItem item, LandSystem plot)
    {
        // Every give starts from the same spot 8 m in front of FarmArea, whatever the previous
        // step left.
        Stand(FarmArea + new Vector3(0f, 0f, -8f));
        // Zeroing the local rotation makes cam.forward the body's forward (+Z), so the item
        // appears 1.2 m straight ahead of the view.
        Player.transform.localRotation = Quaternion.identity;
        var cam = Player.transform;
        var go = Object.Instantiate(item.Prefab, cam.position + cam.forward * 1.2f, Quaternion.identity, PickableItems);
        // Kinematic so the new item does not fall away before E is pressed.
        go.GetComponent<Rigidbody>().isKinematic = true;
        Run(0.1f);
        Press(KeyCode.E);
        Run(0.5f);
        // Proves the pickup happened; without it, a refused give and a failed pickup would look
        // the same afterwards.
        Assert.Same(Player.heldItemParent, go.transform.parent);
        Face(plot);
        Press(KeyCode.F);
        Run(0.1f);
        // A plot that takes the item destroys it, so callers test the result with == null, which
        // Unity's overloaded equality makes true for destroyed objects. A refused item comes back
        // still held.
        return go;
    }

    [Fact]
    public void ASeedWateredGrowsToTheCropThatFHarvests()
    {
        StartGame();
        var plot = Plot();
        Assert.True(plot.gameObject.activeInHierarchy);
        Assert.Equal(PlantState.Empty, plot.State);

        // The empty plot takes the seed, which is consumed, and moves to Plant20 with the seed's
        // ID recorded.
        Assert.True(Give(ChiliSeed, plot) == null);
        Assert.Equal(PlantState.Plant20, plot.State);
        Assert.Equal("cabai-seed", plot.Land.seedID);
        // At most three cans are given. Each round waits up to 5 s for the water to run out or the
        // plant to reach Plant100, and the loop stops early once it is grown.
        for (int i = 0; i < 3 && plot.State != PlantState.Plant100; i++)
        {
            Assert.True(Give(WateringCan, plot) == null);
            Engine.RunUntil(() => plot.Land.currentThrist <= 0f || plot.State == PlantState.Plant100, 5f, Frame);
        }
        Assert.Equal(PlantState.Plant100, plot.State);
        // The grown plot carries the raycast tag, so the player's look can target it for the
        // Harvest prompt.
        Assert.True(plot.CompareTag("InteractableRaycast"));

        // Stepping away and looking again makes the prompt be read from a fresh look at the grown
        // plot.
        Stand(FarmArea + new Vector3(0f, 0f, -8f));
        Run(0.5f);
        Face(plot);
        Assert.Equal("Harvest", Player.interactionNameText.text);
        Press(KeyCode.F);
        Run(0.1f);
        var crop = PickableItems.Find("cabai(Clone)");
        Assert.NotNull(crop);
        // The crop appears within 0.5 m of the plot's spawnResultPosition.
        Assert.True(Vector3.Distance(plot.spawnResultPosition.position, crop.position) < 0.5f);
        Assert.Equal(PlantState.Empty, plot.State);
        // Harvest resets both the state and the saved seed ID, so the plot can take a new seed.
        Assert.Equal("", plot.Land.seedID);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void ThePlantGrowsOnlyWhileItHasWaterAndStepsThroughItsStages()
    {
        StartGame();
        var plot = Plot();
        Give(ChiliSeed, plot);
        // Index 1 of this list is the model shown right after planting; index 5 is shown at full
        // growth.
        var model = plot.PlantItem.landModelList;
        Assert.True(model[1].activeSelf);
        Assert.True(plot.durationCanvas.activeSelf && plot.waterIcon.activeSelf && plot.tanamParticle.gameObject.activeSelf);
        Run(3f);
        // Without water the seed does not grow: after 3 s the duration is still exactly 0, and the
        // planting particle has turned off.
        Assert.Equal(0f, plot.Land.currentDuration);
        Assert.False(plot.tanamParticle.gameObject.activeSelf);

        Give(WateringCan, plot);
        Assert.Equal("Water with Watering Can", Player.interactionNameText.text);
        float thirst = plot.Land.currentThrist;
        // One can gives about 4 s of water. The lower bound of 3.7 allows for draining during the
        // 0.1 s run that follows F inside Give.
        Assert.InRange(thirst, 3.7f, 4f);
        Run(2f);
        // Water drains at one unit per second: after 2 s the thirst is 2 lower, within 0.05.
        Assert.InRange(plot.Land.currentThrist, thirst - 2.05f, thirst - 1.95f);
        // The thirst bar shows thirst out of 6, the seed's maximum; for example, a thirst of 2
        // gives a fill of 0.333.
        Assert.InRange(plot.thristBarIndicator.fillAmount * 6f, plot.Land.currentThrist - 0.05f, plot.Land.currentThrist + 0.05f);
        Run(3f);
        // Precision 1 means equal after rounding to one decimal place.
        Assert.Equal(0f, plot.Land.currentThrist, 1);
        float grown = plot.Land.currentDuration;
        // Growth matches the time spent watered: about 4 s of water gives a duration between 3.7
        // and 4.1.
        Assert.InRange(grown, 3.7f, 4.1f);
        // The duration bar shows duration out of 10; for example, 4 gives a fill of 0.4.
        Assert.InRange(plot.durationBarIndicator.fillAmount, grown / 10f - 0.01f, grown / 10f + 0.01f);
        Run(3f);
        // Once dry, the plant holds its duration exactly.
        Assert.Equal(grown, plot.Land.currentDuration);

        // Two cans at once fill it to the seed's most (6), not beyond.
        Give(WateringCan, plot);
        Give(WateringCan, plot);
        // About 4 + 4 is capped at 6. The lower bound of 5.5 allows for draining during the two
        // give sequences.
        Assert.InRange(plot.Land.currentThrist, 5.5f, 6f);
        // Growth resumes from about 4 of 10, so the 7 s limit covers the remaining 6 or so.
        Engine.RunUntil(() => plot.State == PlantState.Plant100, 7f, Frame);
        Assert.Equal(PlantState.Plant100, plot.State);
        // At full growth the final model replaces the one before it, and the duration canvas
        // hides.
        Assert.True(model[5].activeSelf && !model[4].activeSelf);
        Assert.False(plot.durationCanvas.activeSelf);
    }

    [Fact]
    public void APlotRefusesWhatItsStateDoesNotTakeAndALockedPlotIsClosedUntilBought()
    {
        StartGame();
        var plot = Plot();
        var can = Give(WateringCan, plot);
        // An empty plot refuses the can, which is still held after F.
        Assert.True(can != null && can.transform.parent == Player.heldItemParent);
        Assert.Equal(PlantState.Empty, plot.State);
        // Clears the hand before the next Give picks up a new item.
        Object.Destroy(can);
        Run(0.1f);

        Give(TomatoSeed, plot);
        // A seeded plot refuses a second seed: the chili seed stays held and the tomato seed
        // remains planted.
        var seed = Give(ChiliSeed, plot);
        Assert.True(seed != null && seed.transform.parent == Player.heldItemParent);
        Assert.Equal("tomat-seed", plot.Land.seedID);
        // plantSystems[1] is the visual the tomato seed turns on; index 0 stays off.
        Assert.True(plot.plantSystems[1].gameObject.activeSelf && !plot.plantSystems[0].gameObject.activeSelf);

        var locked = FarmLand2.landGroupDatas[0].landSystem;
        // The first plot of FarmLand2 starts inactive.
        Assert.False(locked.gameObject.activeInHierarchy);
        Object.Destroy(seed);
        Run(0.1f);
        // F on the inactive plot has no effect: the seed stays held and the plot stays Empty.
        Assert.True(Give(ChiliSeed, locked) != null);
        Assert.Equal(PlantState.Empty, locked.State);
        // Removes the refused seed, which is the held item parent's first child.
        Object.Destroy(Player.heldItemParent.GetChild(0).gameObject);
        Run(0.1f);

        // Buying the "landUnlock-2" upgrade through the shop test helper activates the locked
        // plot.
        ShopUpgradeTests.Buy("landUnlock-2");
        Assert.True(locked.gameObject.activeInHierarchy);
        Assert.True(Give(ChiliSeed, locked) == null);
        Assert.Equal(PlantState.Plant20, locked.State);
        // The unlocked plot saves under its own item ID, "land2-0".
        Assert.Equal("land2-0", locked.Land.itemID);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void PlotsAreSavedAndComeBackGrowingAfterARestart()
    {
        StartGame();
        Give(ChiliSeed, Plot(0));
        Give(WateringCan, Plot(0));
        // Plot 0 grows for 2 s on its water; plot 1 gets a seed but no water.
        Run(2f);
        Give(TomatoSeed, Plot(1));
        // Values taken just before the restart. Growth and draining go on while quitting and
        // starting, so they only move one way afterwards.
        float grown = Plot(0).Land.currentDuration, thirst = Plot(0).Land.currentThrist;

        // Restart quits, which saves, then starts a new engine on the same save folder.
        Restart();

        var chili = Plot(0).Land;
        // The state is saved as an int, so it is cast for the tuple comparison.
        Assert.Equal(("land1-0", "cabai-seed", (int)PlantState.Plant20), (chili.itemID, chili.seedID, chili.currentState));
        // Duration may have grown, and thirst dropped, by at most 0.3 across the restart.
        Assert.InRange(chili.currentDuration, grown, grown + 0.3f);
        Assert.InRange(chili.currentThrist, thirst - 0.3f, thirst);
        // The reloaded plot shows the same stage model as before.
        Assert.True(Plot(0).plantSystems[0].landModelList[1].activeSelf);
        grown = chili.currentDuration;
        Run(1f);
        // The reloaded plot keeps growing at one unit per second while its water lasts.
        Assert.InRange(chili.currentDuration, grown + 0.95f, grown + 1.05f);

        var tomato = Plot(1);
        // The unwatered tomato plot comes back with zero thirst.
        Assert.Equal(("land1-1", "tomat-seed", 0f), (tomato.Land.itemID, tomato.Land.seedID, tomato.Land.currentThrist));
        Assert.True(tomato.plantSystems[1].gameObject.activeSelf);
    }
}
