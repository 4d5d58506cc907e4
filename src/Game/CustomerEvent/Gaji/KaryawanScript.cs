/*
 * Abstract base for hired NPC workers that combines navigation, pay and work-shift hooks. Start
 * caches the agent, animator and audio source for subclasses. PayKaryawan is the shared pay path:
 * it extends timerPay by the scene-wide increase, hides the reaction canvas, and then hands over
 * to the subclass's Paid.
 */
using UnityEngine;
using UnityEngine.AI;

public abstract class KaryawanScript : MonoBehaviour
{
    protected NavMeshAgent nmAgent;
    protected Animator anim;
    protected AudioSource sfx;

    [Header("Karyawan")]
    public KaryawanType karyawanType;
    public string karyawanID;

    [Header("Gaji")]
    [ExposedObjectReference] public GajiData gajiData;
    public float timerPay;
    public GameObject canvasReaction;

    [Header("Pos")]
    public Transform idlePos;
    public Transform outOfTownPos;
    public bool isWorkTime;
    public float tweenToIdlePosDur;
    public float targetMinDist;

    [Header("Speed")]
    public float walkSpeed;
    public float runSpeed;

    public abstract void SetHiredAtStart();
    public abstract void SetHireAfterQuest();
    public abstract void Paid();

    public abstract void StartWorkTime();
    public abstract void DoneWorkTime();

    public abstract void SetSpawnPos(bool isWorkTime);


    /// <summary>
    /// Overriding subclasses must call base.Start, or else nmAgent, anim and sfx stay null.
    /// </summary>
    protected virtual void Start()
    {
        nmAgent = GetComponent<NavMeshAgent>();
        anim = GetComponent<Animator>();
        sfx = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Pay time is added to timerPay rather than reset, so paying early stacks onto the time that
    /// is left.
    /// </summary>
    public void PayKaryawan()
    {
        timerPay += GajiSceneInstance.Instance.durationIncrease;
        canvasReaction.SetActive(false);
        // Paid runs last, after the timer and the canvas are updated, so the subclass sees the new
        // state.
        Paid();
    }
}
