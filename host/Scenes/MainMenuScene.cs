// The PC build's first scene — the managers that live across scenes, and the main menu with its settings.
using System.Collections.Generic;
using UnityEngine;

public static class MainMenuScene
{
    /// <summary>
    /// Managers turns each name in these two arrays into an AudioData holding the clip Kit.Clip
    /// returns for that same name. Adding a sound therefore means adding its name here and
    /// providing a clip of that name.
    /// </summary>
    public static readonly string[] BgmNames = { "bgmHome", "bgm", "nightambience" };
    public static readonly string[] SfxNames =
    {
        "cash", "duck", "CasinoMedium", "receiveMoney", "punchHit", "place", "drama", "drama2", "slotSpin", "slotLever",
        "slotStop", "fart", "buttonClickPixel", "basketcheer1", "basketcheer3", "Celebration", "winArcade", "throw",
        "tabletOpen", "tabletClose", "questInteract", "questFinish", "punchSwing1", "pickup", "loseHeart",
        "gameOverArcade", "flySquashed", "drumRoll", "crateAirDrop", "card2", "Notification"
    };

    public static void Build()
    {
        // Managers(true) marks OfflineDataManager as the PC build. The settings panel is built
        // before the menu so it can be handed to MainMenuScript.
        Managers(true);

        var canvas = Kit.Make<Canvas>("Canvas", null).transform;
        var settings = SettingsPanel(canvas);
        var menuObj = Kit.Ui("MainMenu", canvas);
        // Play leads to the game scene through this SceneChanger, which sits on the menu object
        // itself.
        Kit.Add<SceneChanger>(menuObj, s => s.sceneName = Scenes.Game);
        // The confirmation panel is created before MainMenuScript so it can be written into the
        // private field _confirmationPanel by name. That string must keep matching the field in
        // MainMenuScript.
        var confirm = Kit.Panel("DeleteConfirmation", canvas);
        var menu = Kit.Add<MainMenuScript>(menuObj, m =>
        {
            m.settings = settings;
            m.versionText = Kit.AddText("Version", menuObj.transform);
            Kit.Set(m, "_confirmationPanel", new[] { confirm });
            m.hapusData = Kit.Ui("DeleteSaveHolder", menuObj.transform);
        });
        var t = menuObj.transform;
        // The buttons are bound after Kit.Add returns the MainMenuScript, so each delegate targets
        // that instance.
        LoginScene.Label(Kit.AddButton("Play", t, menu.PlayGame), "Play", "Main");
        LoginScene.Label(Kit.AddButton("Settings", t, menu.OpenSettings), "Settings", "Pengaturan");
        var quit = Kit.AddButton("Quit", t, menu.QuitGame);
        LoginScene.Label(quit, "Quit", "Keluar");
        // ExitButton is also set by field name, and it receives the quit button's GameObject
        // rather than the Button.
        Kit.Set(menu, "ExitButton", quit.gameObject);
        // DeleteSave sits under the hapusData holder, not the menu root. It shows the confirmation
        // panel and then calls OpenMenu.
        LoginScene.Label(Kit.AddButton("DeleteSave", menu.hapusData.transform, () =>
        {
            confirm.gameObject.SetActive(true);
            menu.OpenMenu();
        }), "Delete save", "Hapus data");
        // Confirming deletes the data and then closes the menu, while Cancel only closes it.
        Kit.AddButton("ConfirmDelete", confirm.transform, () =>
        {
            menu.ConfirmDeleteData();
            menu.CloseMenu();
        });
        Kit.AddButton("CancelDelete", confirm.transform, menu.CloseMenu);
        menu.logoutBtn = Kit.AddButton("Logout", t, menu.LogOut).gameObject;

        // Build itself never creates a FirebaseManager, so the promo panel appears only when an
        // earlier scene left one alive.
        if (FirebaseManager.Instance != null) PromoPanel(canvas);

        // The compensation popup starts inactive, and its caption offers 5,000,000 Lp in both
        // languages.
        var compensation = Kit.Make<Compensation>("Compensation", canvas, c => c.popUpCompensation = Kit.Ui("CompensationPopUp", c.transform, false));
        var popup = compensation.popUpCompensation.transform;
        Kit.AddText("CompensationText", popup, "Your old save is gone: take 5,000,000 Lp to start again", "Data lamamu hilang: ambil 5.000.000 Lp untuk mulai lagi");
        Kit.AddButton("GetCompensation", popup, compensation.GetCompensation);
    }

    // The mobile build's main menu (reached through the login, whose FirebaseManager stays across scenes) shows the promo
    // images the server lists, paged with next and previous; the list is asked for as the menu opens.
    static void PromoPanel(Transform canvas)
    {
        var panel = Kit.Ui("PromoPanel", canvas).transform;
        // ImageLoader draws into a RawImage added to a PromoImage child. Next and previous page
        // through the images with ChangeImage(true) and ChangeImage(false).
        var loader = Kit.Add<ImageLoader>(panel.gameObject, l => l.myRawImage = Kit.Ui("PromoImage", panel).AddComponent<UnityEngine.UI.RawImage>());
        Kit.AddButton("PromoNext", panel, () => loader.ChangeImage(true));
        Kit.AddButton("PromoPrevious", panel, () => loader.ChangeImage(false));
        // The image list is requested only after the loader and its buttons exist.
        FirebaseManager.Instance.GetImageDataFromServer();
    }

    // The managers a first scene holds; they keep themselves across scenes (Singleton: DontDestroyOnLoad).
    public static void Managers(bool buildForPC)
    {
        Kit.Make<OfflineDataManager>("OfflineDataManager", null, m =>
        {
            m.buildForPC = buildForPC;
            // OfflineDataManager gets a timeOut of 15 in both builds; only buildForPC differs
            // between them.
            m.timeOut = 15f;
        });

        var audio = Kit.Make<AudioManager>("AudioManager", null);
        // AudioManager gets exactly one music source and one effects source, the second added to
        // its sfxSources list.
        audio.bgmSource = audio.gameObject.AddComponent<AudioSource>();
        audio.sfxSources.Add(audio.gameObject.AddComponent<AudioSource>());
        foreach (var n in BgmNames) audio.bgmDatas.Add(new AudioData(n, Kit.Clip(n)));
        foreach (var n in SfxNames) audio.sfxDatas.Add(new AudioData(n, Kit.Clip(n)));

        Kit.Make<UIUtilityManager>("UIUtilityManager", null, u =>
        {
            // The fade overlay starts inactive with alpha 0, and the loader screen also starts
            // hidden, with its text under it.
            u.fadeCanvasGroup = Kit.Ui("Fade", u.transform, false).AddComponent<CanvasGroup>();
            u.fadeCanvasGroup.alpha = 0f;
            u.loaderScreen = Kit.Ui("Loader", u.transform, false);
            u.loaderText = Kit.AddText("LoaderText", u.loaderScreen.transform);
        });

        Kit.Make<PopupTextManager>("PopupTextManager", null, p =>
        {
            p.popupTextParent = Kit.Ui("Popups", p.transform).transform;
            // Both private lists are set by field name, with one background sprite and two
            // prefabs, one each for the TOP and LEFT popup names.
            Kit.Set(p, "_backgroundSprites", new[] { Kit.Sprite("RedBackground") });
            Kit.Set(p, "_prePopupTextPrefab", new List<BasePopupTextPrefab>
            {
                PopupPrefab(PopupTextManager.TOP_POP_UP), PopupPrefab(PopupTextManager.LEFT_POP_UP)
            });
        });

        Kit.Make<UnityAdsManager>("UnityAdsManager", null);
    }

    /// <summary>
    /// Each prefab rests at an anchored position of (0, 200). Its in-animation moves it to zero and
    /// its out-animation returns it to (0, 200), each taking 0.3 with IgnoreTimeScale set.
    /// </summary>
    static MovePopupTextPrefab PopupPrefab(string name)
    {
        var go = Kit.Prefab(name);
        go.AddComponent<RectTransform>().anchoredPosition = new Vector2(0f, 200f);
        var popup = Kit.Add<MovePopupTextPrefab>(go, p =>
        {
            p.popupText = Kit.AddText("Text", go.transform, "", "");
            p.iconParent = Kit.Ui("Icon", go.transform);
            p.popupIcon = Kit.AddImage("IconImage", p.iconParent.transform);
            p.popupBackground = Kit.AddImage("Background", go.transform);
            Kit.Set(p, "_animateIn", new LTAnimationData { ValueTo = Vector3.zero, Duration = 0.3f, IgnoreTimeScale = true });
            Kit.Set(p, "_animateOut", new LTAnimationData { ValueTo = new Vector3(0f, 200f, 0f), Duration = 0.3f, IgnoreTimeScale = true });
        });
        return popup;
    }

    // The settings menu, in the main menu and in the game's pause menu.
    public static SettingsScript SettingsPanel(Transform parent)
    {
        var anim = Kit.Panel("SettingsMenu", parent);
        var t = anim.transform;
        var s = Kit.Add<SettingsScript>(anim.gameObject, x =>
        {
            // The anims array holds only this panel's own animator.
            x.anims = new[] { anim };
            x.potatoOn = Kit.Ui("PotatoOn", t);
            x.potatoOff = Kit.Ui("PotatoOff", t);
            x.languageID = Kit.Ui("LanguageID", t);
            x.languageEN = Kit.Ui("LanguageEN", t);
            // Two far clip distances are stored for PC, 1000 for high and 300 for low.
            x.camFarClipHighPC = 1000f;
            x.camFarClipLowPC = 300f;
        });
        // The volume sliders run from 0 to 1 and sensitivity runs from 0.1 to 2. Each is bound to
        // its setter, so dragging a slider calls SetBGMVol, SetSFXVol or SetSens directly.
        s.bgmSlider = Kit.AddSlider("BgmSlider", t, 0f, 1f, s.SetBGMVol);
        s.sfxSlider = Kit.AddSlider("SfxSlider", t, 0f, 1f, s.SetSFXVol);
        s.sensSlider = Kit.AddSlider("SensSlider", t, 0.1f, 2f, s.SetSens);
        // The chained assignment gives BGM and SFX the same 0.1 step. Sensitivity also gets 0.1,
        // which is used by the up and down buttons below.
        s.bgmBtnChange = s.sfxBtnChange = 0.1f;
        s.sensBtnChange = 0.1f;
        s.closeBtn = Kit.AddButton("CloseSettings", t, s.CloseMenu);
        Kit.AddButton("BgmUp", t, () => s.ChangeBGMVol(true));
        Kit.AddButton("BgmDown", t, () => s.ChangeBGMVol(false));
        Kit.AddButton("SfxUp", t, () => s.ChangeSFXVol(true));
        Kit.AddButton("SfxDown", t, () => s.ChangeSFXVol(false));
        Kit.AddButton("SensUp", t, () => s.ChangeSens(true));
        Kit.AddButton("SensDown", t, () => s.ChangeSens(false));
        Kit.AddButton("Potato", t, s.TogglePotato);
        Kit.AddButton("Language", t, s.ToggleLanguage);
        Kit.AddButton("Youtube", t, s.YoutubeButton);
        return s;
    }
}
