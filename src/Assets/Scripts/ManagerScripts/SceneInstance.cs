/*
 * Per-scene static instance: the last Awake wins, and OnDestroy clears Instance only while it
 * still points to this object.
 */
using UnityEngine;

public abstract class SceneInstance<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        Instance = this as T;
    }

    protected virtual void OnDestroy()
    {
        if (ReferenceEquals(Instance, this))
        {
            Instance = null;
        }
    }
}
