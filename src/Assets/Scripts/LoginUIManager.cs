/*
 * Gathers the login scene's panels, input fields and labels as public fields. Its public methods
 * take no arguments and forward each UI action to the FirebaseManager or OfflineDataManager
 * singleton. Only two methods touch fields directly: one clears the forgot-password inputs, the
 * other hides the no-internet panel before retrying. Login, registration, conflict resolution and
 * Google sign-in pass no values to the manager they call.
 */
using TMPro;
using UnityEngine;

public class LoginUIManager : SceneInstance<LoginUIManager>
{
    public GameObject blocker;

    public GameObject dataRedundantPopup;

    public GameObject autoLogOutPanel;

    public GameObject forgotPanel;

    public GameObject forgotResultPanel;

    public TextMeshProUGUI localDataTimestamp;

    public TextMeshProUGUI cloudDataTimeStamp;

    public TextMeshProUGUI forgetPasswordResultText;

    public GameObject noInetPanel;

    public GameObject outDatedPanel;

    [Header("Login")]
    public GameObject loginPanel;

    public TMP_InputField emailLoginField;

    public TMP_InputField passwordLoginField;

    public TMP_InputField emailForgetField;

    public TMP_Text confirmLoginText;

    [Header("Register")]
    public GameObject registerPanel;

    public GameObject verifyPanel;

    public TMP_Text registerStatusText;

    public TMP_InputField emailRegisterField;

    public TMP_InputField passwordRegisterField;

    public TMP_InputField confirmPasswordRegisterField;

    public TextMeshProUGUILanguage verifyTitle;

    public TextMeshProUGUILanguage verifyContent;

    public void Login()
    {
        FirebaseManager.Instance.LoginButton();
    }

    public void SignUp()
    {
        FirebaseManager.Instance.RegisterButton();
    }

    public void ResolveUsingLocal()
    {
        FirebaseManager.Instance.ResolveDataRedundantUsingLocal();
    }

    public void ResolveUsingCloud()
    {
        FirebaseManager.Instance.ResolveDataRedundantUsingCloud();
    }

    public void GoogleSignIn()
    {
        FirebaseManager.Instance.SignInWithGoogle();
    }

    /// <summary>
    /// Clears both the entered email and the previous result message, so the forgot-password form
    /// starts blank.
    /// </summary>
    public void ResetForgetMailInputField()
    {
        emailForgetField.text = "";
        forgetPasswordResultText.text = "";
    }

    /// <summary>
    /// Sends the reset request only when the email text is longer than five characters. Shorter
    /// input is ignored and no message is shown.
    /// </summary>
    public void ForgetPassword()
    {
        if(emailForgetField.text.Length > 5)
            FirebaseManager.Instance.ForgotPasswordFunc();
    }

    /// <summary>
    /// Hides the panel first, then restarts the timeout before the connectivity check runs.
    /// </summary>
    public void RetryCheckInet()
    {
        noInetPanel.SetActive(false);
        OfflineDataManager.Instance.RestartTimeout();
        OfflineDataManager.Instance.CheckInternet();
    }
}
