// The mobile build's first scene — sign-in and register panels over the managers (OfflineDataManager with buildForPC off).
using UnityEngine;

public static class LoginScene
{
    public static void Build()
    {
        // Managers(false) builds the same cross-scene managers as the main menu, but with
        // OfflineDataManager.buildForPC turned off.
        MainMenuScene.Managers(false);

        Kit.Make<TimeOutForcer>("TimeOutForcer", null);
        // FirebaseManager and a SceneChanger that targets the main menu scene share one
        // GameObject, so both can be found from the same object.
        var firebase = Kit.Obj("FirebaseManager");
        Kit.Add<SceneChanger>(firebase, s => s.sceneName = Scenes.MainMenu);
        Kit.Add<FirebaseManager>(firebase, f =>
        {
            // Auto sign-in is switched on and intervalCheck is set to 60; both values are read
            // inside FirebaseManager.
            f.autoSignInEnable = true;
            f.intervalCheck = 60f;
        });

        // The canvas is a root object (null parent). Everything that follows hangs under it,
        // either through LoginUIManager or through the language toggle.
        var canvas = Kit.Make<Canvas>("Canvas", null).transform;
        var ui = Kit.Make<LoginUIManager>("LoginUIManager", canvas);
        var t = ui.transform;
        // Only LoginPanel is made without the false argument. Every other panel here is passed
        // false and is reached only through the buttons wired below or through LoginUIManager's
        // own methods.
        ui.loginPanel = Kit.Ui("LoginPanel", t);
        ui.registerPanel = Kit.Ui("RegisterPanel", t, false);
        ui.verifyPanel = Kit.Ui("VerifyPanel", t, false);
        ui.forgotPanel = Kit.Ui("ForgotPanel", t, false);
        ui.forgotResultPanel = Kit.Ui("ForgotResultPanel", t, false);
        ui.noInetPanel = Kit.Ui("NoInternetPanel", t, false);
        ui.outDatedPanel = Kit.Ui("OutdatedPanel", t, false);
        ui.autoLogOutPanel = Kit.Ui("AutoLogoutPanel", t, false);
        ui.dataRedundantPopup = Kit.Ui("DataRedundantPopup", t, false);
        ui.blocker = Kit.Ui("Blocker", t, false);

        var login = ui.loginPanel.transform;
        ui.emailLoginField = Kit.AddInput("EmailLogin", login);
        ui.passwordLoginField = Kit.AddInput("PasswordLogin", login);
        ui.confirmLoginText = Kit.AddText("LoginStatus", login);
        // Label adds an English caption and an Indonesian caption under each login-panel button.
        // The register, verify, forgot and popup buttons are added without captions.
        Label(Kit.AddButton("Login", login, ui.Login), "Log in", "Masuk");
        Label(Kit.AddButton("GoogleSignIn", login, ui.GoogleSignIn), "Sign in with Google", "Masuk dengan Google");
        // OpenRegister swaps the two panels, showing register and hiding login, and BackToLogin
        // reverses the swap. OpenForgot only shows the forgot panel over the login panel, which
        // stays active, and clears the email field first.
        Label(Kit.AddButton("OpenRegister", login, () => { ui.registerPanel.SetActive(true); ui.loginPanel.SetActive(false); }), "Register", "Daftar");
        Label(Kit.AddButton("OpenForgot", login, () => { ui.forgotPanel.SetActive(true); ui.ResetForgetMailInputField(); }), "Forgot password?", "Lupa kata sandi?");

        var register = ui.registerPanel.transform;
        ui.emailRegisterField = Kit.AddInput("EmailRegister", register);
        ui.passwordRegisterField = Kit.AddInput("PasswordRegister", register);
        ui.confirmPasswordRegisterField = Kit.AddInput("ConfirmPasswordRegister", register);
        ui.registerStatusText = Kit.AddText("RegisterStatus", register);
        Kit.AddButton("SignUp", register, ui.SignUp);
        Kit.AddButton("BackToLogin", register, () => { ui.registerPanel.SetActive(false); ui.loginPanel.SetActive(true); });

        var verify = ui.verifyPanel.transform;
        // The verify title and content start empty in both languages, and nothing in Build fills
        // them in.
        ui.verifyTitle = Kit.AddText("VerifyTitle", verify, "", "");
        ui.verifyContent = Kit.AddText("VerifyContent", verify, "", "");
        Kit.AddButton("CloseVerify", verify, () => { ui.verifyPanel.SetActive(false); ui.loginPanel.SetActive(true); });

        var forgot = ui.forgotPanel.transform;
        ui.emailForgetField = Kit.AddInput("EmailForget", forgot);
        Kit.AddButton("ForgetPassword", forgot, ui.ForgetPassword);
        Kit.AddButton("CloseForgot", forgot, () => ui.forgotPanel.SetActive(false));
        // The reset result text lives on its own ForgotResultPanel. CloseForgot and
        // CloseForgotResult each hide only their own panel.
        ui.forgetPasswordResultText = Kit.AddText("ForgetResult", ui.forgotResultPanel.transform);
        Kit.AddButton("CloseForgotResult", ui.forgotResultPanel.transform, () => ui.forgotResultPanel.SetActive(false));

        Kit.AddButton("RetryInternet", ui.noInetPanel.transform, ui.RetryCheckInet);
        Kit.AddButton("CloseAutoLogout", ui.autoLogOutPanel.transform, () => ui.autoLogOutPanel.SetActive(false));
        // The redundant-data popup shows the local and cloud timestamps side by side. Its two
        // buttons hand the choice of which copy to keep to ResolveUsingLocal or ResolveUsingCloud.
        ui.localDataTimestamp = Kit.AddText("LocalTimestamp", ui.dataRedundantPopup.transform);
        ui.cloudDataTimeStamp = Kit.AddText("CloudTimestamp", ui.dataRedundantPopup.transform);
        Kit.AddButton("UseLocal", ui.dataRedundantPopup.transform, ui.ResolveUsingLocal);
        Kit.AddButton("UseCloud", ui.dataRedundantPopup.transform, ui.ResolveUsingCloud);

        // The language toggle is a separate LoginSceneScript, not part of LoginUIManager. It holds
        // its own LanguageID and LanguageEN objects, the same pair of names SettingsPanel gives
        // SettingsScript.
        var lang = Kit.Make<LoginSceneScript>("LanguageToggle", canvas);
        lang.languageID = Kit.Ui("LanguageID", lang.transform);
        lang.languageEN = Kit.Ui("LanguageEN", lang.transform);
        Kit.AddButton("Language", lang.transform, lang.ToggleLanguage);
    }

    // A button's bilingual caption.
    public static void Label(UnityEngine.UI.Button button, string en, string id) => Kit.AddText("Label", button.transform, en, id);
}
