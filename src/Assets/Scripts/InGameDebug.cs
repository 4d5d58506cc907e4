/*
 * At startup, writes a one-time debug readout into a text label: the saved sign-in method, the
 * offline email and, when available, the user ID.
 */
using TMPro;
using UnityEngine;

public class InGameDebug : MonoBehaviour
{
    public TextMeshProUGUI mytext;

    // Start is called before the first frame update
    void Start()
    {
        mytext.text = "DEBUG\r\n";
        // GetInt returns 0 when the "method" key was never saved.
        mytext.text += "Auto SignIn Method = " + PlayerPrefs.GetInt("method").ToString();
        mytext.text += "\r\nEmail = " + OfflineDataManager.Instance.email +"\r\n";
        if(FirebaseManager.Instance != null )
            mytext.text += "User ID = " + FirebaseManager.Instance.User.UserId + "\r\n";
    }
}
