/*
 * Runs a roaming NPC that is present only between timeStartAvailable and timeStopAvailable,
 * wrapping past the day's end when start is not below stop. Initialize places it at a random idle
 * position or out of town, then subscribes CheckTime to the day-night clock, which sends it
 * walking in or out. Update steers the NavMeshAgent toward the current target; on arrival it shows
 * or hides the NPC's objects, switches to Idle and tweens into exact place. Showing the objects
 * rolls a new price, which Pay charges before possibly dropping a prize and sending the NPC away.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.AI;

public class PremanNPCScript : MonoBehaviour
{
    private PremanState _state;
    /// <summary>
    /// The setter drives the agent and animator. Idle disables the agent and zeroes the animation
    /// speed; WalkToIdle enables it at walkSpeed with animation speed 0.5.
    /// </summary>
    public PremanState State
    {
        get { return _state; }
        set
        {
            _state = value;

            switch (_state)
            {
                case PremanState.Idle:
                    nmAgent.enabled = false;
                    anim.SetFloat("speed", 0);
                    break;
                case PremanState.WalkToIdle:
                    nmAgent.enabled = true;
                    nmAgent.speed = walkSpeed;
                    anim.SetFloat("speed", .5f);
                    break;
                // WalkOut only enables the agent, so callers set speed and animation first, as Pay
                // and CheckTime do.
                case PremanState.WalkOut:
                    nmAgent.enabled = true;
                    break;
                default:
                    break;
            }
        }
    }

    private NavMeshAgent nmAgent;
    private Animator anim;

    [Header("Tempat duit dikasi %money%")]
    public string[] payText = new string[] { "Give me %money% and I'll give you something good", "Kasi gw %money%, gw ada barang bagus nih" };
    public float[] randomPayAmount;
    /// <summary>
    /// Rolled whenever the objects are shown and kept while they are hidden; Pay compares against
    /// and deducts this value.
    /// </summary>
    private float currentPayAmount;
    public float chanceToGetPrize;
    public GameObject[] randomPrizes;
    public string[] popUpMoneyNotEnoughText = new string[] { "Your money is not enough", "Duit lu gak cukup" };
    public string[] popUpRewardText = new string[] { "Here's your stuff", "Nih barang lu" };
    public string[] popUpScamText = new string[] { "ok bye", "kabur ah" };

    [Space]
    public float timeStartAvailable;
    public float timeStopAvailable;
    public TextMeshProUGUILanguage text;

    [Space]
    public NPCIconData npcIcon;

    [Space]
    public PremanIdlePos[] idlePos;
    public Transform outOfTownPos;
    private PremanIdlePos currentIdlePosTarget;
    private Transform currentTarget;
    public float walkSpeed;
    public float runSpeed;
    public float tweenToPosDur;
    public float targetMinDist;

    [Space]
    public GameObject[] objectsToActivateDeactivate;

    /// <summary>
    /// True once the NPC has been sent out because its window closed; CheckTime acts only when this
    /// disagrees with the current window.
    /// </summary>
    private bool isOutOfTown;
    
    void Awake()
    {
        nmAgent = GetComponent<NavMeshAgent>();
        anim = GetComponent<Animator>();
    }

    void Start()
    {
        GameManager.WaitUntilInitialize(Initialize);
    }

    IEnumerator WaitInitialize()
    {
        yield return new WaitUntil(() => SceneInstance<GameManager>.Instance.IsFinishLoading);
        Initialize();
    }

    void Initialize()
    {
        // Idle disables the agent before the NPC is placed directly, without walking.
        State = PremanState.Idle;
        //First Time
        if (timeStartAvailable < timeStopAvailable)
        {
            if (SceneInstance<GameManager>.Instance.dayNightManager.timeOfDay >= timeStartAvailable && SceneInstance<GameManager>.Instance.dayNightManager.timeOfDay < timeStopAvailable)
            {
                isOutOfTown = false;
                GetRandomIdlePos();

                currentTarget = currentIdlePosTarget.idlePos;
                transform.position = currentTarget.position;
                transform.rotation = currentTarget.rotation;

                // Showing the objects also rolls the first price.
                ActivateDeactivateObjects(true);
            }
            else
            {
                isOutOfTown = true;
                transform.position = outOfTownPos.position;
                transform.rotation = outOfTownPos.rotation;

                ActivateDeactivateObjects(false);
            }
        }
        else
        {
            if (SceneInstance<GameManager>.Instance.dayNightManager.timeOfDay >= timeStartAvailable || SceneInstance<GameManager>.Instance.dayNightManager.timeOfDay < timeStopAvailable)
            {
                isOutOfTown = false;
                GetRandomIdlePos();

                currentTarget = currentIdlePosTarget.idlePos;
                transform.position = currentTarget.position;
                transform.rotation = currentTarget.rotation;

                ActivateDeactivateObjects(true);
            }
            else
            {
                isOutOfTown = true;
                transform.position = outOfTownPos.position;
                transform.rotation = outOfTownPos.rotation;

                ActivateDeactivateObjects(false);
            }
        }

        if (SceneInstance<GameManager>.Instance)
        {
            // From here on, each clock change runs CheckTime.
            SceneInstance<GameManager>.Instance.dayNightManager.timeChanged.AddListener(CheckTime);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (State == PremanState.WalkToIdle || State == PremanState.WalkOut)
        {
            if (currentTarget != null)
            {
                // The destination is re-sent every frame while walking.
                nmAgent.SetDestination(currentTarget.position);
                // Arrival compares horizontal distance only (y zeroed) against 0.25.
                if (Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(currentTarget.position.x, 0, currentTarget.position.z)) < .25f)
                {
                    if (State == PremanState.WalkToIdle)
                    {
                        ActivateDeactivateObjects(true);
                    }
                    else if (State == PremanState.WalkOut)
                    {
                        ActivateDeactivateObjects(false);
                    }

                    // Idle disables the agent, then LeanTween moves and rotates the NPC onto the
                    // target's exact pose over tweenToPosDur.
                    State = PremanState.Idle;
                    LeanTween.move(gameObject, currentTarget.position, tweenToPosDur)
                        .setEaseInOutSine();
                    LeanTween.rotate(gameObject, currentTarget.rotation.eulerAngles, tweenToPosDur)
                        .setEaseInOutSine();
                }
            }
        }
    }

    public void Pay()
    {
        //Check Money
        if (SceneInstance<GameManager>.Instance.Money < currentPayAmount)
        {
            PopupTextData popupData = new PopupTextData(popUpMoneyNotEnoughText, npcIcon.iconNPC, 1);
            Singleton<PopupTextManager>.Instance.AddTextToQueue(popupData, "Left Popup Text", PopupTextManager.BackgroundTemplate.None);
        }
        else
        {
            SceneInstance<GameManager>.Instance.Money -= currentPayAmount;
            // An integer roll of 0 to 99 means a chanceToGetPrize of 30 wins on 30 of the 100
            // values.
            if (Random.Range(0, 100) < chanceToGetPrize)
            {
                PopupTextData popupData = new PopupTextData(popUpRewardText, npcIcon.iconNPC, 2);
                Singleton<PopupTextManager>.Instance.AddTextToQueue(popupData, "", PopupTextManager.BackgroundTemplate.None);
                anim.SetFloat("speed", .5f);
                nmAgent.speed = walkSpeed;
                // The prize appears at the reward point of the most recently picked idle position
                // and is parented under pickableItemsParent.
                var prize = Instantiate(randomPrizes[Random.Range(0, randomPrizes.Length)], currentIdlePosTarget.rewardSpawnPos.position, currentIdlePosTarget.rewardSpawnPos.rotation);
                prize.transform.parent = SceneInstance<GameManager>.Instance.pickableItemsParent;
            }
            else
            {
                PopupTextData popupData = new PopupTextData(popUpScamText, npcIcon.iconNPC, 2);
                Singleton<PopupTextManager>.Instance.AddTextToQueue(popupData, "", PopupTextManager.BackgroundTemplate.None);
                anim.SetFloat("speed", 1);
                nmAgent.speed = runSpeed;
            }
            // Leaving isOutOfTown false means CheckTime won't call the NPC back during this
            // window. It returns only after the window closes (which sends it out and sets the
            // flag) and then opens again.
            isOutOfTown = false;
            currentTarget = outOfTownPos;
            State = PremanState.WalkOut;
            ActivateDeactivateObjects(false);
        }       
    }

    /// <summary>
    /// Acts only on transitions. Entering the window while out of town picks a new idle position
    /// and walks there; leaving it while present walks out and hides the objects at once. Objects
    /// reappear only on arrival in Update.
    /// </summary>
    void CheckTime(int hour, int minute, float timeOfDay)
    {
        if (timeStartAvailable < timeStopAvailable)
        {
            if (timeOfDay >= timeStartAvailable && timeOfDay < timeStopAvailable)
            {
                if (isOutOfTown)
                {
                    isOutOfTown = false;
                    GetRandomIdlePos();

                    currentTarget = currentIdlePosTarget.idlePos;
                    State = PremanState.WalkToIdle;
                }
            }
            else
            {
                if (!isOutOfTown)
                {
                    isOutOfTown = true;
                    currentTarget = outOfTownPos;
                    anim.SetFloat("speed", .5f);
                    nmAgent.speed = walkSpeed;
                    State = PremanState.WalkOut;
                    ActivateDeactivateObjects(false);
                }
            }
        }
        else
        {
            if (timeOfDay >= timeStartAvailable || timeOfDay < timeStopAvailable)
            {
                if (isOutOfTown)
                {
                    isOutOfTown = false;
                    GetRandomIdlePos();

                    currentTarget = currentIdlePosTarget.idlePos;
                    State = PremanState.WalkToIdle;
                }
            }
            else
            {
                if (!isOutOfTown)
                {
                    isOutOfTown = true;
                    currentTarget = outOfTownPos;
                    anim.SetFloat("speed", .5f);
                    nmAgent.speed = walkSpeed;
                    State = PremanState.WalkOut;
                    ActivateDeactivateObjects(false);
                }
            }
        }
    }

    void GetRandomIdlePos()
    {
        currentIdlePosTarget = idlePos[Random.Range(0, idlePos.Length)];
    }

    /// <summary>
    /// Showing picks a random price from randomPayAmount and writes both language variants of
    /// payText with it; hiding leaves the price as it was. Every listed object is toggled either
    /// way.
    /// </summary>
    void ActivateDeactivateObjects(bool isActive)
    {
        if (isActive)
        {
            currentPayAmount = randomPayAmount[Random.Range(0, randomPayAmount.Length)];
            text.SetStringText(new string[]{
                payText[0].Replace("%money%", TextFormat.CurrencyDigit(currentPayAmount)),
                payText[1].Replace("%money%", TextFormat.CurrencyDigit(currentPayAmount)),
            });
        }
        foreach (var obj in objectsToActivateDeactivate)
        {
            obj.SetActive(isActive);
        }
    }
}

/// <summary>
/// Pairs the spot where the NPC stands with the spot where Pay drops a prize.
/// </summary>
[System.Serializable]
public class PremanIdlePos
{
    public Transform idlePos;
    public Transform rewardSpawnPos;
}
