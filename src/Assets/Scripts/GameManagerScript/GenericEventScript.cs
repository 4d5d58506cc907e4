/*
 * Runs inspector events on Execute, with a second event gated by a random roll, and can limit its
 * collider to a daily time window. When not available all the time, it listens to the day/night
 * manager's per-minute timeChanged event while enabled. It toggles the collider as the clock
 * enters or leaves the window.
 */
using UnityEngine;
using UnityEngine.Events;


public class GenericEventScript : MonoBehaviour
{
    public bool isAvailableAllTheTime = true; 
    public UnityEvent onEnter;
    public UnityEvent onEnterChance;

    [Header("Time related")]
    private Collider coll;
    public float timeStartAvailable;
    public float timeStopAvailable;
    bool isTriggerActive;


    void Start()
    {
        if (coll == null)
        {
            coll = GetComponent<Collider>();
        }

        if (!isAvailableAllTheTime && SceneInstance<GameManager>.Instance)
        {
            SceneInstance<GameManager>.Instance.dayNightManager.timeChanged.AddListener(CheckTime);
        }

        // ini buat first init cek
        if (SceneInstance<GameManager>.Instance.dayNightManager.timeOfDay >= timeStartAvailable && SceneInstance<GameManager>.Instance.dayNightManager.timeOfDay < timeStopAvailable)
        {
            // For a window whose start is before its stop, the flag starts opposite to the state
            // the window calls for. The first CheckTime call therefore sees a change and writes
            // coll.enabled.
            isTriggerActive = false;
        }
        else
        {
            isTriggerActive = true;
        }
    }
    void OnEnable()
    {
        if (!isAvailableAllTheTime && SceneInstance<GameManager>.Instance)
        {
            SceneInstance<GameManager>.Instance.dayNightManager.timeChanged.AddListener(CheckTime);
        }
    }
    void OnDisable()
    {
        if (!isAvailableAllTheTime && SceneInstance<GameManager>.Instance)
        {
            SceneInstance<GameManager>.Instance.dayNightManager.timeChanged.RemoveListener(CheckTime);
        }
    }

    void CheckTime(int hours, int minutes, float timeOfDay)
    {
        if (!isAvailableAllTheTime)
        {
            if (timeStartAvailable < timeStopAvailable)
            {
                if (timeOfDay >= timeStartAvailable && timeOfDay < timeStopAvailable)
                {
                    // The collider is only touched when the state changes.
                    if (!isTriggerActive)
                    {
                        isTriggerActive = true;
                        coll.enabled = true;
                    }
                }
                else
                {
                    if (isTriggerActive)
                    {
                        isTriggerActive = false;
                        coll.enabled = false;
                    }
                }
            }

            else
            {
                // When start is not before stop, the window wraps midnight. With 22 and 4, times
                // 23 and 2 are inside and 12 is outside, and equal values keep it open all day.
                if (timeOfDay >= timeStartAvailable || timeOfDay < timeStopAvailable)
                {
                    if (!isTriggerActive)
                    {
                        isTriggerActive = true;
                        coll.enabled = true;
                    }
                }
                else
                {
                    if (isTriggerActive)
                    {
                        isTriggerActive = false;
                        coll.enabled = false;
                    }
                }
            }
        }

    }

    /// <summary>
    /// onEnter always fires. Random.Range(1, 100) with ints returns 1 to 99, so the default chance
    /// of 50 passes on 49 of 99 rolls. A chance above 99 always passes, and 1 or less never does.
    /// </summary>
    public void Execute(float chance = 50f)
    {
        onEnter?.Invoke();
        int roll = Random.Range(1, 100);

        if (roll < chance)
        {
            onEnterChance?.Invoke();
        }
    }
}
