/*
 * An interaction trigger that runs an inspector event when executed, optionally limited to a daily
 * time window. Outside the window the collider is disabled and the trigger removes itself from the
 * player's interact script; inside the window the collider comes back on. Window checks arrive
 * through the day/night manager's timeChanged event while the component is enabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class GenericTriggerEventScript : TriggerEventBaseClass
{
    public bool isAvailableAllTheTime = true;
    public UnityEvent onInteract;

    [Header("Time related")]
    private Collider coll;
    public float timeStartAvailable;
    public float timeStopAvailable;
    bool isTriggerActive;

    void Start()
    {
        if(coll == null)
        {
            coll = GetComponent<Collider>();
        }

        if (!isAvailableAllTheTime && SceneInstance<GameManager>.Instance)
        {
            SceneInstance<GameManager>.Instance.dayNightManager.timeChanged.AddListener(CheckTime);
        }

        // The first-init check handles both a normal and a midnight-wrapping window. In either
        // case the flag starts opposite to the state the window calls for, so the first CheckTime
        // call sees a change and sets the collider.
        if (timeStartAvailable < timeStopAvailable)
        {
            // ini buat first init cek
            if (SceneInstance<GameManager>.Instance.dayNightManager.timeOfDay >= timeStartAvailable && SceneInstance<GameManager>.Instance.dayNightManager.timeOfDay < timeStopAvailable)
            {
                isTriggerActive = false;
            }
            else
            {
                isTriggerActive = true;
            }
        }
        else
        {
            if (SceneInstance<GameManager>.Instance.dayNightManager.timeOfDay >= timeStartAvailable || SceneInstance<GameManager>.Instance.dayNightManager.timeOfDay < timeStopAvailable)
            {
                isTriggerActive = false;
            }
            else
            {
                isTriggerActive = true;
            }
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
                        // Also drops this trigger from the player's interact script so the script
                        // is not left holding a trigger whose collider is off.
                        SceneInstance<GameManager>.Instance.playerScript.PlayerInteractScript.ClearTriggerEvent(this);
                    }
                }
            }

            else
            {
                // This is a wrapping window. For example, start 20 and stop 2 keep it active from
                // 20:00 through 01:59.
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
                        SceneInstance<GameManager>.Instance.playerScript.PlayerInteractScript.ClearTriggerEvent(this);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The trigger clears itself from the player's interact script after every use, so it does not
    /// stay registered once its event has run.
    /// </summary>
    public override void Execute()
    {
        base.Execute();
        onInteract?.Invoke();

        SceneInstance<GameManager>.Instance.playerScript.PlayerInteractScript.ClearTriggerEvent(this);
    }
}
