// The player's look, pick up, hotbar, place, throw, and the held items in the save.
using System.Linq;
using UnityEngine;
using Xunit;

// The player in the storeroom of GameScene.PlayerWorld: a shelf of items ahead, one a metre to the left of the other.
public abstract class PlayerTest : GameTest
{
    protected static PlayerScript Player => GameScene.Player;
    protected static InventoryScript Inventory => GameScene.Player.inventoryScript;
    protected static GameObject Item(int i) => GameScene.ShelfItems[i];

    // Puts the player `along` metres down the shelf (in front of item `along`), turned and looking as the mouse does.
    protected static void Stand(float along, float yaw = 0f, float pitch = 0f)
    {
        // The shelf runs along -x from StoreroomStand, so item i stands i metres to the left. Yaw
        // turns the body and pitch turns only the camera, matching how mouse look is split between
        // them.
        GameScene.PlayerBody.transform.position = GameScene.StoreroomStand + new Vector3(-along, 0f, 0f);
        GameScene.PlayerBody.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
        Player.transform.localRotation = Quaternion.Euler(pitch, 0f, 0f);
        // A short run lets the aim ray and the name label catch up before the caller asserts.
        Run(0.1f);
    }

    protected static void PressAndWait(KeyCode key)
    {
        Press(key);
        // Half a second lets the pick up, place or slot switch settle before anything is checked.
        Run(0.5f);
    }

    protected static void PickUp(int i)
    {
        Stand(i);
        PressAndWait(KeyCode.E);
    }

    protected static void Scroll(float value)
    {
        // The wheel value is held for a single frame, as one notch. The rest of the run lets the
        // switch settle.
        Engine.SetAxis("Mouse ScrollWheel", value);
        Engine.Step(Frame);
        Run(0.5f);
    }
}

public class PlayerItemTests : PlayerTest
{
    /// <summary>
    /// Gives null for an empty slot, through the ?. on the hand item.
    /// </summary>
    static string HandItemID(int slot) => Inventory.handItems[slot]?.GetComponent<PickablesScript>().itemToPlace.itemID;

    // Every item in the scene, lying about or in the hand, by id (the unsaved newspaper left out).
    static string Items() => string.Join(",", Object.FindObjectsOfType<PickablesScript>(true).Select(p => p.itemToPlace.itemID).Where(id => id != "koran").OrderBy(id => id));

    [Fact]
    public void AimedItemShowsItsNameAndEPicksItUpIntoTheHotbar()
    {
        StartGame();
        // Item 1 is aimed at first, so the label is seen to follow the aim rather than keep the
        // first name shown.
        Stand(1);
        Assert.Equal("Bucket", Player.itemNameText.text);
        Stand(0);
        Assert.Equal("Wooden Crate", Player.itemNameText.text);
        Assert.True(Player.itemNameText.gameObject.activeSelf);
        Assert.Equal(Color.green, Player.crosshair.color);

        PressAndWait(KeyCode.E);

        Assert.Same(Item(0), Inventory.handItems[0]);
        Assert.Same(Player.heldItemParent, Item(0).transform.parent);
        // While held, the item sits on the non-collision layer. Placing it puts it back on the
        // pickables layer, as the next test checks.
        Assert.Equal(Scenes.NonCollisionLayer, Item(0).layer);
        Assert.Same(Item(0).GetComponent<PickablesScript>().itemToPlace.UiPicture, Inventory.hotbarButtons[0].itemImage.sprite);
        Assert.Equal(Color.white, Inventory.hotbarButtons[0].buttonBG.color);
        Assert.False(Player.itemNameText.gameObject.activeSelf);

        // A vendor's stall: its "Buy" label, and the balance of the currency it takes.
        var stall = GameObject.Find("BoxVendor");
        GameScene.PlayerBody.transform.position = GameScene.Stand(stall);
        GameScene.PlayerBody.transform.rotation = Quaternion.identity;
        Run(0.5f);
        Assert.Equal("Buy Box", Player.interactionNameText.text);
        Assert.True(Player.moneyDisplay.moneyDisplay.activeSelf);
        Assert.False(Player.moneyDisplay.tokenDisplay.activeSelf);
        Assert.Equal(Vector3.one, Player.moneyDisplay.anim.transform.localScale);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void KeysSwitchTheHeldItemAndItIsPlacedWhereAimedOrThrown()
    {
        StartGame();
        PickUp(0);
        PressAndWait(KeyCode.Alpha2);
        Assert.Equal(1, Inventory.CurrSelectedItemIdx);
        Assert.Equal(Color.white, Inventory.hotbarButtons[1].buttonBG.color);
        Assert.NotEqual(Color.white, Inventory.hotbarButtons[0].buttonBG.color);
        Assert.False(Item(0).activeSelf);

        PickUp(1);
        Assert.Same(Item(1), Inventory.handItems[1]);
        PressAndWait(KeyCode.Alpha1);
        Assert.True(Item(0).activeSelf);
        Assert.False(Item(1).activeSelf);

        // Turn round and look 45 degrees down: the ray from the eyes (1.6 m) meets the floor 1.6 m ahead.
        Stand(0, 180f, 45f);
        PressAndWait(KeyCode.E);
        Assert.Null(Inventory.handItems[0]);
        Assert.Null(Inventory.hotbarButtons[0].itemImage.sprite);
        Assert.Same(GameScene.PickableItems, Item(0).transform.parent);
        // Looking 45 degrees down, tan 45 = 1, so from 1.6 m eye height the ray meets the floor
        // 1.6 m ahead. Facing 180 degrees, that is -z. The 1 cm allows for float error.
        Assert.True(Vector3.Distance(GameScene.StoreroomStand + new Vector3(0f, 0f, -1.6f), Item(0).transform.position) < 0.01f,
            "placed at " + Item(0).transform.position);
        Assert.Equal(Scenes.PickablesLayer, Item(0).layer);

        PressAndWait(KeyCode.Alpha2);
        Assert.True(Item(1).activeSelf);
        // Thrown half turned and looking 35 degrees down, it comes down past the player's body onto the floor.
        Stand(0, 225f, 35f);
        // There is no built-in wait here: the throw needs a longer run to land.
        Press(KeyCode.G);
        Run(1.5f);
        Assert.Null(Inventory.handItems[1]);
        Assert.Same(GameScene.PickableItems, Item(1).transform.parent);
        var thrown = Item(1).GetComponent<Collider>().bounds;
        // The item landed more than 0.5 m behind the stand, with its lowest point within 1 cm of
        // the floor at y 0.
        Assert.True(thrown.center.z < GameScene.StoreroomStand.z - 0.5f && Mathf.Abs(thrown.min.y) < 0.01f, "thrown to " + thrown);
        Assert.Empty(Exceptions);
    }

    [Theory]
    [InlineData(90f, 0f)]   // facing the wall 0.7 m away
    [InlineData(180f, 70f)] // looking down more than 60 degrees
    public void ThrowIsRefusedTooCloseToAWallOrLookingDown(float yaw, float pitch)
    {
        StartGame();
        PickUp(0);
        // The player turns again after the pick up. A refused throw leaves the item in slot 0 and
        // under heldItemParent.
        Stand(0, yaw, pitch);
        PressAndWait(KeyCode.G);
        Assert.Same(Item(0), Inventory.handItems[0]);
        Assert.Same(Player.heldItemParent, Item(0).transform.parent);
    }

    [Fact]
    public void OnlyTheFiveUsableSlotsAreReachedAndTheWheelWrapsRound()
    {
        StartGame();
        PickUp(0);
        // Slot 6 exists, but its button is hidden, so Alpha6 changes nothing.
        PressAndWait(KeyCode.Alpha6);
        Assert.Equal(0, Inventory.CurrSelectedItemIdx);
        Assert.False(Inventory.hotbarButtons[5].gameObject.activeSelf);
        Assert.True(Item(0).activeSelf);

        // Scrolling up from slot 0 wraps to slot 4, the last usable slot. Scrolling down wraps
        // back to 0.
        Scroll(1f);
        Assert.Equal(4, Inventory.CurrSelectedItemIdx);
        Assert.False(Item(0).activeSelf);
        Scroll(-1f);
        Assert.Equal(0, Inventory.CurrSelectedItemIdx);
        Assert.True(Item(0).activeSelf);
    }

    [Fact]
    public void WithEverySlotFullESetsTheHeldItemDownInsteadOfTakingASixth()
    {
        StartGame();
        for (int i = 0; i < 5; i++)
        {
            // Alpha1 + i selects slot i before each pick up, so every item gets its own slot. Slot
            // 0 is already selected at the start.
            if (i > 0) PressAndWait(KeyCode.Alpha1 + i);
            PickUp(i);
        }
        Assert.All(Enumerable.Range(0, 5), i => Assert.Same(Item(i), Inventory.handItems[i]));

        // With all five slots full, E does not take item 5. The slot 4 item is set down into
        // PickableItems and its slot is emptied.
        Stand(5);
        PressAndWait(KeyCode.E);
        Assert.DoesNotContain(Item(5), Inventory.handItems);
        Assert.NotSame(Player.heldItemParent, Item(5).transform.parent);
        Assert.Null(Inventory.handItems[4]);
        Assert.Same(GameScene.PickableItems, Item(4).transform.parent);
    }

    [Fact]
    public void HeldItemsComeBackAfterARestartExceptTheUnsavedOnes()
    {
        StartGame();
        PickUp(0);
        // Slot 2 is selected so the unsaved newspaper goes there. After the restart that slot must
        // be empty.
        PressAndWait(KeyCode.Alpha3);
        PickUp(5); // the newspaper is NoSave
        // The set is taken before the restart, so items coming from both the save and the level
        // layout would show as duplicates.
        string items = Items();

        Restart();
        Run(0.5f);
        Assert.Equal(items, Items());   // the level's items, laid out for the new game, come back once from the save
        Assert.Same(GameScene.PickableItems, Item(5).transform.parent);   // the unsaved newspaper is laid out again

        Assert.Equal("kotak-kayu", HandItemID(0));
        Assert.Null(Inventory.handItems[2]);
        // After the restart the selection is back on slot 0.
        Assert.Equal(0, Inventory.CurrSelectedItemIdx);
        Assert.True(Inventory.handItems[0].activeSelf);
        Assert.Same(Player.heldItemParent, Inventory.handItems[0].transform.parent);
        Assert.Equal("kotak-kayu", Inventory.hotbarButtons[0].itemImage.sprite.name);

        var crate = Inventory.handItems[0];
        Stand(0, 180f, 0f);
        // Throwing the restored crate puts it back into PickableItems, so it works as a held item
        // again.
        PressAndWait(KeyCode.G);
        Assert.Same(GameScene.PickableItems, crate.transform.parent);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void HeldDlcItemComesBackOnlyWhileTheDlcIsOwned(bool ownedAtRestart)
    {
        // Ownership is set before StartGame, so the lamp can be picked up in the first session.
        Steamworks.SteamApps.SetDlcInstalled(GameScene.GoldenLampDlc, true);
        StartGame();
        // The owned DLC's lamp is put on the shelf's end (the delivery is the test's own).
        var lamp = Object.Instantiate(GameScene.GoldenLamp.Prefab, GameScene.PickableItems);
        lamp.transform.position = GameScene.StoreroomStand + new Vector3(-5.8f, 1.3f, 1.5f);
        Stand(5.8f);
        PressAndWait(KeyCode.E);
        Assert.Same(lamp, Inventory.handItems[0]);

        // The engine is rebuilt on the same DataFolder, so the second StartGame reads what the
        // first session left there.
        Engine.Quit();
        Assert.Empty(Exceptions);
        Engine.Reset();
        Engine.DataPath = DataFolder;
        Scenes.Register();
        // In the false case ownership is not set again after the reset.
        if (ownedAtRestart) Steamworks.SteamApps.SetDlcInstalled(GameScene.GoldenLampDlc, true);
        StartGame();
        Run(0.5f);

        Assert.Equal(ownedAtRestart ? "lampu-emas" : null, HandItemID(0));
        // There is one SteamDLCItemChecker for the restored lamp, and none when the lamp is not
        // restored.
        Assert.Equal(ownedAtRestart ? 1 : 0, Object.FindObjectsOfType<SteamDLCItemChecker>().Length);
    }
}
