// The mobile start from "LoginScene" — internet and version check, register, verify, sign in, Google,
// auto sign-in, forgotten password, cloud save and load, local-or-cloud choice, single-device log-out.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using CodeStage.AntiCheat.Storage;
using Firebase.Database;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

/// <summary>
/// Shared steps for the sign-in tests. Each test drives the login scene by button names and typed
/// text, waits for a set span of seconds, and then checks panels, PlayerPrefs and the records in
/// the test database. The class lists IDisposable itself, so a call through that interface reaches
/// the Dispose below and not the one in GameTest.
/// </summary>
public abstract class AccountsTest : GameTest, IDisposable
{
    /// <summary>
    /// Set once by Online and closed in Dispose. It stays null in tests that never go online.
    /// </summary>
    HttpListener web;

    /// <summary>
    /// Each test starts with no redirect, so the program has no web server to reach until Online is
    /// called.
    /// </summary>
    protected AccountsTest() => Engine.WebRedirect = null;

    protected static LoginUIManager Ui => SceneInstance<LoginUIManager>.Instance;
    protected static OfflineDataManager Data => OfflineDataManager.Instance;
    protected static string Uid => FirebaseManager.Instance.User.UserId;

    // A web server on this machine that answers every request, as google.com would.
    protected void Online()
    {
        // The first port tried is 20000 plus the process id modulo 20000, so it lies between 20000
        // and 39999. For example, process 45123 starts at 25123. Two test processes whose ids
        // differ modulo 20000 start on different ports. The loop ends as soon as one listener
        // starts.
        for (int port = 20000 + Environment.ProcessId % 20000; web == null; port++)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            // A port already in use makes Start throw. The continue moves on to the next port, so
            // 25123 in use leads to 25124.
            try { listener.Start(); } catch (HttpListenerException) { continue; }
            web = listener;
        }
        // Each request is answered by closing its response at once, which sends an empty reply
        // with the default status 200. When Dispose closes the listener, the pending
        // GetContextAsync fails and is swallowed, and IsListening turns false, which ends the
        // loop.
        Task.Run(async () =>
        {
            while (web.IsListening)
                try { (await web.GetContextAsync()).Response.Close(); } catch (Exception) { }
        });
        Engine.WebRedirect = web.Prefixes.First().TrimEnd('/');
    }

    // The mails the sign-in service has sent, by kind.
    protected string[] Mails(string kind) => JObject.Parse(File.ReadAllText(Path.Combine(DataFolder, "firebase-auth.json")))[kind].ToObject<string[]>();

    /// <summary>
    /// All three helpers block until the database call finishes, so a value set here is in place
    /// before the next step runs.
    /// </summary>
    protected static DatabaseReference Db(string path) => FirebaseDatabase.DefaultInstance.RootReference.Child(path);
    protected static void SetDb(string path, object value) => Db(path).SetValueAsync(value).Wait();
    protected static string DbJson(string path) => Db(path).GetValueAsync().Result.GetRawJsonValue();

    // The mobile build's start: the server holds the supported versions, the login scene loads.
    protected void OpenLogin(string versions = "0.9,1.0")
    {
        // Written before the scene loads, so the version check reads it. A list that leaves out
        // the build's version, such as 0.8,0.9, brings up OutdatedPanel in
        // InternetAndVersionCheck.
        SetDb("VersionSupported", versions);
        Engine.LoadScene(Scenes.Login);
        AwaitInternetCheck();
    }

    // The internet check's request goes over the network: frames run until its answer came back, then the version check.
    protected static void AwaitInternetCheck()
    {
        // A wall clock is used, not game time, because the answer arrives over a real socket. The
        // loop stops when the check succeeds, when the no-internet panel shows, or after 10
        // seconds, whichever comes first.
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (!FirebaseManager.Instance.internetExist && !Ui.noInetPanel.activeSelf && clock.Elapsed.TotalSeconds < 10)
        {
            Engine.Step(Frame);
            // Gives the listener's task and the network time to answer between frames.
            System.Threading.Thread.Sleep(1);
        }
        // Three more seconds of frames, in which the version check runs.
        Run(3f);
    }

    /// <summary>
    /// Fails the test, naming the button, when Click finds nothing to press.
    /// </summary>
    protected static void Tap(string button) => Assert.True(Click(button), "no button to click: " + button);

    protected static void OpenMainMenu()
    {
        Engine.LoadScene(Scenes.MainMenu);
        Run(0.1f);
    }

    protected void SignUp(string email, string password, string confirm = null)
    {
        // The register panel is opened only when it is hidden, so a second SignUp after a refused
        // one reuses the open panel.
        if (!Ui.registerPanel.activeSelf) Tap("OpenRegister");
        Program.Run("type EmailRegister " + email);
        Program.Run("type PasswordRegister " + password);
        // With no confirm given, the confirmation repeats the password.
        // RegisterVerifySignInThenCloudSave passes a different one to get the mismatch message.
        Program.Run("type ConfirmPasswordRegister " + (confirm ?? password));
        Tap("SignUp");
        Run(0.5f);
    }

    protected void SignIn(string email, string password, float seconds = 4f)
    {
        Program.Run("type EmailLogin " + email);
        Program.Run("type PasswordLogin " + password);
        Tap("Login");
        // Four seconds by default. SignInRefused waits only 0.1 seconds, so its refusal message
        // must show within that time.
        Run(seconds);
    }

    /// <summary>
    /// Registers, closes the verify panel without following any mail, and signs in. The assert
    /// makes every later step start from the main menu.
    /// </summary>
    protected void NewAccount(string email = "budi@bakso.id")
    {
        SignUp(email, "rahasia1");
        Tap("CloseVerify");
        SignIn(email, "rahasia1");
        Assert.Equal(Scenes.MainMenu, Engine.ActiveScene);
    }

    // The program ends and starts again on the same device and data folder.
    protected void Reopen()
    {
        // Quit comes before Reset, and DataPath is set after it, so the new start reads the
        // PlayerPrefs and database files the first run left in DataFolder.
        Engine.Quit();
        Engine.Reset();
        Engine.DataPath = DataFolder;
        Scenes.Register();
    }

    /// <summary>
    /// Closes the listener first, which ends its answering task, then clears the redirect so the
    /// next test starts offline.
    /// </summary>
    public new void Dispose()
    {
        web?.Close();
        Engine.WebRedirect = null;
        base.Dispose();
    }
}

public class AccountsLoginTests : AccountsTest
{
    [Fact]
    public void RegisterVerifySignInThenCloudSave()
    {
        Online();
        OpenLogin();
        // Once the internet and version checks pass, no panel blocks the login screen.
        Assert.False(Ui.blocker.activeSelf);

        // Mismatched confirmation: the status text shows the error.
        SignUp("budi@bakso.id", "rahasia1", "rahasia2");
        Assert.Equal("Password Does Not Match!", Ui.registerStatusText.text);
        SignUp("budi@bakso.id", "rahasia1");
        Assert.True(Ui.verifyPanel.activeSelf);
        Assert.Equal("CONFIRM EMAIL", Ui.verifyTitle.text);
        Assert.Contains("budi@bakso.id", Mails("verificationEmailsSent"));

        Tap("CloseVerify");
        SignIn("budi@bakso.id", "rahasia1");
        Assert.Equal(Scenes.MainMenu, Engine.ActiveScene);
        // Method 1 marks an email sign-in. GoogleSignIn expects 2 for a Google account.
        Assert.Equal(1, PlayerPrefs.GetInt("method"));
        Assert.Equal("budi@bakso.id", Data.email);
        Assert.DoesNotContain("rahasia1", File.ReadAllText(Path.Combine(DataFolder, "PlayerPrefs.json")));   // kept for the auto sign-in, obscured
        // The sign-in records this device's id under UserDeviceID/uid. The device checks in the
        // auto sign-in and sign-out tests compare against this value.
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, Db("UserDeviceID/" + Uid).GetValueAsync().Result.Value);

        Assert.True(Click("Play"));
        // Waits up to five seconds for the game scene to finish loading before its money is set.
        Engine.RunUntil(() => Game != null && Game.IsFinishLoading, 5f);
        Game.Money = 4321f;
        // After the pause and a tenth of a second, the cloud record Users2/uid must already hold
        // the money set in the game.
        Engine.Pause(true);
        Run(0.1f);
        Assert.Empty(Exceptions);
        Assert.Equal(4321f, JsonUtility.FromJson<OfflineDataManager.PlayerData_Storage_Raw>(DbJson("Users2/" + Uid)).money);
        Assert.Empty(Exceptions);
    }

    [Theory]
    [InlineData("budi@bakso.id", "salah99", "Wrong Password")]
    [InlineData("siapa@bakso.id", "rahasia1", "Account does not exist")]
    public void SignInRefused(string email, string password, string message)
    {
        Online();
        OpenLogin();
        SignUp("budi@bakso.id", "rahasia1");
        Tap("CloseVerify");
        // Registers budi first, so the wrong-password row and the unknown-account row each get
        // their own message.
        SignIn(email, password, 0.1f);
        Assert.Equal(message, Ui.confirmLoginText.text);
        Assert.False(Ui.blocker.activeSelf);
        Assert.Equal(Scenes.Login, Engine.ActiveScene);
    }

    [Theory]
    [InlineData("budi@bakso.id", true)]
    [InlineData("siapa@bakso.id", false)]
    public void ForgottenPasswordMail(string email, bool known)
    {
        Online();
        OpenLogin();
        SignUp("budi@bakso.id", "rahasia1");
        Tap("CloseVerify");
        Tap("OpenForgot");
        Program.Run("type EmailForget " + email);
        Tap("ForgetPassword");
        Run(0.1f);
        Assert.Equal(known, Ui.forgotResultPanel.activeSelf);
        Assert.Equal(known, Mails("passwordResetEmailsSent").Contains(email));
        // An address with no account shows only the error text, which spans two lines joined by
        // \r\n. A known address leaves the text empty.
        Assert.Equal(known ? "" : "Something Went Wrong...\r\nPlease Try Again Later...", Ui.forgetPasswordResultText.text);
        Assert.False(Ui.blocker.activeSelf);
    }

    [Theory]
    [InlineData("sari@gmail.com")]
    [InlineData(null)]
    public void GoogleSignIn(string account)
    {
        Online();
        OpenLogin();
        // A null account makes the test Google sign-in fail, which the login screen reports as
        // CANCEL and stays on Login.
        global::Google.GoogleSignIn.TestAccountEmail = account;
        Tap("GoogleSignIn");
        Run(4f);
        Assert.Equal(account == null ? Scenes.Login : Scenes.MainMenu, Engine.ActiveScene);
        if (account == null) Assert.Equal("CANCEL", Ui.confirmLoginText.text);
        else Assert.Equal((2, account), (PlayerPrefs.GetInt("method"), Data.email));
        Assert.Empty(Exceptions);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AutoSignInUnlessAnotherDeviceSignedIn(bool otherDevice)
    {
        Online();
        OpenLogin();
        NewAccount();
        string uid = Uid;
        Reopen();
        // The record now names another device, so the auto sign-in on the next start must refuse.
        if (otherDevice) SetDb("UserDeviceID/" + uid, "another-phone");
        OpenLogin();
        // Eight seconds cover the internet check, the version check and the automatic sign-in from
        // the saved method.
        Run(8f);
        Assert.Equal(otherDevice ? Scenes.Login : Scenes.MainMenu, Engine.ActiveScene);
        if (otherDevice) Assert.True(Ui.autoLogOutPanel.activeSelf);
        // A refused auto sign-in clears the saved method to 0. An accepted one keeps the 1 from
        // the first run.
        Assert.Equal(otherDevice ? 0 : 1, PlayerPrefs.GetInt("method"));
    }

    // Signed out by the main menu's log-out (its button is hidden by MainMenuScript.Start, so it is called), which saves
    // to the cloud first, or by the periodic device check when the account signed in on another device.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void SignedOutByLogOutOrAnotherDevice(bool logOut)
    {
        Online();
        OpenLogin();
        NewAccount();
        string uid = Uid;
        Data.money = 321f;
        // Log-out is called directly, because its button is hidden.
        if (logOut) Object.FindObjectOfType<MainMenuScript>().LogOut();
        else SetDb("UserDeviceID/" + uid, "another-phone");
        // The log-out path needs 2.5 seconds. The other device is only noticed by the periodic
        // check, so that case waits 61 seconds.
        Run(logOut ? 2.5f : 61f);
        Assert.Equal(Scenes.Login, Engine.ActiveScene);
        // Either way the session ends: method 0, money reset to 0, and no signed-in user.
        Assert.Equal((0, 0f), (PlayerPrefs.GetInt("method"), (float)Data.money));
        Assert.Null(FirebaseManager.Instance.User);
        // Only the log-out path saves first, so only it leaves 321 in the cloud.
        if (logOut) Assert.Equal(321f, JsonUtility.FromJson<OfflineDataManager.PlayerData_Storage_Raw>(DbJson("Users2/" + uid)).money);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void CloudSaveOrLocalSaveComesBackAtSignIn(bool localSave)
    {
        Online();
        OpenLogin();
        NewAccount();
        Data.money = 111f;
        // Saved locally together with the money 111, so it must be true in both rows.
        Data.isIncreamentNotSleep = true;
        Data.SaveAllData();
        // These changes come after the local save, so 222 and the wall paint can only come back
        // from the cloud copy.
        Data.money = 222f;
        Data.wallPaintDataList.Add(new OfflineDataManager.Wall_Paint_Data("wall-toko", "cat-merah", ""));
        Reopen();
        // Deleting PlayerPrefs removes the local save, so the account signs in by hand and loads
        // from the cloud. Otherwise the test waits for the automatic start.
        if (!localSave) PlayerPrefs.DeleteAll();
        OpenLogin();
        if (localSave) Run(8f);
        else SignIn("budi@bakso.id", "rahasia1");

        Assert.Equal(Scenes.MainMenu, Engine.ActiveScene);
        // 111 shows the local save won; 222 shows the cloud save was loaded.
        Assert.Equal(localSave ? 111f : 222f, (float)Data.money);
        Assert.True(Data.isIncreamentNotSleep);
        if (!localSave) Assert.Equal("wall-toko/cat-merah", string.Join(",", Data.wallPaintDataList.Select(w => w.wallID + "/" + w.appliedColorPaintID)));
        // The obscured local save BaksoPC holds whichever data came back, so after a cloud load it
        // holds 222.
        Assert.Equal(localSave ? 111f : 222f, (float)JsonUtility.FromJson<OfflineDataManager.PlayerData_Storage>(ObscuredPrefs.Get("BaksoPC", "")).money);
    }

    [Theory]
    [InlineData(null, "NoInternetPanel")]
    [InlineData("0.9,1.0", null)]
    [InlineData("0.8,0.9", "OutdatedPanel")]
    public void InternetAndVersionCheck(string versions, string panel)
    {
        // With no versions given, Online is skipped, so the internet check finds no server.
        // OpenLogin still gets the good list, so the missing server is the only difference.
        if (versions != null) Online();
        OpenLogin(versions ?? "0.9,1.0");
        Assert.Equal(panel == "NoInternetPanel", Ui.noInetPanel.activeSelf);
        Assert.Equal(panel == "OutdatedPanel", Ui.outDatedPanel.activeSelf);
        // Any panel shown also shows the blocker.
        Assert.Equal(panel != null, Ui.blocker.activeSelf);
        // Only the no-internet row goes on to retry.
        if (versions != null) return;

        Online();
        // Going online and pressing retry must clear both the no-internet panel and the blocker.
        Tap("RetryInternet");
        AwaitInternetCheck();
        Assert.False(Ui.noInetPanel.activeSelf || Ui.blocker.activeSelf);
    }
}
