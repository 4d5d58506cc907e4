/*
 * Forwards this object's trigger enter and exit messages to two UnityEvents, each passing the
 * other collider.
 */
using UnityEngine;
using UnityEngine.Events;

public class TriggerColliderEvent : MonoBehaviour
{
    public UnityEvent<Collider> onTriggerEnter = new UnityEvent<Collider>();
    public UnityEvent<Collider> onTriggerExit = new UnityEvent<Collider>();

    private void OnTriggerEnter(Collider other)
    {
        onTriggerEnter?.Invoke(other);
    }

    private void OnTriggerExit(Collider other)
    {
        onTriggerExit?.Invoke(other);
    }
}
