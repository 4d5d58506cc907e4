/*
 * A fly-like NPC that chases a customer on the NavMesh, attaches to them and shrinks that
 * customer's money until it dies or the customer leaves. SetTarget stores the customer, points the
 * agent at it and subscribes to the customer's state changes. Update keeps steering while
 * lalatState is MoveToTargetNPC. Once it is within targetMinDist, it switches to OnTarget, hooks
 * onMoneyModified, swaps the mesh for the particle effect and queues a popup. Both Dead and a
 * customer Exit unhook from the customer, decrement the spawner's CurrLalatSpawned and destroy
 * this object.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public class LalatNPCScript : MonoBehaviour
{
    [Header("Reference")]
    public GameObject lalatMesh;

    public GameObject lalatParticle;

    [Space]
    public AudioSource audioLalatOnTarget;

    private HealthController hc;

    public HealthController HealthController { get => hc; }

    private NavMeshAgent nmAgent;

    private Animator anim;

    private AudioSource audio;

    [Header("Data")]
    public HantuState lalatState;

    public float targetMinDist;

    public float decreasePercentage = 50f;

    [Space]
    public string[] popUpText = new string[]
    {
        "AAHHH! POCONG! THROW IT TO THE HAUNTED HOUSE!",
        "AAHHH! POCONG! TOLONG BUANG KE RUMAH ANGKER!",
    };

    [Header("Runtime")]
    public CustomerNPCScript targetNPC;

    public NPCIconData popUpIcon;

    /// <summary>
    /// Falls back to Vector3.zero while no target is set, so callers never dereference a null
    /// customer.
    /// </summary>
    private Vector3 targetNPCPos
    {
        get => targetNPC != null ? targetNPC.transform.position : Vector3.zero;
    }

    private void Awake()
    {
        nmAgent = GetComponent<NavMeshAgent>();
        // The int overload of Random.Range excludes 100, giving a priority from 0 to 99, so
        // overlapping agents tend to get different avoidance priorities.
        nmAgent.avoidancePriority = UnityEngine.Random.Range(0, 100);

        anim = GetComponent<Animator>();
        
        hc = GetComponent<HealthController>();
        hc.OnDead.AddListener(() =>
        {
            Dead();
        });

        audio = GetComponent<AudioSource>();
    }

    public void SetTarget(CustomerNPCScript targetNPC)
    {
        this.targetNPC = targetNPC;
        if(targetNPC != null)
        {
            gameObject.layer = LayerMask.NameToLayer("InteractableNPC");
            nmAgent.SetDestination(targetNPCPos);
            lalatMesh.SetActive(true);
            lalatParticle.SetActive(false);

            targetNPC.onCustomerStateChanged.AddListener(OnCustomerStateChangedCallback);
        }
    }

    void Update()
    {
        // Re-issues the destination every frame because the customer keeps moving, and skips it
        // off the NavMesh, where SetDestination cannot be used.
        if(!hc.isDead && lalatState == HantuState.MoveToTargetNPC && nmAgent.isOnNavMesh)
            nmAgent.SetDestination(targetNPCPos);

        // Both points are flattened to y = 1, so only horizontal distance counts. This branch runs
        // once, because the state immediately changes to OnTarget.
        if(!hc.isDead && lalatState == HantuState.MoveToTargetNPC && Vector3.Distance(new Vector3(transform.position.x, 1, transform.position.z), new Vector3(targetNPCPos.x, 1, targetNPCPos.z)) <= targetMinDist)
        {
            // Disabling the agent lets the transform be placed directly on the customer's feet
            // below without the agent pulling it back.
            nmAgent.enabled = false;
            lalatState = HantuState.OnTarget;
            gameObject.layer = LayerMask.NameToLayer("InteractableNPC");

            targetNPC.isLalatAttach = true;
            targetNPC.onMoneyModified += OnMoneyModifiedCallback;

            transform.position = new Vector3(targetNPCPos.x, 0, targetNPCPos.z);
            lalatMesh.SetActive(false);
            lalatParticle.SetActive(true);
            audioLalatOnTarget.Play();

            PopupTextData popupData = new PopupTextData(popUpText, popUpIcon.iconNPC, 1f);
            Singleton<PopupTextManager>.Instance.AddTextToQueue(popupData, "Top Popup Text", PopupTextManager.BackgroundTemplate.Red);
        }
    }

    public void OnCustomerStateChangedCallback(CustomerState state)
    {
        if(state == CustomerState.Exit)
        {
            targetNPC.onMoneyModified -= OnMoneyModifiedCallback;
            targetNPC.onCustomerStateChanged.RemoveListener(OnCustomerStateChangedCallback);
            lalatParticle.SetActive(false);
            nmAgent.enabled = false;
            anim.enabled = false;
            // Keeps the spawner's live count in step when the fly leaves together with the
            // customer.
            SceneInstance<GameManager>.Instance.npcSpawner.CurrLalatSpawned -= 1;
            Destroy(gameObject);
        }
    }

    private void Dead()
    {
        // Dead can fire before a target is ever set, so unhooking is guarded; the counter and
        // destroy still happen.
        if (targetNPC != null) 
        {
            targetNPC.isLalatAttach = false;
            targetNPC.onMoneyModified -= OnMoneyModifiedCallback;
            targetNPC.onCustomerStateChanged.RemoveListener(OnCustomerStateChangedCallback);
        }
        lalatParticle.SetActive(false);
        nmAgent.enabled = false;
        anim.enabled = false;
        SceneInstance<GameManager>.Instance.npcSpawner.CurrLalatSpawned -= 1;
        Destroy(gameObject);
    }

    /// <summary>
    /// Returns a negative adjustment of decreasePercentage of the modified amount, rounded down
    /// before negation: with 50 and modifiedMoney 25, floor(12.5) = 12, so it returns -12.
    /// </summary>
    public int OnMoneyModifiedCallback(int baseMoney, int modifiedMoney)
    {
        return (Mathf.FloorToInt(modifiedMoney * (decreasePercentage / 100)) * -1);
    }
}
