/*
 * Runs the in-game pause menu. It shows the app version and short user ID, and shows a snapshot of
 * money, tokens and gold each time it opens. Closing it also closes the settings and guidebook
 * panels if they are open. Resume hands unpausing to GameManager. GoToMainMenu saves all data and
 * then fades out to change scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class PauseMenuScript : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI moneyText, specialPointText;
    public TextMeshProUGUI goldText;
    public AnimationOpenClose[] anims;
    [SerializeField] TextMeshProUGUI versionText;
    public TextMeshProUGUI userIDText;

    private void Start()
    {
        // The version and user ID are set once at Start. The currency values are set on every
        // OpenMenu instead.
        versionText.text = "v" + Application.version;
        userIDText.text = Singleton<OfflineDataManager>.Instance.shortID;
    }

    public void OpenMenu()
    {
        foreach (var item in anims)
        {
            item.AnimationOpen();
        }
        // The values are read once per open, with no subscription to change events, so they stay
        // fixed while the menu is shown.
        SetMoneyText();
        SetSpecialPointText();
        SetGoldText();
    }

    public void CloseMenu()
    {
        // The first animation deactivates this object when it finishes. The others are only
        // animated closed.
        anims[0].AnimationClose(null, null, () =>
        {
            gameObject.SetActive(false);
        });
        foreach (var item in anims)
        {
            if (item != anims[0])
            {
                item.AnimationClose();
            }
        }

        // The settings and guidebook menus can be open on top of the pause menu, so they are
        // closed along with it.
        if (SceneInstance<GameManager>.Instance.settingsMenu.gameObject.activeSelf)
            SceneInstance<GameManager>.Instance.settingsMenu.CloseMenu();

        if (SceneInstance<GameManager>.Instance.guidebookMenu.gameObject.activeSelf)
            SceneInstance<GameManager>.Instance.guidebookMenu.CloseMenu();
    }

    void SetMoneyText()
    {
        moneyText.text = "Lp" + TextFormat.CurrencyDigit(SceneInstance<GameManager>.Instance.Money);
    }

    void SetSpecialPointText()
    {
        specialPointText.text = "Sp" + TextFormat.CurrencyDigit(SceneInstance<GameManager>.Instance.SpecialToken);
    }

    void SetGoldText()
    {
        goldText.text = TextFormat.CurrencyDigit(SceneInstance<GameManager>.Instance.Gold);
    }

    public void Resume()
    {
        SceneInstance<GameManager>.Instance.PauseGame(false);
    }

    public void OpenSettings()
    {
        SceneInstance<GameManager>.Instance.settingsMenu.gameObject.SetActive(true);
        SceneInstance<GameManager>.Instance.settingsMenu.OpenMenu();
    }

    public void GoToMainMenu()
    {
        // Data is saved before the fade begins, so the save happens before the scene changes.
        Singleton<OfflineDataManager>.Instance.SaveAllData(true, false);
        var sceneChanger = GetComponent<SceneChanger>();
        Singleton<UIUtilityManager>.Instance.FadeTransition(() =>
        {
            sceneChanger.ChangeScene("");
        }, null, -1f, -1f, -1f, -1f, LeanTweenType.easeInSine, LeanTweenType.easeOutSine, false);
    }
}
