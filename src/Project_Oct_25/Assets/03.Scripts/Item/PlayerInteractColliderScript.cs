/*
 * Forwards trigger enter and exit events from this object's collider to the assigned
 * PlayerInteractScript, which must be set.
 */
using UnityEngine;

public class PlayerInteractColliderScript : MonoBehaviour
{
    public PlayerInteractScript playerInteractScript;

    private void OnTriggerEnter(Collider other)
    {
        playerInteractScript.TriggerEnter(other);
    }

    private void OnTriggerExit(Collider other)
    {
        playerInteractScript.TriggerExit(other);
    }
}
