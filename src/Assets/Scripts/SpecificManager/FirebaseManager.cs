/*
 * Keeps one persistent FirebaseManager that signs players in with email/password or Google through
 * Firebase Auth, and reads and writes the game's Realtime Database nodes. Start resolves Firebase
 * dependencies and only then assigns auth and DBreference, which every auth and database coroutine
 * here dereferences, so those coroutines must run after that continuation has finished. A
 * successful login records the sign-in method and credentials in PlayerPrefs and ObscuredPrefs,
 * loads save data either from OfflineDataManager or from the Users2 node, writes this device's
 * identifier under UserDeviceID, and changes scene through SceneChanger. While online and outside
 * the first scene, Update polls UserDeviceID and signs out when another device's identifier is
 * stored there; DoAutoSignIn makes the same comparison before replaying the stored sign-in method.
 * Further coroutines fetch version lists, images, discounts, rewards and daily-login dates into
 * public fields.
 */
using Firebase;
using Firebase.Auth;
using Firebase.Database;
using Firebase.Extensions;
using Google;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// MonoBehaviour singleton that drives login, sign-out, device checks and server data fetches
/// through coroutines and task continuations. Several methods call
/// GetComponent&lt;SceneChanger&gt;(), so a SceneChanger must sit on the same GameObject.
/// </summary>
public class FirebaseManager : MonoBehaviour
{
    /// <summary>
    /// Passed as WebClientId into the GoogleSignInConfiguration built in Start. Its value must be
    /// set before Start runs, because the configuration copies it once at that point.
    /// </summary>
    public string webClientId = "<your client id here>";

    /// <summary>
    /// Set by the first instance to run Awake; any later instance destroys its own GameObject, so
    /// this points at the surviving object for as long as it exists.
    /// </summary>
    public static FirebaseManager Instance;

    /// <summary>
    /// Comma-separated list read from the VersionSupported node. When the node is empty, it is
    /// replaced by the current application version written twice.
    /// </summary>
    private string minimumVersionRaw;
    /// <summary>
    /// Accepted version strings after the comma split. DoCheckVersion checks them by exact string
    /// equality with Application.version, not by any ordering, so a version absent from the list is
    /// rejected even if it is newer.
    /// </summary>
    public string[] minimumVersion;

    public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool autoSignInEnable;

    /// <summary>
    /// Set to true after a successful email or Google login. Update runs the periodic device check
    /// only while this is true.
    /// </summary>
    public bool onlineMode;
    /// <summary>
    /// OnSignIn and OnSignInSilently start a Google sign-in only when this is true.
    /// </summary>
    public bool internetExist;

    [SerializeField] bool cheaterDetected;

    /// <summary>
    /// Result of DoCheckDilyLogin: true when a reward can be claimed today, false after it has been
    /// claimed or when the stored date is today.
    /// </summary>
    public bool isDailyLoginAvailable;

    [Header("Firebase")]
    public DependencyStatus dependencyStatus;
    public FirebaseAuth auth;
    public FirebaseUser User;
    public DatabaseReference DBreference;
    /// <summary>
    /// Outcome of DoCheckVersion: 1 when the current version appears in the server list, -1 when it
    /// does not, -2 when the read failed. No other value is written here, so any other value means
    /// the check has not finished.
    /// </summary>
    public int versionChecked;

    [Header("GoogleSignIn")]
    public TextMeshProUGUI tempText;
    /// <summary>
    /// Built once in Start and assigned to GoogleSignIn.Configuration before each interactive or
    /// silent Google sign-in.
    /// </summary>
    GoogleSignInConfiguration configuration;

    [Header("Load Image Data")]
    public Image_List imageList;
    /// <summary>
    /// One entry of the Images node. JsonUtility fills it by field name, so the keys in the
    /// database JSON must be exactly id and url.
    /// </summary>
    [System.Serializable]
    public class Load_Image_Data
    {
        public string id;
        public string url;
    }
    /// <summary>
    /// Wrapper for the Images node. JsonUtility.FromJson needs a top-level object, so the node must
    /// hold an object with an imageList array rather than a bare array.
    /// </summary>
    [System.Serializable]
    public class Image_List
    {
        public List<Load_Image_Data> imageList;
    }

    [Header("Discount Data")]
    public Discount_List discountList;
    /// <summary>
    /// One entry of the Discount node: a store name and an integer discount, matched by field name
    /// on deserialization.
    /// </summary>
    [System.Serializable]
    public class DiscountStore
    {
        public string storeName;
        public int discount;
    }
    /// <summary>
    /// Wrapper for the Discount node. The JSON must contain a discountList array for FromJson to
    /// populate it.
    /// </summary>
    [System.Serializable]
    public class Discount_List
    {
        public List<DiscountStore> discountList;
    }

    [Header("Load Reward Data")]
    public Reward_List rewardList;
    /// <summary>
    /// One entry of the Rewards node. LoadRewardData compares id against the ActiveRewards list to
    /// decide whether the entry is kept.
    /// </summary>
    [System.Serializable]
    public class Load_Reward_Data
    {
        public string id;
        public string name;
        public string desc;
        public int qty;
        public int type;
    }
    /// <summary>
    /// Wrapper for the Rewards node. The JSON needs a rewardList array; LoadRewardData then removes
    /// the entries that are not active.
    /// </summary>
    [System.Serializable]
    public class Reward_List
    {
        public List<Load_Reward_Data> rewardList;
    }
    /// <summary>
    /// Raw result of splitting the ActiveRewards value on commas, kept as a field between the split
    /// and the copy into activeRewards.
    /// </summary>
    string[] activeRewardsTemp;
    /// <summary>
    /// Reward ids copied from ActiveRewards. LoadRewardData appends to it and never clears it, so
    /// each call adds that call's ids to those already present.
    /// </summary>
    public List<string> activeRewards;

    [Header("Device Checker")]
    public float intervalCheck;
    [SerializeField] private float countDown;
    /// <summary>
    /// Name of the scene active when Start ran. Update skips device checks while that scene is
    /// still active.
    /// </summary>
    string firstSceneName;

    /// <summary>
    /// Invoked by DoCheckDilyLogin when a daily reward is granted, just before the new last-played
    /// date is written.
    /// </summary>
    public UnityEvent onGetReward;

    private void Awake()
    {
        // The first instance claims Instance and survives scene loads; a duplicate placed in a
        // later scene destroys itself, so only one manager receives UI calls.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        // ContinueWith, not ContinueWithOnMainThread, runs this callback on a task thread.
        // InitializeFirebase therefore completes some time after Start returns, and auth and
        // DBreference stay null until then. When dependencies are unavailable, only an error is
        // logged and both stay null.
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            dependencyStatus = task.Result;
            if (dependencyStatus == DependencyStatus.Available)
            {
                InitializeFirebase();
            }
            else
            {
                Debug.LogError("Could not resolve all Firebase dependencies: " + dependencyStatus);
            }
        });

        // Captured at Start so Update can tell whether play has left the opening scene.
        firstSceneName = SceneManager.GetActiveScene().name;

        // RequestIdToken must be true: OnAuthenticationFinished passes task.Result.IdToken to
        // Firebase to build the credential.
        configuration = new GoogleSignInConfiguration
        {
            WebClientId = webClientId,
            RequestEmail = true,
            RequestIdToken = true
        };
    }

    void InitializeFirebase()
    {
        // Root of the Realtime Database. Every read and write in this class builds child paths
        // from here, such as Users2/<uid> or UserDeviceID/<uid>.
        DBreference = FirebaseDatabase.DefaultInstance.RootReference;
        auth = FirebaseAuth.DefaultInstance;
    }

    /// <summary>
    /// Empties the email and password inputs on the login UI; it is called after a successful login
    /// and after registration.
    /// </summary>
    public void ClearLoginFeilds()
    {
        SceneInstance<LoginUIManager>.Instance.emailLoginField.text = "";
        SceneInstance<LoginUIManager>.Instance.passwordLoginField.text = "";
    }

    public void ClearRegisterFields()
    {
        SceneInstance<LoginUIManager>.Instance.emailRegisterField.text = "";
        SceneInstance<LoginUIManager>.Instance.passwordRegisterField.text = "";
        SceneInstance<LoginUIManager>.Instance.confirmPasswordRegisterField.text = "";
    }    

    /// <summary>
    /// Public entry point that starts DoCheckVersion; read versionChecked afterwards to learn the
    /// result.
    /// </summary>
    public void CheckingVersion()
    {
        StartCoroutine(DoCheckVersion());
    }

    /// <summary>
    /// Waits 2 s of real time, reads VersionSupported twice with a 0.5 s pause between, and uses
    /// only the second result. WaitForSecondsRealtime is unaffected by Time.timeScale.
    /// </summary>
    IEnumerator DoCheckVersion()
    {
        yield return new WaitForSecondsRealtime(2f);
        var DBTask = DBreference.Child("VersionSupported").GetValueAsync();
        yield return new WaitUntil(predicate: () => DBTask.IsCompleted);

        yield return new WaitForSecondsRealtime(0.5f);

        DBTask = DBreference.Child("VersionSupported").GetValueAsync();
        yield return new WaitUntil(predicate: () => DBTask.IsCompleted);

        // A failed read sets -2 and leaves minimumVersion and the stored ServerVersion unchanged.
        if (DBTask.Exception != null)
        {
            Debug.LogWarning(message: $"Failed to register task with {DBTask.Exception}");
            versionChecked = -2;
        }
        else
        {
            DataSnapshot value = DBTask.Result;
            minimumVersionRaw = value.Value.ToString();

            // An empty server value is replaced by "current,current", so the version check below
            // always succeeds for the running build.
            if (minimumVersionRaw == "")
            {
                minimumVersionRaw = Application.version + "," + Application.version;
            }
            // Caches the raw list under ObscuredPrefs key ServerVersion before parsing.
            CodeStage.AntiCheat.Storage.ObscuredPrefs.Set("ServerVersion", minimumVersionRaw);
            // Example: a raw value "1.2.0,1.3.0" gives ["1.2.0", "1.3.0"]; with
            // Application.version "1.3.0", the loop finds index 1 and sets versionChecked to 1.
            // Spaces after commas are kept, so "1.2.0, 1.3.0" would not match "1.3.0".
            minimumVersion = minimumVersionRaw.Split(',');

            bool isSupported = false;

            for (int i = 0; i < minimumVersion.Count(); i++)
            {
                if (minimumVersion[i] == Application.version)
                {
                    isSupported = true;
                    break;
                }
            }

            if (isSupported)
            {
                versionChecked = 1;
            }
            else
            {
                versionChecked = -1;
            }
        }
    }

    /// <summary>
    /// Reads the login fields at click time and passes them to the Login coroutine.
    /// </summary>
    public void LoginButton()
    {
        StartCoroutine(Login(SceneInstance<LoginUIManager>.Instance.emailLoginField.text, SceneInstance<LoginUIManager>.Instance.passwordLoginField.text));
    }

    /// <summary>
    /// Both branches clear the same keys; the only difference is the Google sign-out call when
    /// method is not 1, which covers Google (2) and also the case of no method (0). After the call,
    /// method is 0, USERID is empty and LastOnlineMode is 1.
    /// </summary>
    public void SignOutButton()
    {
        if (PlayerPrefs.GetInt("method") == 1)
        {
            // DeleteAll wipes every PlayerPrefs key first; the following lines then write back the
            // few keys that DoAutoSignIn and Login read.
            PlayerPrefs.DeleteAll();
            auth.SignOut();
            User = null;
            CodeStage.AntiCheat.Storage.ObscuredPrefs.Set("Bakso", "");
            CodeStage.AntiCheat.Storage.ObscuredPrefs.Set("Bakso2", "");
            CodeStage.AntiCheat.Storage.ObscuredPrefs.Set("Bakso3", "");
            CodeStage.AntiCheat.Storage.ObscuredPrefs.Set("BaksoBeta", "");
            CodeStage.AntiCheat.Storage.ObscuredPrefs.Set("BaksoBeta2", "");
            PlayerPrefs.SetString("email", "");
            CodeStage.AntiCheat.Storage.ObscuredPrefs.Set("password", "");
            PlayerPrefs.SetInt("LastOnlineMode", 1);
            PlayerPrefs.SetInt("method", 0);
            PlayerPrefs.SetString("USERID", "");
        }
        else
        {
            PlayerPrefs.DeleteAll();
            auth.SignOut();
            // Signing out of Google as well as Firebase stops a later silent sign-in from reusing
            // the previous Google account.
            OnSignOutGoogle();
            User = null;
            CodeStage.AntiCheat.Storage.ObscuredPrefs.Set("Bakso", "");
            CodeStage.AntiCheat.Storage.ObscuredPrefs.Set("Bakso2", "");
            CodeStage.AntiCheat.Storage.ObscuredPrefs.Set("Bakso3", "");
            CodeStage.AntiCheat.Storage.ObscuredPrefs.Set("BaksoBeta", "");
            CodeStage.AntiCheat.Storage.ObscuredPrefs.Set("BaksoBeta2", "");
            PlayerPrefs.SetString("email", "");
            CodeStage.AntiCheat.Storage.ObscuredPrefs.Set("password", "");
            PlayerPrefs.SetInt("LastOnlineMode", 1);
            PlayerPrefs.SetInt("method", 0);
            PlayerPrefs.SetString("USERID", "");
        }
    }

    /// <summary>
    /// Signs in with email and password, reports errors on confirmLoginText, and on success stores
    /// credentials, sets method 1, and either loads save data or asks for email verification. It is
    /// also replayed by DoAutoSignIn with stored credentials.
    /// </summary>
    private IEnumerator Login(string _email, string _password)
    {
        SceneInstance<LoginUIManager>.Instance.confirmLoginText.text = "Logging In...";

        // The blocker is null-checked here but accessed directly in the error branch below, so the
        // login UI is expected to have one.
        if (SceneInstance<LoginUIManager>.Instance.blocker != null)
        {
            SceneInstance<LoginUIManager>.Instance.blocker.SetActive(true);
        }

        var LoginTask = auth.SignInWithEmailAndPasswordAsync(_email, _password);
        yield return new WaitUntil(predicate: () => LoginTask.IsCompleted);

        if (LoginTask.Exception != null)
        {
            Debug.LogWarning(message: $"Failed to register task with {LoginTask.Exception}");
            // The underlying FirebaseException carries the numeric auth error code; the switch
            // below turns known codes into text.
            AuthError errorCode = (AuthError)(LoginTask.Exception.GetBaseException() as FirebaseException).ErrorCode;

            // "..." is the text for any unlisted error code; after the 0.5 s wait below, that
            // placeholder is cleared, whereas the specific messages stay visible.
            string message = "...";
            switch (errorCode)
            {
                case AuthError.MissingEmail:
                    message = "Missing Email";
                    break;
                case AuthError.MissingPassword:
                    message = "Missing Password";
                    break;
                case AuthError.WrongPassword:
                    message = "Wrong Password";
                    break;
                case AuthError.InvalidEmail:
                    message = "Invalid Email";
                    break;
                case AuthError.UserNotFound:
                    message = "Account does not exist";
                    break;
                case AuthError.UserDisabled:
                    message = "You've Been Banned!";
                    break;
            }
            SceneInstance<LoginUIManager>.Instance.confirmLoginText.text = message;
            SceneInstance<LoginUIManager>.Instance.blocker.SetActive(false);

            yield return new WaitForSeconds(0.5f);
            if (SceneInstance<LoginUIManager>.Instance.confirmLoginText.text == "...")
            {
                SceneInstance<LoginUIManager>.Instance.confirmLoginText.text = "";
            }
        }

        else
        {
            // Email goes to plain PlayerPrefs and the password to ObscuredPrefs; DeleteKey removes
            // any plain PlayerPrefs entry under "password". DoAutoSignIn reads back these two
            // stores when method is 1.
            PlayerPrefs.SetString("email", _email);
            CodeStage.AntiCheat.Storage.ObscuredPrefs.Set("password", _password);
            PlayerPrefs.DeleteKey("password");
            PlayerPrefs.SetInt("method", 1);

            string email = PlayerPrefs.GetString("email");
            string password = CodeStage.AntiCheat.Storage.ObscuredPrefs.Get("password", "");

            onlineMode = true;
            // The Firebase user from the sign-in task. SendVerificationEmail, LoadUserData,
            // SaveDeviceID and the other per-user calls rely on it being non-null.
            User = LoginTask.Result;

            // Only verified accounts continue into the game; unverified ones fall through to the
            // verification panel and email in the else branch.
            if (User.IsEmailVerified)
            {
                Debug.LogFormat("User signed in successfully: {0} ({1})", User.DisplayName, User.Email);

                // USERID is written only once, so it keeps the first account's id until
                // SignOutButton clears it.
                if (PlayerPrefs.GetString("USERID") == "")
                {
                    PlayerPrefs.SetString("USERID", User.UserId);
                }

                if (SceneInstance<LoginUIManager>.Instance.confirmLoginText != null)
                {
                    SceneInstance<LoginUIManager>.Instance.confirmLoginText.text = "Logged In";
                }

                // Holds "Logged In" on screen for 2 s of real time before the fields are cleared
                // and loading starts.
                yield return new WaitForSecondsRealtime(2f);

                if (SceneInstance<LoginUIManager>.Instance.confirmLoginText != null)
                {
                    SceneInstance<LoginUIManager>.Instance.confirmLoginText.text = "";
                    ClearLoginFeilds();
                }

                // When BaksoPC has no stored value, the cloud copy in Users2 is loaded. Otherwise,
                // local data is loaded first, and the cloud is used only if menuMakananList or
                // skillList is empty.
                if (CodeStage.AntiCheat.Storage.ObscuredPrefs.Get("BaksoPC", "") == "")
                {
                    StartCoroutine(LoadUserData());
                }
                else
                {
                    OfflineDataManager.Instance.LoadDataOffline();

                    if (OfflineDataManager.Instance.menuMakananList.Count < 1 || OfflineDataManager.Instance.skillList.Count < 1)
                    {
                        StartCoroutine(LoadUserData());
                    }
                    else
                    {
                        // Local data is complete, so it is saved and the game scene is entered
                        // without reading the cloud copy.
                        OfflineDataManager.Instance.SaveAllData(false, false);
                        SceneChanger sceneChanger = GetComponent<SceneChanger>();
                        UIUtilityManager.Instance.FadeTransition(() =>
                        {
                            sceneChanger.ChangeScene("");
                        });
                    }
                }

                // These steps run right after the loading branch has started; they do not wait for
                // LoadUserData or the scene fade to finish.
                PlayerPrefs.SetInt("LastOnlineMode", 1);

                OfflineDataManager.Instance.email = User.Email;
                string templongID = User.UserId;
                // shortID joins the first three and last three characters of the user id. For
                // example, "abcXYZ123def" gives "abc" + "def" = "abcdef". An id shorter than three
                // characters would make Substring throw.
                string tempshortID0 = templongID.Substring(0, 3);
                string tempshortID1 = templongID.Substring(templongID.Length - 3, 3);
                OfflineDataManager.Instance.shortID = tempshortID0 + tempshortID1;

                // Records this device as the signed-in one. Any other device whose check compares
                // against UserDeviceID will then see a mismatch and sign out.
                StartCoroutine(SaveDeviceID());
            }

            else
            {
                // Hides the login panel and sends a verification email; the user must verify and
                // then log in again.
                SceneInstance<LoginUIManager>.Instance.confirmLoginText.text = "";
                SceneInstance<LoginUIManager>.Instance.loginPanel.SetActive(false);
                StartCoroutine(SendVerificationEmail());
            }
        }


    }

    /// <summary>
    /// Reads Users2/&lt;uid&gt;/timeStamp twice and shows the second value as "Last Played" on the
    /// login UI. It requires User to be set.
    /// </summary>
    public IEnumerator RefreshLastPlayedCloud()
    {
        var DBTask = DBreference.Child("Users2").Child(User.UserId).Child("timeStamp").GetValueAsync();
        yield return new WaitUntil(predicate: () => DBTask.IsCompleted);

        DBTask = DBreference.Child("Users2").Child(User.UserId).Child("timeStamp").GetValueAsync();
        yield return new WaitUntil(predicate: () => DBTask.IsCompleted);

        if (DBTask.Exception != null)
        {
            Debug.LogWarning(message: $"Failed to register task with {DBTask.Exception}");
            SceneInstance<LoginUIManager>.Instance.blocker.SetActive(false);
        }
        else
        {
            DataSnapshot userSnapshot = DBTask.Result;

            SceneInstance<LoginUIManager>.Instance.cloudDataTimeStamp.text = "Last Played: " + userSnapshot.Value.ToString();
        }


    }

    /// <summary>
    /// Keeps the local save. The scene change is queued through the fade, and SaveAllData is called
    /// immediately after starting it.
    /// </summary>
    public void ResolveDataRedundantUsingLocal()
    {
        SceneChanger sceneChanger = GetComponent<SceneChanger>();
        UIUtilityManager.Instance.FadeTransition(() =>
        {
            sceneChanger.ChangeScene("");
        });

        OfflineDataManager.Instance.SaveAllData(false, false);
    }

    /// <summary>
    /// Replaces local data with the Users2 copy through LoadUserData.
    /// </summary>
    public void ResolveDataRedundantUsingCloud()
    {
        StartCoroutine(LoadUserData());
    }

    public void RegisterButton()
    {
        StartCoroutine(Register(SceneInstance<LoginUIManager>.Instance.emailRegisterField.text, SceneInstance<LoginUIManager>.Instance.passwordRegisterField.text));
    }

    /// <summary>
    /// Checks that the passwords match, creates the account, sets its display name to the entered
    /// email, then shows the verification panel and sends the verification email.
    /// </summary>
    private IEnumerator Register(string _email, string _password)
    {
        SceneInstance<LoginUIManager>.Instance.blocker.SetActive(true);
        // The comparison reads both UI fields directly, not the _password argument. On a mismatch,
        // the coroutine ends without yielding.
        if (SceneInstance<LoginUIManager>.Instance.passwordRegisterField.text != SceneInstance<LoginUIManager>.Instance.confirmPasswordRegisterField.text)
        {
            SceneInstance<LoginUIManager>.Instance.registerStatusText.text = "Password Does Not Match!";
            SceneInstance<LoginUIManager>.Instance.blocker.SetActive(false);
        }
        else
        {
            var RegisterTask = auth.CreateUserWithEmailAndPasswordAsync(_email, _password);
            yield return new WaitUntil(predicate: () => RegisterTask.IsCompleted);

            if (RegisterTask.Exception != null)
            {
                Debug.LogWarning(message: $"Failed to register task with {RegisterTask.Exception}");
                // Same code extraction as in Login; unlisted codes keep the "Register Failed!"
                // text.
                AuthError errorCode = (AuthError)(RegisterTask.Exception.GetBaseException() as FirebaseException).ErrorCode;
                string message = "Register Failed!";
                switch (errorCode)
                {
                    case AuthError.MissingEmail:
                        message = "Missing Email";
                        break;
                    case AuthError.MissingPassword:
                        message = "Missing Password";
                        break;
                    case AuthError.WeakPassword:
                        message = "Weak Password";
                        break;
                    case AuthError.EmailAlreadyInUse:
                        message = "Email Already In Use";
                        break;
                }
                SceneInstance<LoginUIManager>.Instance.registerStatusText.text = message;
                SceneInstance<LoginUIManager>.Instance.blocker.SetActive(false);
            }
            else
            {
                User = RegisterTask.Result;

                if (User != null)
                {
                    // The display name is set to the email text, so User.DisplayName later equals
                    // the registration email.
                    UserProfile profile = new UserProfile { DisplayName = SceneInstance<LoginUIManager>.Instance.emailRegisterField.text };

                    var ProfileTask = User.UpdateUserProfileAsync(profile);
                    yield return new WaitUntil(predicate: () => ProfileTask.IsCompleted);

                    if (ProfileTask.Exception != null)
                    {
                        Debug.LogWarning(message: $"Failed to register task with {ProfileTask.Exception}");
                        SceneInstance<LoginUIManager>.Instance.registerStatusText.text = "Username Set Failed!";
                        SceneInstance<LoginUIManager>.Instance.blocker.SetActive(false);
                    }
                    else
                    {

                        SceneInstance<LoginUIManager>.Instance.registerStatusText.text = "";
                        SceneInstance<LoginUIManager>.Instance.confirmLoginText.text = "";
                        ClearRegisterFields();

                        ClearLoginFeilds();

                        SceneInstance<LoginUIManager>.Instance.blocker.SetActive(false);
                        // The verify panel is shown before SendVerificationEmail fills in its
                        // title and content.
                        SceneInstance<LoginUIManager>.Instance.verifyPanel.SetActive(true);
                        SceneInstance<LoginUIManager>.Instance.registerPanel.SetActive(false);

                        StartCoroutine(SendVerificationEmail());

                        // Refilling the login fields with the new credentials lets the player
                        // press Login after verifying without typing them again.
                        SceneInstance<LoginUIManager>.Instance.emailLoginField.text = _email;
                        SceneInstance<LoginUIManager>.Instance.passwordLoginField.text = _password;



                    }
                }
            }
        }


    }

    /// <summary>
    /// Sends Firebase's verification email to User and fills verifyTitle and verifyContent with
    /// two-entry string arrays, English first. When User is null, nothing happens.
    /// </summary>
    private IEnumerator SendVerificationEmail()
    {
        if (User != null)
        {
            var emailTask = User.SendEmailVerificationAsync();

            yield return new WaitUntil(predicate: () => emailTask.IsCompleted);

            if (emailTask.Exception != null)
            {
                // Unlike Login, this uses a direct cast rather than as; unlisted codes show
                // "Unknown Error".
                AuthError errorCode = (AuthError)((FirebaseException)emailTask.Exception.GetBaseException()).ErrorCode;
                string message = "Unknown Error";
                switch (errorCode)
                {
                    case AuthError.InvalidRecipientEmail:
                        message = "Invalid Email! Please Use Other Email Adress!";
                        break;
                    // TooManyRequests is reported as a reminder to check the inbox, since repeated
                    // sends hit this code.
                    case AuthError.TooManyRequests:
                        message = "Please Check You Email And Click The Link To Verify You Account!\r\nPlease Check Spam Mails Too!";
                        break;
                    case AuthError.Cancelled:
                        message = "Task Was Cancelled! Please Try Again Later...";
                        break;
                }

                SceneInstance<LoginUIManager>.Instance.verifyPanel.SetActive(true);
                SceneInstance<LoginUIManager>.Instance.blocker.SetActive(false);

                string[] titleText = { "SOMETHING WENT WRONG", "TERJADI KESALAHAN" };
                SceneInstance<LoginUIManager>.Instance.verifyTitle.stringText = titleText;

                string[] contentText = { "Message: " + message, "Pesan: " + message };
                SceneInstance<LoginUIManager>.Instance.verifyContent.stringText = contentText;
            }
            else
            {
                SceneInstance<LoginUIManager>.Instance.verifyPanel.SetActive(true);
                SceneInstance<LoginUIManager>.Instance.blocker.SetActive(false);

                string[] titleText = { "CONFIRM EMAIL", "KONFIRMASI EMAIL" };
                SceneInstance<LoginUIManager>.Instance.verifyTitle.stringText = titleText;

                string[] contentText = {"We have sent you an email, please check your email to verify your account.<br>If the email is not found, try checking your junk or spam folder",
                    "Email sudah terkirim ke akunmu<br>Jika tidak ditemukan tolong cek folder spam atau sampah"};
                SceneInstance<LoginUIManager>.Instance.verifyContent.stringText = contentText;
            }

        }
    }

    /// <summary>
    /// Reads Users2/&lt;uid&gt; twice with a 0.5 s pause and acts on the second result: it creates
    /// a fresh save when the node is empty, or translates and saves the cloud data when it exists.
    /// </summary>
    private IEnumerator LoadUserData()
    {
        var DBTask = DBreference.Child("Users2").Child(User.UserId).GetValueAsync();
        yield return new WaitUntil(predicate: () => DBTask.IsCompleted);

        yield return new WaitForSecondsRealtime(0.5f);

        DBTask = DBreference.Child("Users2").Child(User.UserId).GetValueAsync();
        yield return new WaitUntil(predicate: () => DBTask.IsCompleted);

        if (DBTask.Exception != null)
        {
            Debug.LogWarning(message: $"Failed to register task with {DBTask.Exception}");
            SceneInstance<LoginUIManager>.Instance.blocker.SetActive(false);
        }
        else if (DBTask.Result.Value == null)
        {
            // A null value means the account has no cloud save, so the flag is set, local data is
            // saved as is, and the game scene is entered.
            OfflineDataManager.Instance.hasFinishedLoadSaveFile = true;
            OfflineDataManager.Instance.SaveAllData(false, false);
            SceneChanger sceneChanger = GetComponent<SceneChanger>();
            UIUtilityManager.Instance.FadeTransition(() =>
            {
                sceneChanger.ChangeScene("");
            });
        }
        else
        {
            // The whole user subtree as JSON goes to
            // OfflineDataManager.TranslateUserDataFromFirebase. This branch saves the data but
            // does not start a scene change itself.
            string rawData = DBTask.Result.GetRawJsonValue();
            OfflineDataManager.Instance.TranslateUserDataFromFirebase(rawData);

            // Assigns the inherited Unity Object name, which renames this manager's GameObject to
            // the user's display name.
            name = User.DisplayName;

            OfflineDataManager.Instance.SaveAllData(false, false);
        }
    }

    public void GetImageDataFromServer()
    {
        StartCoroutine(LoadImageData());
    }

    /// <summary>
    /// Reads Images twice and deserializes the second result into imageList. On failure, only a
    /// warning is logged and imageList keeps its previous contents.
    /// </summary>
    private IEnumerator LoadImageData()
    {
        var DBTask = DBreference.Child("Images").GetValueAsync();
        yield return new WaitUntil(predicate: () => DBTask.IsCompleted);

        yield return new WaitForSecondsRealtime(0.5f);

        DBTask = DBreference.Child("Images").GetValueAsync();
        yield return new WaitUntil(predicate: () => DBTask.IsCompleted);

        if (DBTask.Exception != null)
        {
            Debug.LogWarning(message: $"Failed to register task with {DBTask.Exception}");
        }
        else
        {
            DataSnapshot snapshot = DBTask.Result;
            imageList = new Image_List();
            string rawData = snapshot.GetRawJsonValue();

            // Replaces the placeholder instance created just above. When the node holds no
            // imageList array, the list field inside the result is left empty or null.
            imageList = JsonUtility.FromJson<Image_List>(rawData);
        }
    }

    public void GetDiscountDataFromServer()
    {
        StartCoroutine(LoadDiscountData());
    }

    /// <summary>
    /// Same double-read pattern for the Discount node, deserialized into discountList.
    /// </summary>
    private IEnumerator LoadDiscountData()
    {
        var DBTask = DBreference.Child("Discount").GetValueAsync();
        yield return new WaitUntil(predicate: () => DBTask.IsCompleted);

        yield return new WaitForSecondsRealtime(0.5f);

        DBTask = DBreference.Child("Discount").GetValueAsync();
        yield return new WaitUntil(predicate: () => DBTask.IsCompleted);

        if (DBTask.Exception != null)
        {
            Debug.LogWarning(message: $"Failed to register task with {DBTask.Exception}");
        }
        else
        {
            DataSnapshot snapshot = DBTask.Result;
            discountList = new Discount_List();
            string rawData = snapshot.GetRawJsonValue();

            discountList = JsonUtility.FromJson<Discount_List>(rawData);
        }
    }

    public void GetRewardDataFromServer()
    {
        StartCoroutine(LoadRewardData());
    }
    /// <summary>
    /// Loads Rewards into rewardList, then reads ActiveRewards and removes every reward whose id is
    /// not listed. Each read is done twice with a 0.5 s pause.
    /// </summary>
    private IEnumerator LoadRewardData()
    {
        var DBTask = DBreference.Child("Rewards").GetValueAsync();
        yield return new WaitUntil(predicate: () => DBTask.IsCompleted);

        yield return new WaitForSecondsRealtime(0.5f);

        DBTask = DBreference.Child("Rewards").GetValueAsync();
        yield return new WaitUntil(predicate: () => DBTask.IsCompleted);

        if (DBTask.Exception != null)
        {
            Debug.LogWarning(message: $"Failed to register task with {DBTask.Exception}");
            SceneInstance<LoginUIManager>.Instance.blocker.SetActive(false);
        }
        else
        {
            DataSnapshot snapshot = DBTask.Result;
            rewardList = new Reward_List();
            string rawData = snapshot.GetRawJsonValue();

            // Filtering below uses rewardList even when this read failed, so it runs on whatever
            // list was there before.
            rewardList = JsonUtility.FromJson<Reward_List>(rawData);
        }

        var DBTaskTwo = DBreference.Child("ActiveRewards").GetValueAsync();
        yield return new WaitUntil(predicate: () => DBTaskTwo.IsCompleted);

        yield return new WaitForSecondsRealtime(0.5f);

        DBTaskTwo = DBreference.Child("ActiveRewards").GetValueAsync();
        yield return new WaitUntil(predicate: () => DBTaskTwo.IsCompleted);

        if (DBTaskTwo.Exception != null)
        {
            Debug.LogWarning(message: $"Failed to register task with {DBTaskTwo.Exception}");
            SceneInstance<LoginUIManager>.Instance.blocker.SetActive(false);
        }
        else
        {
            DataSnapshot snapshot = DBTaskTwo.Result;
            // ActiveRewards is stored as one comma-separated string of reward ids.
            activeRewardsTemp = snapshot.Value.ToString().Split(',');

            foreach (string item in activeRewardsTemp)
            {
                activeRewards.Add(item);
            }

            // Iterating from the end keeps indices valid while removing. Example: rewards a, b, c
            // with ActiveRewards "a,c": i=2 keeps c, i=1 removes b, i=0 keeps a.
            for (int i = rewardList.rewardList.Count - 1; i >= 0; i--)
            {
                if (!activeRewards.Contains(rewardList.rewardList[i].id))
                {
                    rewardList.rewardList.Remove(rewardList.rewardList[i]);
                }
            }
        }
    }

    /// <summary>
    /// Overwrites the entire Users2/&lt;uid&gt; node with saveJson. SetRawJsonValueAsync replaces
    /// the node, so any child missing from the JSON is deleted.
    /// </summary>
    private IEnumerator UpdateSaveData(string saveJson)
    {
        var DBTask = DBreference.Child("Users2").Child(User.UserId).SetRawJsonValueAsync(saveJson);
        yield return new WaitUntil(predicate: () => DBTask.IsCompleted);

        if (DBTask.Exception != null)
        {
            Debug.LogWarning(message: $"Failed to register task with {DBTask.Exception}");
        }
    }

    private IEnumerator SaveDeviceID()
    {
        // Stores SystemInfo.deviceUniqueIdentifier for this user. CheckSignedInDevice and
        // DoAutoSignIn compare against this value, so the most recent login's device is the
        // accepted one.
        var DBTaskB = DBreference.Child("UserDeviceID").Child(User.UserId).SetValueAsync(SystemInfo.deviceUniqueIdentifier);
        yield return new WaitUntil(predicate: () => DBTaskB.IsCompleted);

        if (DBTaskB.Exception != null)
        {
            Debug.LogWarning(message: $"Failed to register task with {DBTaskB.Exception}");
        }
    }

    public void DoSaveCheater(float money)
    {
        StartCoroutine(SaveCheaterData(money));
    }

    /// <summary>
    /// Writes "&lt;email&gt;    LP: &lt;money&gt;" under Cheater/&lt;uid&gt;, replacing any earlier
    /// entry for that user.
    /// </summary>
    private IEnumerator SaveCheaterData(float money)
    {
        string tempLP = User.Email + "    LP: " + money;

        var DBTask = DBreference.Child("Cheater").Child(User.UserId).SetValueAsync(tempLP);
        yield return new WaitUntil(predicate: () => DBTask.IsCompleted);

        if (DBTask.Exception != null)
        {
            Debug.LogWarning(message: $"Failed to register task with {DBTask.Exception}");
        }
    }

    /// <summary>
    /// Public wrapper so other scripts can upload a save JSON without starting the coroutine
    /// themselves.
    /// </summary>
    public void GoUpdateSaveData(string saveJson)
    {
        StartCoroutine(UpdateSaveData(saveJson));
    }

    public void SignInWithGoogle()
    {
        OnSignIn();
    }
    /// <summary>
    /// Starts an interactive Google sign-in only when internetExist is true. The blocker is shown
    /// immediately, and OnAuthenticationFinished hides it on failure.
    /// </summary>
    public void OnSignIn()
    {
        if (internetExist)
        {
            GoogleSignIn.Configuration = configuration;
            // Game sign-in is turned off and an ID token is requested on the shared configuration
            // object, because the Firebase step needs that token.
            GoogleSignIn.Configuration.UseGameSignIn = false;
            GoogleSignIn.Configuration.RequestIdToken = true;
            GoogleSignIn.DefaultInstance.SignIn().ContinueWithOnMainThread(OnAuthenticationFinished);
            SceneInstance<LoginUIManager>.Instance.blocker.SetActive(true);
        }
    }
    /// <summary>
    /// Runs on the main thread for both interactive and silent sign-in. A fault shows "Failed 1" or
    /// "Failed 2", a cancel shows "CANCEL", and success hands the ID token to
    /// SignInWithGoogleOnFirebase.
    /// </summary>
    internal void OnAuthenticationFinished(Task<GoogleSignInUser> task)
    {
        if (task.IsFaulted)
        {
            using (IEnumerator<System.Exception> enumerator = task.Exception.InnerExceptions.GetEnumerator())
            {
                if (enumerator.MoveNext())
                {
                    // Only the first inner exception is examined, and it is cast directly to
                    // SignInException to log its status.
                    GoogleSignIn.SignInException error = (GoogleSignIn.SignInException)enumerator.Current;
                    Debug.Log("Got Error: " + error.Status + " " + error.Message);
                    {
                        SceneInstance<LoginUIManager>.Instance.blocker.SetActive(false);
                        SceneInstance<LoginUIManager>.Instance.confirmLoginText.text = "Failed 1";
                    }
                }
                else
                {
                    Debug.Log("Error");
                    {
                        SceneInstance<LoginUIManager>.Instance.blocker.SetActive(false);
                        SceneInstance<LoginUIManager>.Instance.confirmLoginText.text = "Failed 2";
                    }
                }
            }
        }
        else if (task.IsCanceled)
        {
            Debug.Log("Cancel");
            SceneInstance<LoginUIManager>.Instance.blocker.SetActive(false);
            SceneInstance<LoginUIManager>.Instance.blocker.SetActive(false);
            SceneInstance<LoginUIManager>.Instance.confirmLoginText.text = "CANCEL";
        }
        else
        {
            // The token exchange runs asynchronously, so "Logging In..." is shown while Firebase
            // completes the credential sign-in.
            SignInWithGoogleOnFirebase(task.Result.IdToken);
            SceneInstance<LoginUIManager>.Instance.confirmLoginText.text = "Logging In...";
        }
    }

    private void SignInWithGoogleOnFirebase(string idToken)
    {
        // Builds a Google credential from the ID token alone; the access-token argument is null.
        Firebase.Auth.Credential credential =
            Firebase.Auth.GoogleAuthProvider.GetCredential(idToken, null);
        auth.SignInWithCredentialAsync(credential).ContinueWithOnMainThread(task =>
        {
            if (task.Exception != null)
            {
                Firebase.FirebaseException e =
                    task.Exception.InnerExceptions[0] as Firebase.FirebaseException;
                // The UI is updated only when the first inner exception is a FirebaseException
                // with a nonzero code; other failures change no text.
                if (e != null && e.ErrorCode != 0)
                {
                    Debug.LogError("Something Went Wrong!");
                    SceneInstance<LoginUIManager>.Instance.confirmLoginText.text = "Failed 3 : " + task.Exception;
                    SceneInstance<LoginUIManager>.Instance.blocker.SetActive(false);
                }
            }
            else
            {
                // The continuation runs on the main thread, so the coroutine can be started from
                // it directly.
                User = task.Result;
                StartCoroutine(AfterSuccessSignInGoogle());
            }
        });
    }
    /// <summary>
    /// The Google counterpart of Login's success path: it fills in USERID, email and shortID, shows
    /// "Logged In", sets method 2, chooses local or cloud data with the same BaksoPC rule, and
    /// records the device id.
    /// </summary>
    private IEnumerator AfterSuccessSignInGoogle()
    {
        if (PlayerPrefs.GetString("USERID") == "")
        {
            PlayerPrefs.SetString("USERID", User.UserId);
        }

        OfflineDataManager.Instance.email = User.Email;
        string templongID = User.UserId;

        string tempshortID0 = templongID.Substring(0, 3);
        string tempshortID1 = templongID.Substring(templongID.Length - 3, 3);
        OfflineDataManager.Instance.shortID = tempshortID0 + tempshortID1;

        if (SceneInstance<LoginUIManager>.Instance.confirmLoginText != null)
        {
            SceneInstance<LoginUIManager>.Instance.confirmLoginText.text = "Logged In";
            // Adds 60 to the TimeOutForcer counter while the login message is shown.
            SceneInstance<TimeOutForcer>.Instance.counter += 60;
        }

        yield return new WaitForSecondsRealtime(2f);

        // onlineMode and method 2 are set only after the 2 s pause, so an auto sign-in in a later
        // session goes through OnSignInSilently.
        onlineMode = true;
        PlayerPrefs.SetInt("method", 2);

        if (SceneInstance<LoginUIManager>.Instance.confirmLoginText != null)
        {
            SceneInstance<LoginUIManager>.Instance.confirmLoginText.text = "";
            ClearLoginFeilds();
        }

        if (CodeStage.AntiCheat.Storage.ObscuredPrefs.Get("BaksoPC", "") == "")
        {
            StartCoroutine(LoadUserData());
        }
        else
        {
            OfflineDataManager.Instance.LoadDataOffline();

            if (OfflineDataManager.Instance.menuMakananList.Count < 1 || OfflineDataManager.Instance.skillList.Count < 1)
            {
                StartCoroutine(LoadUserData());
            }
            else
            {
                OfflineDataManager.Instance.SaveAllData(false, false);
                SceneChanger sceneChanger = GetComponent<SceneChanger>();
                UIUtilityManager.Instance.FadeTransition(() =>
                {
                    sceneChanger.ChangeScene("");
                });
            }
        }

        // Same final steps as in Login: LastOnlineMode 1, email and shortID assigned again, and
        // the device id written.
        PlayerPrefs.SetInt("LastOnlineMode", 1);

        OfflineDataManager.Instance.email = User.Email;
        templongID = User.UserId;
        tempshortID0 = templongID.Substring(0, 3);
        tempshortID1 = templongID.Substring(templongID.Length - 3, 3);
        OfflineDataManager.Instance.shortID = tempshortID0 + tempshortID1;

        StartCoroutine(SaveDeviceID());
    }

    public void OnSignOutGoogle()
    {
        GoogleSignIn.DefaultInstance.SignOut();
    }

    /// <summary>
    /// Silent Google sign-in used by DoAutoSignIn for method 2; it reuses OnAuthenticationFinished,
    /// so success follows the same Firebase path as an interactive sign-in.
    /// </summary>
    public void OnSignInSilently()//use this if you want the application to automatically login when it starts
    {
        GoogleSignIn.Configuration = configuration;
        GoogleSignIn.Configuration.UseGameSignIn = false;
        GoogleSignIn.Configuration.RequestIdToken = true;
        if (internetExist)
        {
            GoogleSignIn.DefaultInstance.SignInSilently().ContinueWithOnMainThread(OnAuthenticationFinished);
        }
    }

    /// <summary>
    /// Starts DoAutoSignIn, which checks the device binding before replaying the stored sign-in
    /// method.
    /// </summary>
    public void AutoSignIn()
    {
        StartCoroutine(DoAutoSignIn());
    }

    /// <summary>
    /// Sends a Firebase password reset email to the address in emailForgetField. Cancellation is
    /// tested before fault, and each outcome hides the blocker.
    /// </summary>
    public void ForgotPasswordFunc()
    {
        SceneInstance<LoginUIManager>.Instance.blocker.SetActive(true);
        auth.SendPasswordResetEmailAsync(SceneInstance<LoginUIManager>.Instance.emailForgetField.text).ContinueWithOnMainThread(
        task =>
        {
            if (task.IsCanceled)
            {
                Debug.Log("Task Forgot Password Canceled");
                SceneInstance<LoginUIManager>.Instance.forgetPasswordResultText.text = "Task Canceled...";
                SceneInstance<LoginUIManager>.Instance.blocker.SetActive(false);
                return;
            }
            if (task.IsFaulted)
            {
                Debug.Log("Task Forgot Password Failed");
                SceneInstance<LoginUIManager>.Instance.forgetPasswordResultText.text = "Something Went Wrong...\r\nPlease Try Again Later...";
                SceneInstance<LoginUIManager>.Instance.blocker.SetActive(false);
                return;
            }
            {
                // Success opens forgotResultPanel and clears the result text.
                SceneInstance<LoginUIManager>.Instance.forgotResultPanel.SetActive(true);
                SceneInstance<LoginUIManager>.Instance.forgetPasswordResultText.text = "";
                SceneInstance<LoginUIManager>.Instance.blocker.SetActive(false);
            }
        });
    }

    /// <summary>
    /// When USERID is stored, this compares UserDeviceID/&lt;USERID&gt; with this device; on a
    /// mismatch it shows autoLogOutPanel, signs out and stops. Otherwise, method 1 replays Login
    /// with the stored email and password, and method 2 runs a silent Google sign-in, each after 3
    /// s of real time.
    /// </summary>
    public IEnumerator DoAutoSignIn()
    {
        string myUserID = PlayerPrefs.GetString("USERID");

        // With no stored USERID, the device check is skipped and the stored method decides
        // directly.
        if (myUserID != "")
        {
            var DBTask = DBreference.Child("UserDeviceID").Child(myUserID).GetValueAsync();
            yield return new WaitUntil(predicate: () => DBTask.IsCompleted);

            yield return new WaitForSecondsRealtime(0.5f);

            DBTask = DBreference.Child("UserDeviceID").Child(myUserID).GetValueAsync();
            yield return new WaitUntil(predicate: () => DBTask.IsCompleted);

            if (DBTask.Exception != null)
            {
                Debug.LogWarning(message: $"Failed to register task with {DBTask.Exception}");
                SceneInstance<LoginUIManager>.Instance.blocker.SetActive(false);
            }
            else
            {
                // A missing UserDeviceID entry counts as no conflict, and sign-in continues.
                if (DBTask.Result.Value != null)
                {
                    if (DBTask.Result.Value.ToString() != SystemInfo.deviceUniqueIdentifier)
                    {
                        SceneInstance<LoginUIManager>.Instance.autoLogOutPanel.SetActive(true);
                        SignOutButton();
                        yield break;
                    }
                }
            }
        }

        // Method 0, set by SignOutButton, matches neither branch, so nothing happens and the
        // blocker stays hidden.
        if (PlayerPrefs.GetInt("method") == 1)
        {
            SceneInstance<LoginUIManager>.Instance.blocker.SetActive(true);
            yield return new WaitForSecondsRealtime(3f);
            string email = PlayerPrefs.GetString("email", "");
            string password = CodeStage.AntiCheat.Storage.ObscuredPrefs.Get("password", "");
            StartCoroutine(Login(email, password));
        }
        else if (PlayerPrefs.GetInt("method") == 2)
        {
            SceneInstance<LoginUIManager>.Instance.blocker.SetActive(true);
            yield return new WaitForSecondsRealtime(3f);
            OnSignInSilently();
        }
    }

    /// <summary>
    /// Polls the device binding only after leaving the first scene and while onlineMode is true.
    /// countDown accumulates real frame time between checks.
    /// </summary>
    private void Update()
    {
        if (SceneManager.GetActiveScene().name != firstSceneName)
        {
            if (onlineMode)
            {
                countDown += Time.deltaTime;

                // Example: with intervalCheck 30, the check starts on the first frame where
                // countDown reaches 30 s, and countDown is then reset to 0. An intervalCheck of 0
                // or less starts a check on every eligible frame.
                if (countDown >= intervalCheck)
                {
                    countDown = 0f;
                    StartCoroutine(CheckSignedInDevice());
                }
            }
        }        
    }

    /// <summary>
    /// With checkOnly true, this only sets isDailyLoginAvailable. With checkOnly false, it grants
    /// the reward through onGetReward and stores today's date when a claim is due.
    /// </summary>
    public void CheckDailyLogin(bool checkOnly = false)
    {
        StartCoroutine(DoCheckDilyLogin(checkOnly));
    }
    public IEnumerator DoCheckDilyLogin(bool checkOnly = false)
    {
        // DateTime.Now uses the device's local clock and time zone, so the day boundary follows
        // the device setting.
        System.DateTime todayDate = System.DateTime.Now;

        // Reads LastPlayed/<uid> twice with a 0.5 s pause and uses the second result; User must be
        // signed in.
        var DBTask = DBreference.Child("LastPlayed").Child(User.UserId).GetValueAsync();
        yield return new WaitUntil(predicate: () => DBTask.IsCompleted);

        yield return new WaitForSecondsRealtime(0.5f);

        DBTask = DBreference.Child("LastPlayed").Child(User.UserId).GetValueAsync();
        yield return new WaitUntil(predicate: () => DBTask.IsCompleted);

        if (DBTask.Exception != null)
        {
            Debug.LogWarning(message: $"Failed to register task with {DBTask.Exception}");
        }
        else
        {
            if(DBTask.Result.Value != null)
            {
                string raw = DBTask.Result.Value.ToString();

                // The parsing below expects the dd/MM/yyyy layout written by SaveLastPlayDate: day
                // at index 0, month at index 3, and the four-digit year at index 6.
                if(raw.Length > 1)
                {
                    int arahDay = int.Parse(raw.Substring(0, 2));
                    int arahMonth = int.Parse(raw.Substring(3, 2));
                    int arahYear = int.Parse(raw.Substring(6, 4));

                    // convertedRaw is the last claim date, and convertedRaw2 is the following day.
                    System.DateTime convertedRaw = new System.DateTime(arahYear, arahMonth, arahDay);
                    System.DateTime convertedRaw2 = convertedRaw.AddDays(1);

                    // When today is the day after the last claim, the claim is allowed: either the
                    // flag is set, or the reward is granted and today is saved as the new date.
                    if (todayDate.Date == convertedRaw2)
                    {
                        if (checkOnly)
                        {
                            isDailyLoginAvailable = true;
                        }
                        else
                        {
                            onGetReward?.Invoke();
                            StartCoroutine(SaveLastPlayDate(todayDate.Day.ToString("D2") + "/" + todayDate.Month.ToString("D2") + "/" + todayDate.Year.ToString("D4")));
                            isDailyLoginAvailable = false;
                        }
                    }
                    else if (todayDate.Date == convertedRaw)
                    {
                        // When the last claim was today, checkOnly clears the flag. A non-check
                        // call grants nothing and leaves the flag unchanged.
                        if (checkOnly)
                        {
                            isDailyLoginAvailable = false;
                        }
                    }
                    else
                    {
                        // Any other date, such as a gap of two or more days or a stored date in
                        // the future, is treated like the next-day case and allows the claim.
                        if (checkOnly)
                        {
                            isDailyLoginAvailable = true;
                        }
                        else
                        {
                            onGetReward?.Invoke();
                            StartCoroutine(SaveLastPlayDate(todayDate.Day.ToString("D2") + "/" + todayDate.Month.ToString("D2") + "/" + todayDate.Year.ToString("D4")));
                            isDailyLoginAvailable = false;
                        }
                    }
                }
            }
            else
            {
                // No LastPlayed entry means the user has never claimed, so a reward is available.
                if (checkOnly)
                {
                    isDailyLoginAvailable = true;
                }
                else
                {
                    onGetReward?.Invoke();
                    StartCoroutine(SaveLastPlayDate(todayDate.Day.ToString("D2") + "/" + todayDate.Month.ToString("D2") + "/" + todayDate.Year.ToString("D4")));
                    isDailyLoginAvailable = false;
                }
            }
        }
    }

    /// <summary>
    /// Writes the dd/MM/yyyy string to LastPlayed/&lt;uid&gt;, replacing the previous date that
    /// DoCheckDilyLogin compares against.
    /// </summary>
    private IEnumerator SaveLastPlayDate(string dateString)
    {
        var DBTask = DBreference.Child("LastPlayed").Child(User.UserId).SetValueAsync(dateString);
        yield return new WaitUntil(predicate: () => DBTask.IsCompleted);

        if (DBTask.Exception != null)
        {
            Debug.LogWarning(message: $"Failed to register task with {DBTask.Exception}");
        }
    }

    /// <summary>
    /// Started from Update. When UserDeviceID/&lt;uid&gt; holds another device's identifier, it
    /// resets local data, signs out and loads LoginScene.
    /// </summary>
    private IEnumerator CheckSignedInDevice()
    {
        var DBTask = DBreference.Child("UserDeviceID").Child(User.UserId).GetValueAsync();
        yield return new WaitUntil(predicate: () => DBTask.IsCompleted);

        yield return new WaitForSecondsRealtime(0.5f);

        DBTask = DBreference.Child("UserDeviceID").Child(User.UserId).GetValueAsync();
        yield return new WaitUntil(predicate: () => DBTask.IsCompleted);

        if (DBTask.Exception != null)
        {
            Debug.LogWarning(message: $"Failed to register task with {DBTask.Exception}");
            SceneInstance<LoginUIManager>.Instance.blocker.SetActive(false);
        }
        else
        {
            // Value.ToString() is called without a null check, unlike in DoAutoSignIn, so this
            // comparison assumes the entry exists.
            if (DBTask.Result.Value.ToString() != SystemInfo.deviceUniqueIdentifier)
            {
                // ResetAllData runs before SignOutButton. The keys SignOutButton has already
                // cleared are then set again to empty values and method 0.
                OfflineDataManager.Instance.ResetAllData(true, false);
                SignOutButton();

                PlayerPrefs.SetString("email", "");
                CodeStage.AntiCheat.Storage.ObscuredPrefs.Set("password", "");
                PlayerPrefs.SetInt("method", 0);

                // Loads LoginScene directly, without the fade transition used for entering the
                // game.
                UnityEngine.SceneManagement.SceneManager.LoadScene("LoginScene");
            }
        }
    }

    /// <summary>
    /// Enters the game scene through the fade transition and this GameObject's SceneChanger,
    /// without saving or loading any data.
    /// </summary>
    public void LoadGameScene()
    {
        SceneChanger sceneChanger = GetComponent<SceneChanger>();
        UIUtilityManager.Instance.FadeTransition(() =>
        {
            sceneChanger.ChangeScene("");
        });
    }
}
