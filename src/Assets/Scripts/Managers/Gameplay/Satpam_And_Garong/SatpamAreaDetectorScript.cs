/*
 * When a collider tagged Thief enters this trigger while the linked SatpamScript is past the None
 * state and in work time, it is queued as that guard's target.
 */
using UnityEngine;

public class SatpamAreaDetectorScript : MonoBehaviour
{
    public SatpamScript satpam;

    private void OnTriggerEnter(Collider other)
    {
        if(satpam.currentState != SatpamState.None)
        {
            if(satpam.isWorkTime)
            {
                if(other.gameObject.CompareTag("Thief"))
                {
                    satpam.AddTargetBomber(other.transform);
                }
            }
        }
    }
}
