// Language, settings, main menu, pause / guidebook / HUD, anti-cheat ban and cheat panel.
using System.Linq;
using CodeStage.AntiCheat.Storage;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the login screen, main menu, settings, pause menu and cheat panel through inherited input
/// helpers. It checks the results on live objects, on the shared Data object and on the save read
/// back through Saved. Tests that need persistence change a value, save it, call Reopen and check
/// it again, so a value must reach the save before the restart. The punisher cases seed money and
/// stock with SaveAllData before starting a game, and the cheat cases tap panel buttons in a
/// running game and read the changed values.
/// </summary>
public class AccountsMenuTests : AccountsTest
{
    /// <summary>
    /// Parses the stored JSON fresh on each read, so it shows what was written under the "BaksoPC"
    /// key rather than what Data holds in memory.
    /// </summary>
    static OfflineDataManager.PlayerData_Storage Saved => JsonUtility.FromJson<OfflineDataManager.PlayerData_Storage>(ObscuredPrefs.Get("BaksoPC", ""));

    // Every bilingual text on screen shows the text of the given language.
    static void AssertTextsIn(Language language)
    {
        // Only texts with two differing entries are checked, because one whose entries are equal
        // would pass in either language.
        var texts = Object.FindObjectsOfType<TextMeshProUGUILanguage>().Where(t => t.stringText.Length == 2 && t.stringText[0] != t.stringText[1]).ToList();
        Assert.NotEmpty(texts);
        // (int)language is the index into stringText, so the enum's numeric value picks the entry.
        Assert.All(texts, t => Assert.Equal(t.stringText[(int)language], t.text));
    }

    [Fact]
    public void LoginScreenLanguageFollowsAndIsSavedAtSignIn()
    {
        Online();
        OpenLogin();
        Tap("Language");
        Assert.Equal(Language.Indonesia, Data.LanguageUsed);
        Assert.True(GameObject.Find("LanguageID").activeSelf);
        AssertTextsIn(Language.Indonesia);
        // The language is read from the save after NewAccount, when the new account's save has
        // been written.
        NewAccount();
        Assert.Equal((int)Language.Indonesia, Saved.languageUsed);
    }

    [Fact]
    public void SettingsChangeAndSurviveARestart()
    {
        OpenMainMenu();
        Tap("Settings");
        Tap("BgmDown");
        Tap("BgmDown");
        Tap("SfxDown");
        Tap("SensUp");
        Tap("Potato");
        Tap("Language");
        var settings = Object.FindObjectOfType<SettingsScript>();
        // Setting the slider directly overrides the SfxDown tap and checks that the slider's own
        // change also reaches Data.SFXVol.
        settings.sfxSlider.value = 0.4f;
        Assert.Equal("0.8 0.4 1.1 True", Show(Data.BGMVol, Data.SFXVol, Data.camSensitivity, Data.potatoOn));
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        AssertTextsIn(Language.Indonesia);
        Tap("CloseSettings");
        // Reopen restarts the program, so everything checked below has to come from the save.
        Reopen();

        OpenMainMenu();
        // The settings panel's controls are read here rather than Data, to show that the UI was
        // filled from the loaded values.
        settings = Object.FindObjectOfType<MainMenuScript>().settings;
        Assert.Equal("0.8 0.4 1.1 True", Show(settings.bgmSlider.value, settings.sfxSlider.value, settings.sensSlider.value, settings.potatoOn.activeSelf));
        Assert.Equal(Language.Indonesia, Data.LanguageUsed);
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        AssertTextsIn(Language.Indonesia);
    }

    /// <summary>
    /// Invariant culture keeps the decimal point a dot on any locale, and 0.## drops trailing zeros
    /// and float noise: 0.8000001 prints as 0.8 and 1 as 1.
    /// </summary>
    static string Show(float bgm, float sfx, float sens, bool potato) => System.FormattableString.Invariant($"{bgm:0.##} {sfx:0.##} {sens:0.##} {potato}");

    [Fact]
    public void GameSettingsReachThePlayerAndTheLights()
    {
        StartGame();
        Press(KeyCode.Escape);
        Tap("Settings");
        Tap("SensUp");
        Tap("Potato");
        // A range is used because the 1.1 sensitivity reaches RotationSpeed as a float that need
        // not equal 1.1 exactly.
        Assert.InRange(Game.playerFirstPersonController.RotationSpeed, 1.09f, 1.11f);
        Assert.Equal(LightShadows.Hard, Game.dayNightManager.directionalLight.shadows);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void DeleteSaveOnlyWhenConfirmed(bool confirm)
    {
        StartGame();
        Game.Money = 500f;
        Press(KeyCode.Escape);
        Tap("ToMainMenu");
        Run(1.5f);
        Assert.Equal(Scenes.MainMenu, Engine.ActiveScene);
        Tap("DeleteSave");
        Run(0.5f);
        // Cancel keeps the 500 written when leaving to the menu, and confirm leaves the save's
        // money at 0. The game loaded by Play must show the same value.
        Click(confirm ? "ConfirmDelete" : "CancelDelete");
        Assert.Equal(confirm ? 0f : 500f, (float)Saved.money);
        Tap("Play");
        Engine.RunUntil(() => Game != null && Game.IsFinishLoading, 5f);
        Assert.Equal(confirm ? 0f : 500f, (float)Game.Money);
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        OpenMainMenu();
        Tap("Quit");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void PauseGuidebookHudAndBackToMainMenuSaving()
    {
        StartGame();
        Game.Money = 2500f;
        Press(KeyCode.Escape);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Game.pauseMenu.gameObject.activeSelf);
        Assert.Equal("Lp" + TextFormat.CurrencyDigit(2500f), Game.pauseMenu.transform.Find("moneyText").GetComponent<TMPro.TMP_Text>().text);
        Tap("Resume");
        Run(0.5f);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Game.pauseMenu.gameObject.activeSelf);

        Press(KeyCode.Escape);
        Tap("Guidebook");
        Assert.Equal("1/2", Game.guidebookMenu.pageText.text);
        Tap("NextPage");
        Assert.Equal("2/2", Game.guidebookMenu.pageText.text);
        // From 2/2, NextPage wraps to page 1, and PrevPage then wraps back to page 2, so pages[1]
        // is the active one.
        Tap("NextPage");
        Assert.Equal("1/2", Game.guidebookMenu.pageText.text);
        Tap("PrevPage");
        Assert.True(Game.guidebookMenu.pages[1].activeSelf && !Game.guidebookMenu.pages[0].activeSelf);
        Press(KeyCode.Escape);
        Run(0.5f);
        Assert.False(Game.guidebookMenu.gameObject.activeSelf);

        // The first F1 hides every first-person object and UI element plus the popup layer, and
        // the second F1 shows them again.
        Press(KeyCode.F1);
        Assert.All(Game.firstPersonObjectsAndUI, o => Assert.False(o.activeSelf));
        Assert.False(PopupTextManager.Instance.gameObject.activeSelf);
        Press(KeyCode.F1);
        Assert.All(Game.firstPersonObjectsAndUI, o => Assert.True(o.activeSelf));

        // The hour is set just before leaving, so the saved currTime shows that going to the main
        // menu saves. The range allows the clock to move before the save.
        Game.dayNightManager.timeOfDay = 16f;
        Press(KeyCode.Escape);
        Tap("ToMainMenu");
        Assert.InRange((float)Saved.currTime, 16f, 16.1f);
        Run(1.5f);
        Assert.Equal((Scenes.MainMenu, 1f), (Engine.ActiveScene, Time.timeScale));
    }

    [Theory]
    [InlineData(999999999f, 0f, true)]
    [InlineData(5000f, 5000f, true)]
    [InlineData(5000f, 3100f, false)]   // the tier-3 cart (3000) topped up by a restock: what play reaches
    public void PunisherBansOverTheLimits(float money, float stock, bool banned)
    {
        OpenMainMenu();
        Data.money = money;
        Data.stockAmountList[0] = stock;
        // The punisher checks saved values, so they are written and the program reopened before
        // the game starts.
        Data.SaveAllData();
        Reopen();
        StartGame();
        Assert.Equal(banned, GameScene.Punisher.bannedPopUp.activeSelf);
        if (!banned) return;

        // Unlike the signed-in case below, BannedLogOut in this start leaves both the game scene
        // and the pop-up in place.
        Tap("BannedLogOut");
        Run(1f);
        Assert.Equal(Scenes.Game, Engine.ActiveScene);
        Assert.True(GameScene.Punisher.bannedPopUp.activeSelf);
    }

    [Fact]
    public void CheatingDuringPlayIsPunishedAndTheBannedSignedOut()
    {
        Online();
        OpenLogin();
        NewAccount();
        Tap("Play");
        Engine.RunUntil(() => Game != null && Game.IsFinishLoading, 5f);
        for (int i = 0; i < 10; i++) Tap("CheatMoney");
        // Ten seconds of play after the cheat taps give the punisher time to show its pop-up.
        Run(10f);
        Tap("BannedLogOut");
        Assert.Equal(Scenes.Login, Engine.ActiveScene);
        Assert.Null(FirebaseManager.Instance.User);
        Assert.Equal(0, PlayerPrefs.GetInt("method"));
    }

    [Fact]
    public void CheatPanelButtonsChangeWhatTheyName()
    {
        StartGame();
        float hour = Game.dayNightManager.timeOfDay;
        Tap("CheatMoney");
        Assert.Equal((100000000f, 1000, 100), ((float)Game.Money, (int)Game.SpecialToken, (int)Game.Gold));
        Tap("CheatTime");
        Assert.InRange(Game.dayNightManager.timeOfDay - hour, 1f, 1.1f);
        Tap("CheatRating");
        Assert.Equal(2f, (float)Game.Rating);
        Tap("CheatQuestProgress");
        Tap("CheatFinishQuest1");
        Assert.True(GameScene.Quests.GetQuestData("story0-1").isClaimed);
        Tap("CheatNPCProgress");
        Tap("CheatClaimNPC");
        Assert.True(GameScene.Quests.GetQuestData("Satpam1").isClaimed);
        Tap("CheatResetMoney");
        Assert.Equal((0f, 0, 0), ((float)Game.Money, (int)Game.SpecialToken, (int)Game.Gold));
        Assert.Equal(0f, (float)Saved.money);
    }
}
