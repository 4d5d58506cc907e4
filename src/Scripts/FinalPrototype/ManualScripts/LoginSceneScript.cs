/*
 * Shows one of two language objects on the login screen to match the language stored in
 * OfflineDataManager. Toggling flips between Indonesian and English and then refreshes both
 * objects the same way.
 */
using UnityEngine;

public class LoginSceneScript : MonoBehaviour
{
    public GameObject languageID;
    public GameObject languageEN;

    private void Start()
    {
        languageID.SetActive(Singleton<OfflineDataManager>.Instance.LanguageUsed == Language.Indonesia);
        languageEN.SetActive(Singleton<OfflineDataManager>.Instance.LanguageUsed == Language.English);
    }

    public void ToggleLanguage()
    {
        // Any value other than Indonesia switches to Indonesia, so the toggle always lands on one
        // of the two supported languages.
        Singleton<OfflineDataManager>.Instance.LanguageUsed =
             (Singleton<OfflineDataManager>.Instance.LanguageUsed == Language.Indonesia)
             ? Language.English : Language.Indonesia;

        languageID.SetActive(Singleton<OfflineDataManager>.Instance.LanguageUsed == Language.Indonesia);
        languageEN.SetActive(Singleton<OfflineDataManager>.Instance.LanguageUsed == Language.English);
    }
}
