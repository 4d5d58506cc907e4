/*
 * Repeatedly compares stored and in-scene money, and each stored stock amount, against configured
 * limits, and shows the banned popup once any value reaches its limit. LogOut signs out through
 * Firebase and returns to the login scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Punisher : MonoBehaviour
{
    public float maxNormalMoney;
    public float maxNormalStockAmount;
    [Space]
    public float intervalCheck;
    public GameObject bannedPopUp;

    void Start()
    {

        StartCoroutine(ContinousCheckingCheater());
    }


    IEnumerator ContinousCheckingCheater()
    {
        // An interval below one second falls back to ten seconds.
        if (intervalCheck < 1)
        {

            intervalCheck = 10;
        }

        // The loop runs for as long as this component's coroutine lives; this code never hides the
        // popup again once it is shown.
        while (true)
        {
            if (Singleton<OfflineDataManager>.Instance != null)
            {

                if (Singleton<OfflineDataManager>.Instance.money >= maxNormalMoney)
                {

                    bannedPopUp.SetActive(true);
                }

                foreach (var item in Singleton<OfflineDataManager>.Instance.stockAmountList)
                {
                    if (item >= maxNormalStockAmount)
                    {
                        bannedPopUp.SetActive(true);

                        // One stock item at or above the limit is enough, so the rest are skipped.
                        break;
                    }
                }
            }

            if (SceneInstance<GameManager>.Instance != null && SceneInstance<GameManager>.Instance.Money >= maxNormalMoney)
            {

                bannedPopUp.SetActive(true);
            }

            // A realtime wait keeps the checks running even when the time scale is zero.
            yield return new WaitForSecondsRealtime(intervalCheck);
        }
    }



    public void LogOut()
    {

        // The login scene is loaded only when a Firebase manager instance exists.
        if (FirebaseManager.Instance != null)
        {

            FirebaseManager.Instance.SignOutButton();
            SceneManager.LoadScene("LoginScene");
        }
    }
}
