/*
 * Cancels every LeanTween tween on this GameObject when it is destroyed; overrides should call the
 * base.
 */
using UnityEngine;

public class CancelLeantweenOnDestory : MonoBehaviour
{
    protected virtual void OnDestroy()
    {
        LeanTween.cancel(gameObject);
    }
}
