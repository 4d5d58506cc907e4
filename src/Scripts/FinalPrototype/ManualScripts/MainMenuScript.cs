/*
 * Drives the main menu. It resets game speed, prepares the hidden settings panel, shows the app
 * version and starts the home music. Buttons either fade into the next scene, open settings, open
 * or close a confirmation panel, reset saved data, log out or quit. Progress is pushed to Firebase
 * on logout, when the app is paused and when it quits.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class MainMenuScript : MonoBehaviour
{
    public SettingsScript settings;
    [SerializeField] AnimationOpenClose[] _confirmationPanel;

    [Space]
    public TMPro.TextMeshProUGUI versionText;

    [Header("PC Only Stuff")]
    [SerializeField] GameObject ExitButton;
    public GameObject hapusData;
    public GameObject logoutBtn;

    void Start()
    {
        // Restores normal game speed on entering the menu, so tweens and timed code run here.
        Time.timeScale = 1;
        settings.gameObject.SetActive(false);
        // The settings panel is deactivated first but still has its display values filled, so it
        // is ready when OpenSettings shows it.
        settings.SetSettingsDisplay();
        versionText.text = "v" + Application.version;

        Singleton<AudioManager>.Instance.PlayBGM("bgmHome", 1f);
        ExitButton.SetActive(true);
        logoutBtn.SetActive(false);
    }

    public void PlayGame()
    {
        var sceneChanger = GetComponent<SceneChanger>();
        Singleton<UIUtilityManager>.Instance.FadeTransition(() =>
        {
            sceneChanger.ChangeScene("");
        }, null, -1f, -1f, -1f, -1f, LeanTweenType.easeInSine, LeanTweenType.easeOutSine, false);
    }

    public void OpenSettings()
    {
        settings.gameObject.SetActive(true);
        settings.OpenMenu();
    }

    public void OpenMenu()
    {
        foreach (var item in _confirmationPanel)
        {
            item.AnimationOpen();
        }
    }

    public void CloseMenu()
    {
        // The first panel element hides itself once its close animation ends. The other elements
        // are only animated closed.
        _confirmationPanel[0].AnimationClose(null, null, () =>
        {
            _confirmationPanel[0].gameObject.SetActive(false);
        });
        foreach (var item in _confirmationPanel)
        {
            if (item != _confirmationPanel[0])
            {
                item.AnimationClose(null, null);
            }
        }
    }

    public void ConfirmDeleteData()
    {
        //Hapus Data
        Singleton<OfflineDataManager>.Instance.ResetAllData(false, true);
    }

    public void LogOut()
    {
        // The save is issued before the loader starts. The data reset, sign-out and return to
        // LoginScene run only in the loader's callback, after its 2-second duration.
        Singleton<AudioManager>.Instance.PauseBGM();
        Singleton<OfflineDataManager>.Instance.SaveToFirebase();
        Singleton<UIUtilityManager>.Instance.StartLoaderScreen(2f, "", () =>
        {
            Singleton<OfflineDataManager>.Instance.ResetAllData(true, false);
            FirebaseManager.Instance.SignOutButton();
            UnityEngine.SceneManagement.SceneManager.LoadScene("LoginScene");
        });
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    private void OnApplicationPause(bool pause)
    {
        // Saves only when the app goes into the background (pause true), not when it resumes.
        if (pause)
            Singleton<OfflineDataManager>.Instance.SaveToFirebase();
    }

    private void OnApplicationQuit()
    {
        Singleton<OfflineDataManager>.Instance.SaveToFirebase();
    }
}
