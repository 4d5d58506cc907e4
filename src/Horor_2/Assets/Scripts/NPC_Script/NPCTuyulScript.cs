/*
 * Drives one tuyul NPC through a walk, steal and exit cycle. SetTarget stores the steal point and
 * exit point and starts the walk. Update polls horizontal distance every frame: on arrival it
 * switches to Fixing, and after the spawner's animation duration it takes a percentage of the
 * GameManager money, walks out, removes itself from the spawner's spawnedTuyul list and destroys
 * itself. The State setter is where the agent, animator and sound react, so every transition goes
 * through it. Hit can cut the cycle short, returning whatever was taken once and sending the NPC
 * to the exit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Needs a NavMeshAgent, Animator and AudioSource on the same GameObject, fetched in Awake;
/// SetTarget must be called before the WalkToTarget or Exit branches run, because those read
/// nyolongPos and exitPos, which only SetTarget assigns.
/// </summary>
public class NPCTuyulScript : MonoBehaviour
{
    TuyulState _state;

    public TuyulState State
    {
        get { return _state; }

        // The side effects run on every assignment, even when the value is unchanged, so assigning
        // Fixing twice restarts the timer, the sound and the popup.
        set
        {
            _state = value;

            if (State == TuyulState.Fixing)
            {
                // Resetting here makes the steal delay in Update count from the moment Fixing is
                // entered.
                timer = 0;
                // With the agent off, only the tweens started in Update move the NPC while it is
                // stealing.
                nmAgent.enabled = false;
                anim.SetBool("nyolong", true);

                // The int overload of Random.Range excludes the upper bound, so any index from 0
                // to Length-1 can be picked; nyolongSound needs at least one clip.
                sfx.clip = nyolongSound[Random.Range(0, nyolongSound.Length)];
                sfx.Play();

                PopupTextData popupTextData = new PopupTextData(popUpText, popUpIcon.iconNPC, 2f);
                PopupTextManager.Instance.AddTextToQueue(popupTextData, "Top Popup Text", PopupTextManager.BackgroundTemplate.Red);
            }
            else
            {
                anim.SetBool("nyolong", false);
            }

            // This chain is separate from the Fixing check above; Fixing matches none of these
            // branches, so the agent stays disabled and the speed parameter keeps its last value.
            if (_state == TuyulState.Inactive)
            {
                nmAgent.enabled = false;
                anim.SetFloat("speed", 0);
            }
            else if (_state == TuyulState.WalkToTarget)
            {
                nmAgent.enabled = true;
                anim.SetFloat("speed", 0.5f);
            }
            else if (_state == TuyulState.Exit)
            {
                nmAgent.enabled = true;
                // Exit is the only state that sets the agent speed here; WalkToTarget keeps
                // whatever speed the agent already has.
                nmAgent.speed = exitSpeed;
                nmAgent.SetDestination(exitPos.position);
                anim.SetFloat("speed", 1f);
            }


        }
    }

    private NavMeshAgent nmAgent;
    private Animator anim;
    private AudioSource sfx;

    /// <summary>
    /// Steal point the NPC walks to and tweens onto.
    /// </summary>
    private Transform nyolongPos;

    /// <summary>
    /// Horizontal arrival radius used for both the steal point and the exit point (strict
    /// less-than).
    /// </summary>
    public float targetMinDist;

    public float tweenToPosDur;

    private Transform exitPos;
    public float exitSpeed;

    [Space]
    public string[] popUpText = new string[]
    {
        "AAHHH! POCONG! THROW IT TO THE HAUNTED HOUSE!",
        "AAHHH! POCONG! TOLONG BUANG KE RUMAH ANGKER!"
    };

    /// <summary>
    /// Seconds spent in Fixing, reset by the State setter when Fixing is entered.
    /// </summary>
    private float timer;

    /// <summary>
    /// Amount taken by the last steal; it stays 0 until Fixing completes, and Hit uses that to
    /// decide whether to refund.
    /// </summary>
    private float moneyDicolong;
    /// <summary>
    /// Makes the refund and the exit redirect in Hit happen at most once per NPC.
    /// </summary>
    private bool hasHit = false;

    #region SFX

    public AudioClip[] nyolongSound;
    public AudioClip dipukulSound;

    #endregion

    public NPCIconData popUpIcon;

    private void Awake()
    {
        nmAgent = GetComponent<NavMeshAgent>();
        anim = GetComponent<Animator>();
        sfx = GetComponent<AudioSource>();
    }

    void Update()
    {
        if (State == TuyulState.WalkToTarget)
        {
            // Y is flattened to 0 on both points so only horizontal distance counts; for example
            // (3,0,4) against (0,5,0) gives 5.
            if (Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(nyolongPos.position.x, 0, nyolongPos.position.z)) < targetMinDist)
            {
                // State is set before the tweens so the setter has already disabled the agent when
                // they start.
                State = TuyulState.Fixing;
                LeanTween.move(gameObject, nyolongPos.position, tweenToPosDur).setEaseInOutSine();
                LeanTween.rotate(gameObject, nyolongPos.rotation.eulerAngles, tweenToPosDur).setEaseInOutSine();
            }
        }
        else if(State == TuyulState.Fixing)
        {
            timer += Time.deltaTime;

            // The duration is read from the spawner on each frame, so the spawner's current value
            // is used.
            if(timer >= SceneInstance<GameManager>.Instance.npcSpawner.tuyulNyolongAnimDur)
            {
                // The take is a percentage of the current money. For example, Money 2000 with 10
                // percent gives 200, leaving 1800. Mathf.Abs makes the amount non-negative, so
                // Money -500 at 10 percent gives 50 and leaves -550.
                moneyDicolong = Mathf.Abs((float)SceneInstance<GameManager>.Instance.Money * SceneInstance<GameManager>.Instance.npcSpawner.tuyulNyolongAmountPercent / 100f);
                SceneInstance<GameManager>.Instance.Money -= moneyDicolong;

                // Exit enables the agent and sets exitSpeed and the destination through the
                // setter.
                State = TuyulState.Exit;
            }
        }
        else if(State == TuyulState.Exit)
        {
            // Uses the same flattened horizontal check as the walk to the steal point.
            if (Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(exitPos.position.x, 0, exitPos.position.z)) < targetMinDist)
            {
                // Taken out of the spawner's list before Destroy, so the list no longer holds this
                // NPC once it is gone.
                SceneInstance<GameManager>.Instance.npcSpawner.spawnedTuyul.Remove(this);

                Destroy(gameObject);
            }
        }
    }

    #region Functions

    /// <summary>
    /// The state is assigned first so the setter enables the agent, which SetDestination needs.
    /// </summary>
    public void SetTarget(Transform target, Transform exitTarget)
    {
        nyolongPos = target;
        exitPos = exitTarget;

        State = TuyulState.WalkToTarget;
        nmAgent.SetDestination(nyolongPos.position);
    }

    /// <summary>
    /// Only the first call refunds a completed steal, queues the bilingual popup and the cash
    /// sound, and redirects to the exit; every call, including later ones, plays dipukulSound.
    /// </summary>
    public void Hit()
    {
        if (!hasHit)
        {
            hasHit = true;

            // Before the steal finishes, moneyDicolong is 0, so an early hit chases the NPC away
            // with nothing refunded.
            if(moneyDicolong > 0)
            {
                SceneInstance<GameManager>.Instance.Money += moneyDicolong;

                PopupTextData popupTextData = new PopupTextData(new string[] 
                { "You got your money back! Lp" + TextFormat.CurrencyDigit(moneyDicolong), "Duitmu kembali " + TextFormat.CurrencyDigit(moneyDicolong) }, null);
                PopupTextManager.Instance.AddTextToQueue(popupTextData, "Left Popup Text", PopupTextManager.BackgroundTemplate.None);

                AudioManager.Instance.PlaySFX("cash");
            }

            State = TuyulState.Exit;
            nmAgent.SetDestination(exitPos.position);
        }

        sfx.clip = dipukulSound;
        sfx.Play();
    }

    /// <summary>
    /// Sends the NPC out without any refund and without touching hasHit; exitPos must already have
    /// been set by SetTarget.
    /// </summary>
    public void Exit()
    {
        State = TuyulState.Exit;

        nmAgent.SetDestination(exitPos.position);
    }

    #endregion
}
