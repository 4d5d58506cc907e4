/*
 * On Start, hides every non-null object in activeOnMobile and shows every non-null object in
 * activeOnPC. No platform is checked, and null entries are skipped.
 */
using UnityEngine;

public class MobilePCGameObjectActivator : MonoBehaviour
{
    public GameObject[] activeOnMobile;
    public GameObject[] activeOnPC;

    private void Start()
    {
        foreach (GameObject obj in activeOnMobile)
        {
            if (obj != null)
            {
                obj.SetActive(false);
            }
        }

        foreach (GameObject obj in activeOnPC)
        {
            if (obj != null)
            {
                obj.SetActive(true);
            }
        }
    }
}
