/*
 * Start shows the compensation popup when either ObscuredPrefs key "Bakso" or "Bakso2" holds a
 * non-empty value. GetCompensation first empties both keys so the popup stays hidden on later
 * starts. It then resets the offline data, adds 5,000,000 money and saves.
 */
using UnityEngine;
using CodeStage.AntiCheat.Storage;
public class Compensation : MonoBehaviour
{
    public GameObject popUpCompensation;
    void Start()
    {
        if (ObscuredPrefs.Get("Bakso", "") != "")
            popUpCompensation.SetActive(true);
        else
        {
            if (ObscuredPrefs.Get("Bakso2", "") != "")
            {
                popUpCompensation.SetActive(true);
            }

        }
    }
    public void GetCompensation()
    {
        ObscuredPrefs.Set("Bakso", "");
        ObscuredPrefs.Set("Bakso2", "");

        popUpCompensation.SetActive(false);
        Singleton<OfflineDataManager>.Instance.ResetAllData(false, false);
        Singleton<OfflineDataManager>.Instance.money += 5000000;
        Singleton<OfflineDataManager>.Instance.SaveAllData(false, false);
    }
}
