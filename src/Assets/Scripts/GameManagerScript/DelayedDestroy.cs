/*
 * Acts after the object is enabled and `duration` seconds pass. It either destroys the object or
 * deactivates it again, and in deactivate mode it re-arms each time the object is re-enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DelayedDestroy : MonoBehaviour
{
    [Header("Kalau false maka dijadikan set active false")]
    public bool isDestroy;
    public float duration;

    /// <summary>
    /// Stops one enable from scheduling the action twice. In destroy mode it is never reset.
    /// </summary>
    private bool isCalled;
    private void OnEnable()
    {
        if (!isCalled)
        {
            if (isDestroy)
            {
                Destroy(gameObject, duration);
            }
            else
            {
                StartCoroutine(delayCall());
            }
            isCalled = true;
        }
    }

    private void OnDisable()
    {
        // The coroutine stops when the object is disabled, so the flag is cleared here to let the
        // next enable restart the timer.
        if (!isDestroy) isCalled = false;
    }

    IEnumerator delayCall()
    {
        yield return new WaitForSeconds(duration);
        gameObject.SetActive(false);
        isCalled = false;
    }
}
