// The start with a saved game, save and load across a restart, legacy-save compensation.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks that state written through Data and SaveAllData comes back after Reopen or Restart, both
/// in the running game and in the stored JSON read with Saved. Tests either seed Data from the main
/// menu and then start the game, or change the running game and restart it. Either way, every value
/// must be set before the restart for the check after it to mean anything. The round-trip test
/// turns the whole save into text with Fields and Text and compares it across a reload, and the
/// compensation theory plants a legacy key and checks how often the offer appears.
/// </summary>
public class AccountsSaveTests : AccountsTest
{
    static OfflineDataManager.PlayerData_Storage Saved => JsonUtility.FromJson<OfflineDataManager.PlayerData_Storage>(ObscuredPrefs.Get("BaksoPC", ""));

    [Fact]
    public void SavedGameComesBackAtStart()
    {
        OpenMainMenu();
        Data.money = 777f;
        Data.currTime = 13.5f;
        Data.baksoObjectList.Add(new OfflineDataManager.Bakso_Object("pot-bunga", new Vector3(4f, 0.5f, 6f), Quaternion.Euler(0f, 90f, 0f)));
        Data.handObjectList.Add(new OfflineDataManager.Hand_Object("kursi-1", ""));
        Data.SaveAllData();
        // Reopen drops the in-memory state, so the game started next has to load these values from
        // the save.
        Reopen();

        StartGame();
        Assert.Equal(777f, (float)Game.Money);
        // A range is used because the clock runs on between the load and this check.
        Assert.InRange(Game.dayNightManager.timeOfDay, 13.5f, 13.6f);
        var pot = GameScene.PickableItems.GetComponentsInChildren<PickablesScript>().Single(p => p.itemToPlace.itemID == "pot-bunga");
        Assert.Equal(new Vector3(4f, 0.5f, 6f), pot.transform.position);
        Assert.Equal("kursi-1", GameScene.Player.inventoryScript.handItems[0].GetComponent<PickablesScript>().itemToPlace.itemID);
    }

    [Fact]
    public void GameSceneSaveComesBackAfterRestart()
    {
        StartGame();
        Game.SpecialToken = 12;
        Game.Gold = 4;
        Game.Rating = 2.5f;
        GameScene.Quests.StartQuest("Satpam1");
        // The table goes under PickableItems and the chair under the held item parent, which are
        // the places the checks after the restart look in.
        var table = UnityEngine.Object.Instantiate(GameScene.Data.GetBuildItemPrefab("meja-1").Prefab, GameScene.PickableItems);
        table.transform.position = new Vector3(5f, 0.5f, 5f);
        var chair = UnityEngine.Object.Instantiate(GameScene.Data.GetBuildItemPrefab("kursi-1").Prefab, GameScene.Player.heldItemParent);
        GameScene.Player.inventoryScript.AssignCurrentlyHeldItem(chair);
        GameScene.Cart.baksoStocks[1].currStockAmount = 7f;
        GameScene.Cart.currGasAmount = 33f;
        GameScene.Stats.AddSkill("cook-2");
        Game.satpamScript.timerPay = 123f;
        Game.robotDrinkScript.RobotData.currentBatteryDuration = 42f;
        GameScene.ShopWall.appliedColorPaintID = "cat-merah";
        SceneInstance<PaintGerobakManager>.Instance.GerobakPaintID = "cat-biru";
        GameScene.Shop.shopUIContainer[0].shopStocks[0].stockAmount = 3;
        Data.BGMVol = 0.25f;
        // The DLC is marked installed, added to the checker's ids and loaded, so it reaches
        // Data.claimedDLCList before the save.
        Steamworks.SteamApps.SetDlcInstalled(3000001, true);
        SceneInstance<SteamDLCChecker>.Instance.dlcAppIDs.Add(3000001);
        SceneInstance<SteamDLCChecker>.Instance.LoadClaimedDLC();
        Game.dayNightManager.timeOfDay = 15f;
        Game.Money = 1500f;

        // Everything asserted below is read from the reloaded game.
        Restart();
        Assert.Equal((1500f, 12, 4, 2.5f), ((float)Game.Money, (int)Game.SpecialToken, (int)Game.Gold, (float)Game.Rating));
        Assert.True(GameScene.Quests.IsQuestStarted("Satpam1"));
        Assert.Contains(GameScene.PickableItems.GetComponentsInChildren<PickablesScript>(), p => p.itemToPlace.itemID == "meja-1" && Vector3.Distance(p.transform.position, new Vector3(5f, 0.5f, 5f)) < 0.1f);
        Assert.Equal("kursi-1", GameScene.Player.inventoryScript.handItems[0].GetComponent<PickablesScript>().itemToPlace.itemID);
        Assert.Equal((7f, 33f), (GameScene.Cart.baksoStocks[1].currStockAmount, GameScene.Cart.currGasAmount));
        Assert.Contains("cook-2", GameScene.Stats.listSkills);
        Assert.Equal(123f, Game.satpamScript.timerPay);
        Assert.Equal(42f, Game.robotDrinkScript.RobotData.currentBatteryDuration);
        Assert.Equal("cat-merah", GameScene.ShopWall.appliedColorPaintID);
        Assert.Equal("cat-biru", SceneInstance<PaintGerobakManager>.Instance.GerobakPaintID);
        Assert.Equal(3, GameScene.Shop.shopUIContainer[0].shopStocks[0].stockAmount);
        Assert.Equal(0.25f, Data.BGMVol);
        Assert.Equal(new uint[] { 3000001 }, Data.claimedDLCList.Select(id => (uint)id));
        Assert.InRange(Game.dayNightManager.timeOfDay, 15f, 15.1f);
    }

    // JsonUtility and the obscured types carry every field of the save: filled with non-default values, saved,
    // loaded by the next run of the program and saved again, each field reads the same.
    [Fact]
    public void EveryFieldOfTheSaveRoundTrips()
    {
        OpenMainMenu();
        var d = Data;
        d.claimedDLCList.Add(3000001);
        (d.money, d.rating, d.totalNotSleep, d.isIncreamentNotSleep) = (1234.5f, 2.5f, 3, true);
        d.baksoObjectList.Add(new OfflineDataManager.Bakso_Object("pot-bunga", "isActive", 9.5f, new Vector3(1f, 2f, 3f), new Quaternion(0f, 0.6f, 0f, 0.8f)));
        d.questDataList.Add(new OfflineDataManager.Quest_Data("Satpam1", 2, true));
        d.wallPaintDataList.Add(new OfflineDataManager.Wall_Paint_Data("wall-toko", "cat-merah", "tex-bata"));
        d.gerobakPaintData = new OfflineDataManager.Gerobak_Paint_Data("cat-biru");
        d.handObjectList.Add(new OfflineDataManager.Hand_Object("kursi-1", 4.5f));
        d.skillList.Add("cook-2");
        d.posterList.Add("poster-1");
        d.paintCanList.Add("cat-merah");
        d.stockAmountList[2] = 8f;
        d.gasAmount = 44f;
        d.menuMakananList.Add(new OfflineDataManager.MenuMakananObject("menu-2", false));
        d.timeKaryawanList.Add(new OfflineDataManager.TimeKaryawan("satpam", 55f));
        d.landDataList.Add(new Land("land-1", "seed-cabai", 2, 30f, 0.5f));
        d.robotData = new RobotData { currentBatteryDuration = 5f, currentDrink = 2f, currentState = 1, drinkItems = new[] { new DrinkItem { id = "es-teh", totalDrink = 3 } } };
        (d.BGMVol, d.SFXVol, d.potatoOn, d.camSensitivity, d.currTime, d.LanguageUsed) = (0.2f, 0.3f, true, 1.7f, 19.25f, Language.Indonesia);
        (d.specialToken, d.gold, d.gachaKey, d.email, d.shortID, d.compensation, d.gerobakThiefSpawned) = (6, 7, 8, "budi@bakso.id", "abcxyz", "given", true);
        d.repeatableQuestList.Add(new OfflineDataManager.RepeatableQuestData(1, 2));
        d.saveShopStockList.Add(new OfflineDataManager.SaveShopStock("kotak", 4));
        d.SaveAllData();
        // Captured before Reopen, because Saved reads the stored string, which the next run
        // overwrites when it saves.
        var first = Fields(Saved);
        Reopen();

        OpenMainMenu();
        // Saving with no change turns what was loaded straight back into the stored text.
        Data.SaveAllData();
        Assert.Equal(first, Fields(Saved));
        // Lists the fields still at a default-looking value (empty, 0, False or []). Only bgmOn
        // and sfxOn may be, so any field the setup above left unset fails here.
        Assert.Equal(new[] { "bgmOn=False", "sfxOn=False" }, first.Where(f => f.EndsWith("=") || f.EndsWith("=0") || f.EndsWith("=False") || f.EndsWith("=[]")));
    }

    // Each field of the save as "name=value", obscured values decrypted, lists and nested objects spelled out.
    static string[] Fields(object storage) => storage.GetType().GetFields().Select(f => f.Name + "=" + Text(f.GetValue(storage))).ToArray();

    /// <summary>
    /// The order of cases matters, since a string is enumerable and would otherwise print as its
    /// characters. Lists recurse, so two strings a and b print as [a;b]. IFormattable numbers use
    /// the invariant culture, obscured and primitive values go through Convert.ToString, and any
    /// other object prints as {field:value,...} recursively. Null prints as nothing, so a null
    /// field reads "name=" and is caught by the default check.
    /// </summary>
    static string Text(object v) => v switch
    {
        null => "",
        string s => s,
        IEnumerable list => "[" + string.Join(";", list.Cast<object>().Select(Text)) + "]",
        IFormattable n => n.ToString(null, CultureInfo.InvariantCulture),
        _ when v.GetType().Namespace == typeof(ObscuredInt).Namespace || v.GetType().IsPrimitive => Convert.ToString(v, CultureInfo.InvariantCulture),
        _ => "{" + string.Join(",", v.GetType().GetFields().Select(f => f.Name + ":" + Text(f.GetValue(v)))) + "}",
    };

    [Theory]
    [InlineData("Bakso", true)]
    [InlineData("Bakso2", true)]
    [InlineData(null, false)]
    public void CompensationOnlyForALegacySaveAndOnce(string legacyKey, bool offered)
    {
        OpenMainMenu();
        // Gold 9 marks an untouched save: without an offer it stays 9, and accepting the offer
        // leaves money at 5000000 and gold at 0.
        Data.gold = 9;
        Data.SaveAllData();
        if (legacyKey != null) ObscuredPrefs.Set(legacyKey, "{\"money\":10}");
        Reopen();

        OpenMainMenu();
        // Click returns whether the button could be clicked, so this also checks that no offer
        // appears without a legacy key.
        Assert.Equal(offered, Click("GetCompensation"));
        Assert.Equal(offered ? (5000000f, 0) : (0f, 9), ((float)Saved.money, (int)Saved.gold));
        // A second reopen checks that the offer does not return and that the compensated money was
        // saved.
        Reopen();

        OpenMainMenu();
        // GameObject.Find finds only active objects, so a missing result counts as the pop-up not
        // being shown.
        Assert.False(GameObject.Find("CompensationPopUp")?.activeInHierarchy ?? false);
        Assert.Equal(offered ? 5000000f : 0f, (float)Data.money);
    }
}
