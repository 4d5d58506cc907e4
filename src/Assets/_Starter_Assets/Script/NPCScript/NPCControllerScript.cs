/*
 * Moves an NPC over the NavMesh to a target transform and settles it there, switching its quest
 * and give-item interactions off for the trip. MoveToTarget stores the target, the arrival flags
 * and an optional callback, sets State to WalkBack and turns the interactions off. Update then
 * keeps steering toward the target until it is close on the horizontal plane, switches to Idle and
 * tweens position and rotation into place. When the rotation tween completes, the interactions the
 * caller asked for are restored and the stored callback runs once. TeleportNPC skips the walk and
 * sets placement and interactions directly.
 */
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;

public class NPCControllerScript : MonoBehaviour
{
    private SatpamState _state;
    public SatpamState State
    {
        get { return _state; }
        // Setting State also drives the agent and animator: Idle disables the NavMeshAgent and
        // sets the speed parameter to 0, and WalkBack enables it with speed 0.5. Any other value
        // only stores the field.
        set
        {
            _state = value;
            if (_state == SatpamState.Idle)
            {
                nmAgent.enabled = false;
                anim.SetFloat("speed", 0);
            }
            else if (_state == SatpamState.WalkBack)
            {
                nmAgent.enabled = true;
                anim.SetFloat("speed", .5f);
            }
        }
    }

    private NavMeshAgent nmAgent;
    private Animator anim;
    private AudioSource sfx;

    private Transform idlePos;
    public float tweenToIdlePosDur;
    public float targetMinDist;
    public NPCQuestScript questScript;
    private bool reactivateInteractionTrigger;
    private bool reactivateGiveItemInteraction;

    /// <summary>
    /// Callback run once after the arrival tween completes; it is cleared after invoking so a later
    /// arrival does not repeat it.
    /// </summary>
    private UnityAction toDoAfterArrive;

    private void Awake()
    {
        nmAgent = GetComponent<NavMeshAgent>();
        anim = GetComponent<Animator>();
        sfx = GetComponent<AudioSource>();
        toDoAfterArrive = null;
    }

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (State == SatpamState.WalkBack)
        {
            nmAgent.SetDestination(idlePos.position);

            // Height is ignored by zeroing y. For example, an NPC at (1,3,0) and a target at
            // (1.2,0,0) measure 0.2, which is under 0.25 and counts as arrived. Switching to Idle
            // below also stops this branch on the next frame, so the tweens start only once.
            if (Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(idlePos.position.x, 0, idlePos.position.z)) < .25f)
            {
                State = SatpamState.Idle;
                LeanTween.move(gameObject, idlePos.position, tweenToIdlePosDur).setEaseInOutSine();
                LeanTween.rotate(gameObject, idlePos.rotation.eulerAngles, tweenToIdlePosDur)
                    .setEaseInOutSine()
                    .setOnComplete(() =>
                    {
                        if (reactivateInteractionTrigger)
                        {
                            questScript.interactionTrigger.SetActive(true);
                            questScript.SetQuestCanvas(true);
                        }
                        
                        if(reactivateGiveItemInteraction)
                        {
                            ChangeGiveItemInteractible(true);
                        }

                        if(toDoAfterArrive != null)
                        {
                            toDoAfterArrive?.Invoke();
                            toDoAfterArrive = null;
                        }
                    });
            }
        }
    }

    /// <summary>
    /// By default the quest trigger and canvas come back on arrival and the give-item interaction
    /// stays off.
    /// </summary>
    public void MoveToTarget(Transform target, string[] text = null, float textDur = 3, bool reactivateInteractionTrigger = true, bool reactivateGiveItemInteraction = false, UnityAction toDoAfterArrive = null)
    {
        idlePos = target;
        State = SatpamState.WalkBack;
        questScript.interactionTrigger.SetActive(false);
        questScript.SetQuestCanvas(false);
        ChangeGiveItemInteractible(false);
        // Also tells the player's interact script to clear its trigger event, passing null.
        SceneInstance<GameManager>.Instance.playerScript.PlayerInteractScript.ClearTriggerEvent(null);
        this.reactivateInteractionTrigger = reactivateInteractionTrigger;
        this.reactivateGiveItemInteraction = reactivateGiveItemInteraction;
        this.toDoAfterArrive = toDoAfterArrive;
    }

    public void SetDialogueText(DialogueData dialogues)
    {
        SceneInstance<DialogueSceneInstance>.Instance.AddQueueDialogue(dialogues);
    }

    public void TeleportNPC(Transform trans, bool activateQuest = true, bool activateGiveItemInteraction = false)
    {
        transform.position = trans.position;
        transform.eulerAngles = trans.eulerAngles;
        questScript.interactionTrigger.SetActive(activateQuest);
        questScript.SetQuestCanvas(activateQuest);
        ChangeGiveItemInteractible(activateGiveItemInteraction);
    }

    /// <summary>
    /// Only acts when a GenericGiveItemScript sits on this same GameObject; otherwise it does
    /// nothing.
    /// </summary>
    private void ChangeGiveItemInteractible(bool interactible)
    {
        GenericGiveItemScript giveItemScript = GetComponent<GenericGiveItemScript>();
        if (giveItemScript)
        {
            giveItemScript.isInteractable = interactible;
        }
    }

}
