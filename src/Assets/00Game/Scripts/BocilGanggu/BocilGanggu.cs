/*
 * A NavMesh-driven visitor walks to a door target, knocks on a repeating timer, then runs to an
 * exit point and destroys itself. The State setter applies each state's agent, animation and audio
 * setup. Update polls distances every frame to move from walking to knocking, and from fleeing to
 * removal. Fleeing starts from the death event or a time-of-day check, and it is gated by a flag
 * on BocilGanggu system that every instance shares. SetTarget must run before Start, because Start
 * enters WalkToTarget, which reads the door target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public enum BocilGangguState
{
    WalkToTarget, KetukPintu, Exit
}

public class BocilGanggu : MonoBehaviour
{
    public float walkSpeed;
    public float kaburSpeed;
    public float delayKetuk;
    public AudioClip ketukPintuSound;

    private BocilGangguState _state;
    /// <summary>
    /// Every assignment re-runs that state's setup, even if the state is unchanged. Setting
    /// KetukPintu twice would start a second knocking loop.
    /// </summary>
    public BocilGangguState State
    {
        get
        {
            return _state;
        }
        set
        {
            _state = value;
            switch (_state)
            {
                case BocilGangguState.WalkToTarget:
                    nmAgent.enabled = true;
                    nmAgent.SetDestination(pintuTarget.position);
                    nmAgent.speed = walkSpeed;
                    anim.SetFloat("speed", 0.6f);
                    break;
                case BocilGangguState.KetukPintu:
                    nmAgent.enabled = false;
                    anim.SetFloat("speed", 0);
                    audioSource.clip = ketukPintuSound;
                    StartCoroutine(StartKetukPintu());
                    break;
                // No destination is set here; Update sets the exit destination every frame while
                // fleeing.
                case BocilGangguState.Exit:
                    nmAgent.enabled = true;
                    nmAgent.speed = kaburSpeed;
                    anim.SetFloat("speed", 0.6f);
                    break;
            }
        }
    }

    private NavMeshAgent nmAgent;
    private float startGangguTime;
    private Animator anim;
    private HealthController hc;
    private AudioSource audioSource;

    public float minTargetDist = 1f;
    private Transform exitTarget;
    private Transform pintuTarget;

    private void Start()
    {
        nmAgent = GetComponent<NavMeshAgent>();
        // Random.Range with ints excludes the upper bound, so the priority falls in 0–99.
        nmAgent.avoidancePriority = Random.Range(0, 100);
        anim = GetComponent<Animator>();
        hc = GetComponent<HealthController>();
        hc.OnDead.AddListener(() =>
        {
            Kabur();
        });
        audioSource = GetComponent<AudioSource>();
        State = BocilGangguState.WalkToTarget;
        if (SceneInstance<GameManager>.Instance)
        {
            // The spawn time of day is stored for CheckTime to compare against later.
            startGangguTime = SceneInstance<GameManager>.Instance.dayNightManager.timeOfDay;
            SceneInstance<GameManager>.Instance.dayNightManager.timeChanged.AddListener(CheckTime);
        }
    }

    private void OnDestroy()
    {
        // The listener is removed so the day/night event no longer calls CheckTime on a destroyed
        // object.
        if (SceneInstance<GameManager>.Instance)
            SceneInstance<GameManager>.Instance.dayNightManager.timeChanged.RemoveListener(CheckTime);
    }

    // Update is called once per frame
    void Update()
    {
        if (State == BocilGangguState.WalkToTarget)
        {
            if (nmAgent.isOnNavMesh)
            {
                nmAgent.SetDestination(pintuTarget.position);
            }
            // The distance is measured in the XZ plane, with both heights fixed at 1. A height gap
            // alone never blocks arrival, e.g. points 0.5 apart horizontally but 3 apart
            // vertically count as within a minTargetDist of 1.
            if (Vector3.Distance(new Vector3(transform.position.x, 1, transform.position.z), new Vector3(pintuTarget.position.x, 1, pintuTarget.position.z)) <= minTargetDist)
            {
                State = BocilGangguState.KetukPintu;
            }
        }
        else if (State == BocilGangguState.Exit)
        {
            if (nmAgent.isOnNavMesh)
            {
                nmAgent.SetDestination(exitTarget.transform.position);
                // The arrival check only runs while the agent is on the NavMesh.
                if (Vector3.Distance(new Vector3(transform.position.x, 1, transform.position.z), new Vector3(exitTarget.position.x, 1, exitTarget.position.z)) <= minTargetDist)
                {
                    // The system's spawned flag is cleared before this object is destroyed.
                    SceneInstance<BocilGangguSystem>.Instance.spawnedBocilGanggu = false;
                    Destroy(gameObject);
                }
            }
        }
    }

    IEnumerator StartKetukPintu()
    {
        anim.SetTrigger("Ketuk");
        SceneInstance<BocilGangguSystem>.Instance.audioInterior.Play();
        audioSource.Play();
        yield return new WaitForSeconds(delayKetuk);
        // Each pass starts a fresh copy after delayKetuk seconds, so knocking repeats until
        // StopAllCoroutines in Kabur ends it.
        StartCoroutine(StartKetukPintu());
    }

    void Kabur()
    {
        // The flag lives on the shared system and is not reset here, so once set it turns Kabur
        // into a no-op for every instance.
        if (SceneInstance<BocilGangguSystem>.Instance.bocilGangguKabur)
            return;
        SceneInstance<BocilGangguSystem>.Instance.bocilGangguKabur = true;
        StopAllCoroutines();
        State = BocilGangguState.Exit;
    }

    void CheckTime(int hour, int minute, float timeOfDay)
    {
        // Fleeing starts when the current time of day has dropped below the spawn value, as after
        // the clock wraps around, and it is no longer night.
        if(startGangguTime > timeOfDay && !SceneInstance<GameManager>.Instance.dayNightManager.IsNight)
        {
            Kabur();
        }
    }

    public void SetTarget(Transform target, Transform exitTarget)
    {
        this.pintuTarget = target;
        this.exitTarget = exitTarget;
    }
}
