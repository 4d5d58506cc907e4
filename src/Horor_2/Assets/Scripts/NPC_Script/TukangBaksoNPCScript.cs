/*
 * Runs one NPC through a day cycle: fetching, carrying and parking its gerobak, running from a
 * pocong, walking home to sleep and walking back to work. The State setter configures the
 * NavMeshAgent, its speed, the animator layer and bools, and sets the destination when the state
 * has a target. Update polls horizontal distance every frame; on arrival it attaches or detaches
 * the gerobak, tweens into place and advances the state. FixedUpdate re-issues the current state's
 * destination every physics step, so a moving gerobak keeps being followed. GoHome and GoToWork
 * redirect a cycle in progress by mapping the current state to the matching step of the other
 * route, and update the gerobak's open and closed flags shared through GameManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Expects a NavMeshAgent, Animator and AudioSource on the same GameObject; gerobak and gerobakRB
/// come from GameManager in Start, so Start must run before Update reads them.
/// </summary>
public class TukangBaksoNPCScript : MonoBehaviour
{
    TukangBaksoState _state;

    public TukangBaksoState State
    {
        get { return _state; }

        // Every assignment runs all the side effects, including re-assigning the same value, which
        // re-issues the destination.
        set
        {
            _state = value;

            // In these standing states the agent is disabled, so it neither moves nor fights the
            // position tweens.
            if(_state == TukangBaksoState.Inactive || _state == TukangBaksoState.TakutAdaPocong || _state == TukangBaksoState.Tidur)
            {
                nmAgent.enabled = false;
                anim.SetFloat("speed", 0);
            }
            else if (_state == TukangBaksoState.WalkAmbilGerobak || _state == TukangBaksoState.BawaGerobakWalkBack || _state == TukangBaksoState.WalkToIdle
                || _state == TukangBaksoState.AmbilGerobakPulang || _state == TukangBaksoState.JalanKeTempatGerobakRumah
                || _state == TukangBaksoState.JalanKeTempatTidur || _state == TukangBaksoState.JalanKeluarRumah || _state == TukangBaksoState.AmbilGerobakDariRumah || _state == TukangBaksoState.JalanKerja)
            {
                // Walking states take their speed from StatsSceneInstance, not from walkMoveSpeed.
                // JalanKePintuMasukRumah and Idle match none of these branches and leave the
                // agent's enabled flag and speed as they were.
                nmAgent.enabled = true;
                nmAgent.speed = SceneInstance<StatsSceneInstance>.Instance.GetTukangBaksoWalkingSpeed();
                anim.SetFloat("speed", 0.5f);
            }
            else if (_state == TukangBaksoState.KaburAdaPocong)
            {
                nmAgent.enabled = true;
                // Running away is the only state using runMoveSpeed, with the full-speed animation
                // value.
                nmAgent.speed = runMoveSpeed;
                anim.SetFloat("speed", 1f);
            }

            // The destination block runs after the agent is enabled above, because SetDestination
            // needs an enabled agent placed on the NavMesh; the isOnNavMesh checks skip it
            // otherwise.
            if (State == TukangBaksoState.WalkAmbilGerobak || State == TukangBaksoState.AmbilGerobakPulang || State == TukangBaksoState.AmbilGerobakDariRumah)
            {
                if (nmAgent.isOnNavMesh)
                {
                    // The gerobak's height is flattened to 0 when it is used as the target.
                    if(gerobak != null)
                        nmAgent.SetDestination(new Vector3(gerobak.transform.position.x, 0, gerobak.transform.position.z));
                }
            }
            else if (State == TukangBaksoState.BawaGerobakWalkBack || State == TukangBaksoState.WalkToIdle || State == TukangBaksoState.JalanKerja)
            {
                if (nmAgent.isOnNavMesh)
                {
                    if(idlePos != null)
                        nmAgent.SetDestination(idlePos.position);
                }
            }
            else if (State == TukangBaksoState.KaburAdaPocong)
            {
                if (nmAgent.isOnNavMesh)
                {
                    if(kaburAdaPocongPos != null)
                        nmAgent.SetDestination(kaburAdaPocongPos.position);
                }
            }
            else if (State == TukangBaksoState.JalanKeTempatGerobakRumah)
            {
                if (nmAgent.isOnNavMesh)
                {
                    if(posisiGerobakDiRumah != null)
                        nmAgent.SetDestination(posisiGerobakDiRumah.position);
                }
            }
            else if (State == TukangBaksoState.JalanKePintuMasukRumah)
            {
                if (nmAgent.isOnNavMesh)
                {
                    if(pintuMasukRumah != null)
                        nmAgent.SetDestination(pintuMasukRumah.position);
                }
            }
            else if (State == TukangBaksoState.JalanKeTempatTidur)
            {
                if (nmAgent.isOnNavMesh)
                {
                    if(posisiTidur != null)
                        nmAgent.SetDestination(posisiTidur.position);
                }
            }
            else if (State == TukangBaksoState.JalanKeluarRumah)
            {
                if (nmAgent.isOnNavMesh)
                {
                    if(pintuKeluarRumah != null)
                        nmAgent.SetDestination(pintuKeluarRumah.position);
                }
            }

            #region Gerobak Animation

            // Layer 1 gets full weight only in the three states where the gerobak is being
            // carried, and zero weight in all others.
            if(_state == TukangBaksoState.BawaGerobakWalkBack || _state == TukangBaksoState.JalanKeTempatGerobakRumah || _state == TukangBaksoState.JalanKerja)
            {
                anim.SetLayerWeight(1, 1);
            }
            else
            {
                anim.SetLayerWeight(1, 0);
            }

            #endregion

            #region Tidur Animation

            // isSleeping is true only in Tidur and is cleared on any other assignment.
            if (_state == TukangBaksoState.Tidur)
            {
                anim.SetBool("isSleeping", true);
            }
            else
            {
                anim.SetBool("isSleeping", false);
            }

            #endregion
        }
    }

    private NavMeshAgent nmAgent;
    private Animator anim;
    private AudioSource audioSource;

    /// <summary>
    /// Work spot; when the NPC arrives here carrying the gerobak, the gerobak is tweened to
    /// gerobakOriginalPos.
    /// </summary>
    public Transform idlePos;

    /// <summary>
    /// Horizontal arrival radius, inclusive, used for every target checked in Update.
    /// </summary>
    public float minTargetDist;

    /// <summary>
    /// Duration of every snap-into-place tween, for both the NPC and the gerobak.
    /// </summary>
    public float tweenToPosDur;

    public float walkMoveSpeed;
    public float runMoveSpeed;

    [Header("Canvas")]
    public TukangBaksoTimerCanvasScript timerCanvas;

    #region Variables

    [Header("Bawa Gerobak")]
    public Transform bawaGerobakItemParent;
    /// <summary>
    /// Set from GameManager in Start; JalanAmbilGerobak can replace it with another object.
    /// </summary>
    GameObject gerobak;
    Rigidbody gerobakRB;
    /// <summary>
    /// Resting pose the gerobak is tweened to once the NPC returns to idlePos.
    /// </summary>
    public Transform gerobakOriginalPos;

    #region SFX

    public AudioClip angkatGerobakSound;

    #endregion

    #endregion

    [Header("Pocong")]
    public Transform kaburAdaPocongPos;

    [Header("Rumah")]
    public Transform posisiGerobakDiRumah;
    /// <summary>
    /// Reaching this door on the way home teleports the NPC to pintuKeluarRumah, so the two doors
    /// act as linked endpoints.
    /// </summary>
    public Transform pintuMasukRumah;
    /// <summary>
    /// Reaching this door on the way out teleports the NPC to pintuMasukRumah.
    /// </summary>
    public Transform pintuKeluarRumah;
    /// <summary>
    /// Sleeping spot, used both by the walk home and by SpawnAtHome.
    /// </summary>
    public Transform posisiTidur;

    private void Awake()
    {
        nmAgent = GetComponent<NavMeshAgent>();
        anim = GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();
    }

    // Start is called before the first frame update
    void Start()
    {
        // The timer canvas starts hidden until cooking begins.
        timerCanvas.gameObject.SetActive(false);

        // Runs after every Awake, so the GameManager scene instance is read once here rather than
        // during Awake.
        gerobak = SceneInstance<GameManager>.Instance.gerobak.gameObject;
        gerobakRB = gerobak.GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        if (State == TukangBaksoState.WalkAmbilGerobak)
        {
            // Y is set to 1 on both points so only horizontal distance is compared with
            // minTargetDist.
            if (Vector3.Distance(new Vector3(transform.position.x, 1, transform.position.z), new Vector3(gerobak.transform.position.x, 1, gerobak.transform.position.z)) <= minTargetDist)
            {
                // Kinematic mode stops the Rigidbody from simulating while the gerobak is
                // parented, and the colliders are turned off while it is carried.
                gerobakRB.isKinematic = true;

                SceneInstance<GameManager>.Instance.gerobak.SetGerobakColliders(false);

                // Parenting to bawaGerobakItemParent with a zero local pose makes the gerobak
                // follow the carry point exactly.
                gerobak.transform.parent = bawaGerobakItemParent;
                gerobak.transform.localPosition = Vector3.zero;
                gerobak.transform.localRotation = Quaternion.Euler(Vector3.zero);

                audioSource.clip = angkatGerobakSound;
                audioSource.Play();

                // The new state retargets the agent to idlePos and turns on the carrying layer.
                State = TukangBaksoState.BawaGerobakWalkBack;
            }
        }
        else if (State == TukangBaksoState.BawaGerobakWalkBack)
        {
            if (Vector3.Distance(new Vector3(transform.position.x, 1, transform.position.z), new Vector3(idlePos.position.x, 1, idlePos.position.z)) <= minTargetDist)
            {
                // Colliders come back before the gerobak is released, but it stays kinematic, so
                // the tween rather than physics places it.
                SceneInstance<GameManager>.Instance.gerobak.SetGerobakColliders(true);

                gerobak.transform.parent = null;

                LeanTween.move(gerobak, gerobakOriginalPos.position, tweenToPosDur).setEaseInOutSine();
                LeanTween.rotate(gerobak, gerobakOriginalPos.rotation.eulerAngles, tweenToPosDur).setEaseInOutSine();

                LeanTween.move(gameObject, idlePos.position, tweenToPosDur).setEaseInOutSine();
                LeanTween.rotate(gameObject, idlePos.rotation.eulerAngles, tweenToPosDur).setEaseInOutSine();

                State = TukangBaksoState.Idle;

                // Clearing IsStolen here marks the gerobak as recovered only once it is back at
                // work.
                SceneInstance<GameManager>.Instance.gerobak.IsStolen = false;
            }
        }
        else if (State == TukangBaksoState.KaburAdaPocong)
        {
            // After fleeing, the NPC snaps to the spot's pose and becomes scared, which also hides
            // the timer.
            if (Vector3.Distance(new Vector3(transform.position.x, 1, transform.position.z), new Vector3(kaburAdaPocongPos.position.x, 1, kaburAdaPocongPos.position.z)) <= minTargetDist)
            {
                LeanTween.move(gameObject, kaburAdaPocongPos.position, tweenToPosDur).setEaseInOutSine();
                LeanTween.rotate(gameObject, kaburAdaPocongPos.rotation.eulerAngles, tweenToPosDur).setEaseInOutSine();

                State = TukangBaksoState.TakutAdaPocong;

                SetScared(true);
            }
        }
        else if(State == TukangBaksoState.WalkToIdle)
        {
            // On arrival the NPC settles at idlePos, and the gerobak is then asked to re-check
            // cooking and going home.
            if(Vector3.Distance(new Vector3(transform.position.x, 1, transform.position.z), new Vector3(idlePos.position.x, 1, idlePos.position.z)) <= minTargetDist)
            {

                LeanTween.move(gameObject, idlePos.position, tweenToPosDur).setEaseInOutSine();
                LeanTween.rotate(gameObject, idlePos.rotation.eulerAngles, tweenToPosDur).setEaseInOutSine();

                State = TukangBaksoState.Idle;

                SceneInstance<GameManager>.Instance.gerobak.CheckShouldCook();
                SceneInstance<GameManager>.Instance.gerobak.CheckTukangBaksoCanGoHome(false);
            }
        }
        #region Pulang

        else if(State == TukangBaksoState.AmbilGerobakPulang)
        {
            // Same pickup as WalkAmbilGerobak, but the gerobak is also closed and its open/closed
            // interaction is refreshed before heading home.
            if (Vector3.Distance(new Vector3(transform.position.x, 1, transform.position.z), new Vector3(gerobak.transform.position.x, 1, gerobak.transform.position.z)) <= minTargetDist)
            {
                gerobakRB.isKinematic = true;

                SceneInstance<GameManager>.Instance.gerobak.SetGerobakColliders(false);

                gerobak.transform.parent = bawaGerobakItemParent;
                gerobak.transform.localPosition = Vector3.zero;
                gerobak.transform.localRotation = Quaternion.Euler(Vector3.zero);

                audioSource.clip = angkatGerobakSound;
                audioSource.Play();

                SceneInstance<GameManager>.Instance.gerobak.isOpen = false;
                SceneInstance<GameManager>.Instance.gerobak.isClosedInteraction = true;
                SceneInstance<GameManager>.Instance.gerobak.interactionTriggerBukaTutup.SetOpenClosed();

                State = TukangBaksoState.JalanKeTempatGerobakRumah;
            }
        }
        else if(State == TukangBaksoState.JalanKeTempatGerobakRumah)
        {
            // The gerobak is dropped at the house spot and tweened into its pose there, and the
            // NPC continues to the door.
            if(Vector3.Distance(new Vector3(transform.position.x, 1, transform.position.z), new Vector3(posisiGerobakDiRumah.position.x, 1, posisiGerobakDiRumah.position.z)) <= minTargetDist)
            {
                SceneInstance<GameManager>.Instance.gerobak.SetGerobakColliders(true);

                gerobak.transform.parent = null;

                LeanTween.move(gerobak, posisiGerobakDiRumah.position, tweenToPosDur).setEaseInOutSine();
                LeanTween.rotate(gerobak, posisiGerobakDiRumah.rotation.eulerAngles, tweenToPosDur).setEaseInOutSine();

                State = TukangBaksoState.JalanKePintuMasukRumah;
            }
        }
        else if(State == TukangBaksoState.JalanKePintuMasukRumah)
        {
            // The agent is disabled before the transform is moved so it does not pull the NPC
            // back. Teleport re-enables it at the other door, and the state is set afterwards so
            // the setter's SetDestination runs on the enabled agent at the new spot.
            if(Vector3.Distance(new Vector3(transform.position.x, 1, transform.position.z), new Vector3(pintuMasukRumah.position.x, 1, pintuMasukRumah.position.z)) <= minTargetDist)
            {
                nmAgent.enabled = false;

                Teleport(pintuKeluarRumah);

                State = TukangBaksoState.JalanKeTempatTidur;
            }
        }
        else if (State == TukangBaksoState.JalanKeTempatTidur)
        {
            // The NPC snaps to the bed pose; Tidur disables the agent and sets isSleeping.
            if (Vector3.Distance(new Vector3(transform.position.x, 1, transform.position.z), new Vector3(posisiTidur.position.x, 1, posisiTidur.position.z)) <= minTargetDist)
            {
                LeanTween.move(gameObject, posisiTidur.position, tweenToPosDur).setEaseInOutSine();
                LeanTween.rotate(gameObject, posisiTidur.rotation.eulerAngles, tweenToPosDur).setEaseInOutSine();

                State = TukangBaksoState.Tidur;
            }
        }
        else if(State == TukangBaksoState.JalanKeluarRumah)
        {
            // Mirror of the entry door: reaching the exit door teleports the NPC out by the entry
            // door.
            if (Vector3.Distance(new Vector3(transform.position.x, 1, transform.position.z), new Vector3(pintuKeluarRumah.position.x, 1, pintuKeluarRumah.position.z)) <= minTargetDist)
            {
                nmAgent.enabled = false;

                Teleport(pintuMasukRumah);

                State = TukangBaksoState.AmbilGerobakDariRumah;
            }
        }
        else if(State == TukangBaksoState.AmbilGerobakDariRumah)
        {
            // Pickup at the house, after which the NPC carries the gerobak to work.
            if (Vector3.Distance(new Vector3(transform.position.x, 1, transform.position.z), new Vector3(gerobak.transform.position.x, 1, gerobak.transform.position.z)) <= minTargetDist)
            {
                gerobakRB.isKinematic = true;

                SceneInstance<GameManager>.Instance.gerobak.SetGerobakColliders(false);

                gerobak.transform.parent = bawaGerobakItemParent;
                gerobak.transform.localPosition = Vector3.zero;
                gerobak.transform.localRotation = Quaternion.Euler(Vector3.zero);

                audioSource.clip = angkatGerobakSound;
                audioSource.Play();

                State = TukangBaksoState.JalanKerja;
            }
        }
        else if(State == TukangBaksoState.JalanKerja)
        {
            // At work the gerobak is set down and marked not stolen, opened, and has its
            // interaction refreshed, and the NPC settles at idlePos.
            if(Vector3.Distance(new Vector3(transform.position.x, 1, transform.position.z), new Vector3(idlePos.position.x, 1, idlePos.position.z)) <= minTargetDist)
            {
                SceneInstance<GameManager>.Instance.gerobak.SetGerobakColliders(true);

                gerobak.transform.parent = null;

                LeanTween.move(gerobak, gerobakOriginalPos.position, tweenToPosDur).setEaseInOutSine();
                LeanTween.rotate(gerobak, gerobakOriginalPos.rotation.eulerAngles, tweenToPosDur).setEaseInOutSine();

                SceneInstance<GameManager>.Instance.gerobak.IsStolen = false;
                SceneInstance<GameManager>.Instance.gerobak.isOpen = true;
                SceneInstance<GameManager>.Instance.gerobak.isClosedInteraction = false;
                SceneInstance<GameManager>.Instance.gerobak.interactionTriggerBukaTutup.SetOpenClosed();

                LeanTween.move(gameObject, idlePos.position, tweenToPosDur).setEaseInOutSine();
                LeanTween.rotate(gameObject, idlePos.rotation.eulerAngles, tweenToPosDur).setEaseInOutSine();

                State = TukangBaksoState.Idle;
            }
        }

        #endregion
    }

    /// <summary>
    /// Repeats the setter's destination table every physics step, so a target that moves keeps
    /// being followed; the states in the standing branch have no entry here and are skipped.
    /// </summary>
    private void FixedUpdate()
    {
        #region Make Sure NavMesh Destination Is Correct

        if (State == TukangBaksoState.WalkAmbilGerobak || State == TukangBaksoState.AmbilGerobakPulang || State == TukangBaksoState.AmbilGerobakDariRumah)
        {
            if (nmAgent.isOnNavMesh)
            {
                if(gerobak != null)
                    nmAgent.SetDestination(new Vector3(gerobak.transform.position.x, 0, gerobak.transform.position.z));
            }
        }
        else if (State == TukangBaksoState.BawaGerobakWalkBack || State == TukangBaksoState.WalkToIdle || State == TukangBaksoState.JalanKerja)
        {
            if (nmAgent.isOnNavMesh)
            {
                if(idlePos != null)
                    nmAgent.SetDestination(idlePos.position);
            }
        }
        else if(State == TukangBaksoState.KaburAdaPocong)
        {
            if (nmAgent.isOnNavMesh)
            {
                if(kaburAdaPocongPos != null)
                    nmAgent.SetDestination(kaburAdaPocongPos.position);
            }
        }
        else if(State == TukangBaksoState.JalanKeTempatGerobakRumah)
        {
            if (nmAgent.isOnNavMesh)
            {
                if(posisiGerobakDiRumah != null)
                    nmAgent.SetDestination(posisiGerobakDiRumah.position);
            }
        }
        else if(State == TukangBaksoState.JalanKePintuMasukRumah)
        {
            if (nmAgent.isOnNavMesh)
            {
                if(pintuMasukRumah != null)
                    nmAgent.SetDestination(pintuMasukRumah.position);
            }
        }
        else if(State == TukangBaksoState.JalanKeTempatTidur)
        {
            if (nmAgent.isOnNavMesh)
            {
                if(posisiTidur != null)
                    nmAgent.SetDestination(posisiTidur.position);
            }
        }
        else if(State == TukangBaksoState.JalanKeluarRumah)
        {
            if (nmAgent.isOnNavMesh)
            {
                if(pintuKeluarRumah != null)
                    nmAgent.SetDestination(pintuKeluarRumah.position);
            }
        }

        #endregion
    }

    /// <summary>
    /// The timer canvas is shown exactly while cooking is on.
    /// </summary>
    public void SetCooking(bool isCooking)
    {
        anim.SetBool("cooking", isCooking);
        timerCanvas.gameObject.SetActive(isCooking);
    }

    /// <summary>
    /// Being scared hides the timer, but becoming unscared does not show it again; that is left to
    /// SetCooking.
    /// </summary>
    public void SetScared(bool isScared)
    {
        anim.SetBool("scared", isScared);

        if (isScared)
        {
            timerCanvas.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The target is assigned before the state so the setter's SetDestination heads for the new
    /// gerobak.
    /// </summary>
    public void JalanAmbilGerobak(GameObject targetGerobak)
    {
        gerobak = targetGerobak;

        State = TukangBaksoState.WalkAmbilGerobak;
    }

    public void KaburAdaPocong()
    {
        State = TukangBaksoState.KaburAdaPocong;
    }

    /// <summary>
    /// Clears the scared animation after the state change sends the NPC back to idlePos.
    /// </summary>
    public void WalkToIdle()
    {
        State = TukangBaksoState.WalkToIdle;

        SetScared(false);
    }

    /// <summary>
    /// Callers disable the agent first; this writes the pose directly and then re-enables the agent
    /// at the new point.
    /// </summary>
    void Teleport(Transform target)
    {
        transform.position = target.position;
        transform.rotation = target.rotation;

        nmAgent.enabled = true;
    }

    /// <summary>
    /// The state is set first so Tidur disables the agent, and the direct transform write is then
    /// not undone by it.
    /// </summary>
    public void SpawnAtHome()
    {
        State = TukangBaksoState.Tidur;
        transform.position = posisiTidur.position;
        transform.rotation = posisiTidur.rotation;
    }

    /// <summary>
    /// Maps the current step of the work route to the matching step of the home route. Before
    /// pickup it goes to fetch the gerobak for home; while carrying to work it goes to the house
    /// spot; when leaving the house it goes back to bed; when fetching from the house it goes back
    /// to the door. States not listed, including Idle, are left as they are.
    /// </summary>
    public void GoHome()
    {
        if(State == TukangBaksoState.Inactive || State == TukangBaksoState.WalkAmbilGerobak)
            State = TukangBaksoState.AmbilGerobakPulang;
        else if(State == TukangBaksoState.BawaGerobakWalkBack || State == TukangBaksoState.JalanKerja)
        {
            // The gerobak is closed here because this branch skips the AmbilGerobakPulang pickup,
            // which would otherwise close it.
            State = TukangBaksoState.JalanKeTempatGerobakRumah;
            SceneInstance<GameManager>.Instance.gerobak.isOpen = false;
            SceneInstance<GameManager>.Instance.gerobak.isClosedInteraction = true;
            SceneInstance<GameManager>.Instance.gerobak.interactionTriggerBukaTutup.SetOpenClosed();
        }
        else if(State == TukangBaksoState.JalanKeluarRumah)
        {
            State = TukangBaksoState.JalanKeTempatTidur;
            SceneInstance<GameManager>.Instance.gerobak.isOpen = false;
            SceneInstance<GameManager>.Instance.gerobak.isClosedInteraction = true;
            SceneInstance<GameManager>.Instance.gerobak.interactionTriggerBukaTutup.SetOpenClosed();
        }
        else if(State == TukangBaksoState.AmbilGerobakDariRumah)
        {
            State = TukangBaksoState.JalanKePintuMasukRumah;
            SceneInstance<GameManager>.Instance.gerobak.isOpen = false;
            SceneInstance<GameManager>.Instance.gerobak.isClosedInteraction = true;
            SceneInstance<GameManager>.Instance.gerobak.interactionTriggerBukaTutup.SetOpenClosed();
        }
    }

    public void SpawnAtWork()
    {

    }

    /// <summary>
    /// Reverse of GoHome: each home-route step maps to the matching work-route step. No gerobak
    /// flags change here; the gerobak is opened on arrival in JalanKerja.
    /// </summary>
    public void GoToWork()
    {
        if(State == TukangBaksoState.AmbilGerobakPulang)
        {
            // The gerobak has not been picked up yet in this state, so the NPC simply walks back
            // to idlePos.
            State = TukangBaksoState.WalkToIdle;
        }
        else if(State == TukangBaksoState.JalanKeTempatGerobakRumah)
        {
            State = TukangBaksoState.JalanKerja;
        }
        else if(State == TukangBaksoState.JalanKePintuMasukRumah)
        {
            State = TukangBaksoState.AmbilGerobakDariRumah;
        }
        else if(State == TukangBaksoState.JalanKeTempatTidur || State == TukangBaksoState.Tidur)
        {
            State = TukangBaksoState.JalanKeluarRumah;
        }
    }

    #region Coroutines

    /// <summary>
    /// Uses the same destination table as FixedUpdate, repeated in a loop for as long as the
    /// coroutine runs.
    /// </summary>
    IEnumerator CheckSetNavMeshDestination()
    {
        while (true)
        {
            if (State == TukangBaksoState.WalkAmbilGerobak || State == TukangBaksoState.AmbilGerobakPulang || State == TukangBaksoState.AmbilGerobakDariRumah)
            {
                if (nmAgent.isOnNavMesh)
                {
                    if(gerobak != null)
                        nmAgent.SetDestination(new Vector3(gerobak.transform.position.x, 0, gerobak.transform.position.z));
                }
            }
            else if (State == TukangBaksoState.BawaGerobakWalkBack || State == TukangBaksoState.WalkToIdle || State == TukangBaksoState.JalanKerja)
            {
                if (nmAgent.isOnNavMesh)
                {
                    if(idlePos != null)
                        nmAgent.SetDestination(idlePos.position);
                }
            }
            else if (State == TukangBaksoState.KaburAdaPocong)
            {
                if (nmAgent.isOnNavMesh)
                {
                    if(kaburAdaPocongPos != null)
                        nmAgent.SetDestination(kaburAdaPocongPos.position);
                }
            }
            else if (State == TukangBaksoState.JalanKeTempatGerobakRumah)
            {
                if (nmAgent.isOnNavMesh)
                {
                    if(posisiGerobakDiRumah != null)
                        nmAgent.SetDestination(posisiGerobakDiRumah.position);
                }
            }
            else if(State == TukangBaksoState.JalanKePintuMasukRumah)
            {
                if (nmAgent.isOnNavMesh)
                {
                    if(pintuMasukRumah != null)
                        nmAgent.SetDestination(pintuMasukRumah.position);
                }
            }
            else if(State == TukangBaksoState.JalanKeTempatTidur)
            {
                if (nmAgent.isOnNavMesh)
                {
                    if(posisiTidur != null)
                        nmAgent.SetDestination(posisiTidur.position);
                }
            }
            else if (State == TukangBaksoState.JalanKeluarRumah)
            {
                if (nmAgent.isOnNavMesh)
                {
                    if(pintuKeluarRumah != null)
                        nmAgent.SetDestination(pintuKeluarRumah.position);
                }
            }

            // Waits three seconds of scaled game time between passes.
            yield return new WaitForSeconds(3f);
        }
    }

    #endregion
}
