/*
 * Runs one restaurant customer through a state machine: walk to a chair, wait for food, walk to
 * fetch the bowl, walk back, eat, then exit. Every assignment to State updates the NavMeshAgent,
 * animator, timer canvas, held props and destination, and restarts the shared _timer. Update polls
 * the current state and moves it forward when the customer reaches a target, measured on the
 * ground plane. Paying, rating, an optional drink order and a chance of running off without paying
 * are also handled here. SetTarget must supply the chair, bowl and exit transforms before arrival
 * checks can fire.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BuildSystem;
using Cinemachine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;

public class CustomerNPCScript : MonoBehaviour
{
    [System.Serializable]
    public class CustomerPayAndRatingPayload
    {
        public CustomerNPCScript npcScript;
        public float ratingAdded;
        public MoneyType moneyType;
        public float moneyAdded;

        public CustomerPayAndRatingPayload(CustomerNPCScript npc, float rating, MoneyType moneyType, float money)
        {
            npcScript = npc;
            ratingAdded = rating;
            this.moneyType = moneyType;
            moneyAdded = money;
        }
    }

    /// <summary>
    /// Each handler returns an amount that is added to the payout. It receives the base price and
    /// the running total so far.
    /// </summary>
    public delegate int MoneyModified(int baseMoney, int modifiedMoney);

    public event MoneyModified onMoneyModified;

    CustomerState _state;
    public CustomerState State
    {
        get { return _state; }
        set
        {
            // The event fires before the side effects below. Listeners therefore see the new state
            // while the agent, animator and canvas still reflect the old one.
            _state = value;

            // Event
            onCustomerStateChanged?.Invoke(_state);
            
            // The seated states turn off the NavMeshAgent and show the timer. The walking states
            // turn the agent back on and hide the timer.
            if(State == CustomerState.Waiting || State == CustomerState.Eat) {
                _nmAgent.enabled = false;

                _anim.SetBool("Sit", true);

                timerCanvas.gameObject.SetActive(true);
                if(State == CustomerState.Waiting) {
                    timerCanvas.ActivateWaitTimer(chosenMenu.mangkokImage);
                } else if(State == CustomerState.Eat) {
                    timerCanvas.ActivateEatTimer();
                }
            } else if(State == CustomerState.WalkToChair || State == CustomerState.WalkGetBakso || State == CustomerState.WalkBack || State == CustomerState.Exit) {
                _nmAgent.enabled = true;

                _anim.SetBool("Sit", false);

                timerCanvas.gameObject.SetActive(false);
            }

            // The bowl is shown while carrying it back and while eating; the spoon is shown only
            // while eating.
            if(State == CustomerState.WalkBack || State == CustomerState.Eat) {
                mangkok.SetActive(true);

                if(State == CustomerState.Eat) {
                    sendok.SetActive(true);
                }

                _anim.SetBool("isHoldingBowl", true);
            } else {
                mangkok.SetActive(false);
                sendok.SetActive(false);

                _anim.SetBool("isHoldingBowl", false);
            }

            // NavMesh Destination
            if(State == CustomerState.WalkToChair || State == CustomerState.WalkBack) {
                if(_nmAgent.isOnNavMesh) {
                    if(_target != null) {
                        _nmAgent.SetDestination(_target.position);
                    }
                }
            } else if(State == CustomerState.WalkGetBakso) {
                if(_nmAgent.isOnNavMesh) {
                    if(_baksoTarget != null) {
                        _nmAgent.SetDestination(_baksoTarget.position);
                    }
                }
            } else if(State == CustomerState.Exit) {
                if(_nmAgent.isOnNavMesh) {
                    if(_exitTarget != null) {
                        _nmAgent.SetDestination(_exitTarget.position);
                    }
                }
            }
            
            // Every assignment restarts the wait or eat countdown, even when the state does not
            // change. SetTarget reassigning WalkToChair is one such case.
            _timer = 0;
        }
    }

    Collider _coll;
    NavMeshAgent _nmAgent;
    Animator _anim;
    AudioSource _audio;
    GenericGiveItemScript giveItem;

    Transform _target;
    Transform _baksoTarget;
    Transform _exitTarget;
    ChairScript _chair;

    [Space]
    public float targetMinDist = 1.5f;
    public float maxWaitDuration;
    public float eatDuration;
    float _timer;

    public GameObject mangkok;
    public GameObject sendok;

    public BuildItem[] beverageDatas = new BuildItem[0];

    [Header("Buat sit position")]
    public bool isBocah;
    public Vector3 sitPositionOffset;

    [Header("Menu")]
    public MenuMakananData defaultMenu;
    public MenuMakananData[] menus;

    public MenuMakananData chosenMenu;

    [Header("Minuman")]
    public float orderBeverageChance;
    public float payDrinkMultiplier;
    public ParticleSystem drinkParticle;
    public AudioClip[] drinkSounds;
    public Vector2 randomOrderBeverageDelay = new Vector2(1f, 5f);
    public float beverageWaitingTimeIncrease = 30f;
    [HideInInspector]
    public BuildItem currBeverageData;
    public bool isOrderBeverage;
    public bool checkOrderBeverage;
    public bool isGiveBeverage;

    [Header("Kabur")]
    public float kaburChance;
    public float kaburMoveSpeed;
    int perluBayar;
    bool isPunched;

    [Header("Rating")]
    public float[] ratingDown;
    public float[] ratingUp;
    float bonusRating = 0;
    float radioBonusRating = 0;
    public bool isLalatAttach;

    [Header("Audio")]
    public AudioClip[] sitSounds;
    public AudioClip[] ambilMangkokSounds;
    public AudioClip[] paySounds;
    public AudioClip[] rateSounds;

    [Header("Canvas")]
    public CustomerReactionCanvasScript reactionCanvas;
    public CustomerTimerCanvasScript timerCanvas;

    List<RadioItemAura> radioInRadius = new List<RadioItemAura>();

    private void Awake()
    {
        _coll = GetComponent<Collider>();
        _nmAgent = GetComponent<NavMeshAgent>();
        _anim = GetComponent<Animator>();
        _audio = GetComponent<AudioSource>();
        giveItem = GetComponent<GenericGiveItemScript>();
    }

    private void Start()
    {
        // This setter call relies on the agent and animator that Awake has already fetched. The
        // timerCanvas and other canvas references must also be assigned.
        State = CustomerState.WalkToChair;

        // Int Range excludes its upper bound, giving each agent a priority from 0 to 99 so that
        // nearby customers resolve avoidance differently.
        _nmAgent.avoidancePriority = UnityEngine.Random.Range(0, 100);

        StartCoroutine(CheckSetNavMeshDestination());

        reactionCanvas.gameObject.SetActive(false);
        timerCanvas.gameObject.SetActive(false);
        SetBeverageUI(false);

        giveItem.isInteractable = false;
    }

    private void Update()
    {
        if(State == CustomerState.WalkToChair)
        {
            if(_target != null)
            {
                // Height is ignored, so a chair on a raised floor still counts as reached within
                // targetMinDist.
                if(Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(_target.position.x, 0, _target.position.z)) < targetMinDist)
                {
                    _coll.isTrigger = true;

                    // The menu is picked at random from the entries the MenuMakananInstance
                    // reports as available. If none are available, defaultMenu is used.
                    List<MenuMakananData> availableMenu = new List<MenuMakananData>();
                    foreach (MenuMakananData item in menus)
                    {
                        if(SceneInstance<MenuMakananInstance>.Instance.IsMenuMakananAvailable(item.menuID)) {
                            availableMenu.Add(item);
                        }
                    }

                    if(availableMenu.Count > 0) {
                        chosenMenu = availableMenu[UnityEngine.Random.Range(0, availableMenu.Count)];
                    } else {
                        chosenMenu = defaultMenu;
                    }

                    transform.position = _target.position + sitPositionOffset;
                    transform.rotation = _target.rotation;

                    _anim.SetBool("Sit", true);

                    PlaySFX(sitSounds[UnityEngine.Random.Range(0, sitSounds.Length)]);

                    _chair.CustomerArrives(this);

                    // The wait bonus is the chair's bonus plus the musician's bonus, and the
                    // musician's bonus only applies while its state is Idle.
                    float waitTimeBonus = 0;
                    waitTimeBonus = _chair.GetWaitingTimeBonus();

                    if(SceneInstance<GameManager>.Instance.musisiScript.currentState == SatpamState.Idle) {
                        waitTimeBonus += SceneInstance<GameManager>.Instance.musisiScript.waitDurBonus;
                    }

                    // This adds to the field itself, so the bonus stacks onto whatever value the
                    // prefab or an earlier arrival left there.
                    maxWaitDuration += waitTimeBonus;
                    eatDuration -= _chair.GetEatingTimeBonus();
                    // Eating time has a floor of 10 s: eatDuration 20 with a chair bonus of 15
                    // gives 5, which is raised to 10.
                    if(eatDuration < 10)
                        eatDuration = 10;

                    radioBonusRating = 0;
                    if(radioInRadius.Count > 0) {
                        // Only the strongest radio in range counts; overlapping radios do not add
                        // up.
                        radioBonusRating = radioInRadius.Max(x => x.customerBonusRating);
                    }

                    bonusRating = _chair.GetRatingBonus();

                    if(SceneInstance<GameManager>.Instance.musisiScript.currentState == SatpamState.Idle) {
                        bonusRating += SceneInstance<GameManager>.Instance.musisiScript.ratingBonus;
                    }

                    State = CustomerState.Waiting;

                    // checkOrderBeverage stays true once OrderMinuman's delayed roll has run, so
                    // the drink roll happens at most once here.
                    if(!checkOrderBeverage)
                    {
                        OrderMinuman();
                    }

                    timerCanvas.ActivateBonusPanel(_chair.GetEatingTimeBonus(), waitTimeBonus, bonusRating + radioBonusRating);
                }
            }
        }
        else if(State == CustomerState.Waiting)
        {
            _timer += Time.deltaTime;

            // Gives the remaining fraction for the UI: a 60 s wait at _timer 15 shows 0.75.
            timerCanvas.SetWaitTimer((maxWaitDuration - _timer) / maxWaitDuration);

            if(_timer >= maxWaitDuration)
            {
                // A run-out wait counts as being sent away, so Exit applies the rating penalty and
                // frees the chair.
                Exit(true, true);
            }
        }
        else if(State == CustomerState.WalkGetBakso)
        {
            if(_baksoTarget != null)
            {
                if(Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(_baksoTarget.position.x, 0, _baksoTarget.position.z)) < targetMinDist)
                {
                    _coll.isTrigger = true;
                    // The state changes before the cart is told, so any listener of the state
                    // event already sees WalkBack.
                    State = CustomerState.WalkBack;

                    SceneInstance<GameManager>.Instance.gerobak.CustomerAmbilBakso(this);

                    PlaySFX(ambilMangkokSounds[UnityEngine.Random.Range(0, ambilMangkokSounds.Length)]);
                }
            }
        }
        else if(State == CustomerState.WalkBack)
        {
            if(_target != null)
            {
                if(Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(_target.position.x, 0, _target.position.z)) < targetMinDist)
                {
                    _coll.isTrigger = true;
                    
                    State = CustomerState.Eat;

                    SceneInstance<GameManager>.Instance.npcSpawner.SpawnLalat(this);
                    
                    // If no drink was ordered while waiting, the flag is cleared so a second drink
                    // roll happens once the customer sits down to eat.
                    if(!isOrderBeverage)
                        checkOrderBeverage = false;

                    transform.position = _target.position + sitPositionOffset;
                    transform.rotation = _target.rotation;

                    _anim.SetBool("Sit", true);

                    PlaySFX(sitSounds[UnityEngine.Random.Range(0, sitSounds.Length)]);

                    if(!checkOrderBeverage)
                    {
                        OrderMinuman();
                    }
                }
            }
        }
        else if(State == CustomerState.Eat)
        {
            _timer += Time.deltaTime;

            timerCanvas.SetEatTimer((eatDuration - _timer) / eatDuration);

            if(_timer >= eatDuration)
            {
                // The menu price is floored, so 1500.7 pays 1500.
                int payMoneyEarn = Mathf.FloorToInt(SceneInstance<MenuMakananInstance>.Instance.GetMenuMakananPrice(chosenMenu.menuID));
                int earnedMoney = payMoneyEarn;

                if(onMoneyModified != null)
                {
                    foreach (MoneyModified del in onMoneyModified.GetInvocationList())
                    {
                        // Handlers run in subscription order. With a base of 100, a handler
                        // returning 20 makes 120. The next handler gets (100, 120) and returns 10,
                        // making 130.
                        earnedMoney += del(payMoneyEarn, earnedMoney);
                    }

                    // can only use once per customer
                    onMoneyModified = null;
                }

                // Nambah duit kalo ngasih minuman
                if(currBeverageData != null && isGiveBeverage)
                {
                    var pickablesScript = currBeverageData.Prefab.GetComponent<PickablesScript>();
                    if(pickablesScript) {
                        if(pickablesScript.Shopitem) {
                            // A delivered drink adds its shop price times payDrinkMultiplier,
                            // floored. For example, 3000 × 0.5 adds 1500. A drink with no Shopitem
                            // adds a flat 1000, and a prefab with no PickablesScript adds nothing.
                            earnedMoney += Mathf.FloorToInt(pickablesScript.Shopitem.Price * payDrinkMultiplier);
                        } else {
                            earnedMoney += 1000;
                        }
                    }
                }

                // Range(1, 100) on ints yields 1 to 99. With kaburChance 10, rolls 1 to 9 cause a
                // runaway, which is 9 in 99. Runaways never happen during the tutorial.
                if(UnityEngine.Random.Range(1, 100) < kaburChance && !SceneInstance<GameManager>.Instance.isInTutorial)
                {
                    KaburGakBayar(earnedMoney);
                }
                else {
                    // The canvas is activated before Exit, so Exit sees it as active and schedules
                    // it to hide after activeDuration.
                    reactionCanvas.gameObject.SetActive(true);

                    Exit(false, true);

                    reactionCanvas.SetBayar(earnedMoney, chosenMenu.payCustomerMoneyType);

                    SceneInstance<GameManager>.Instance.AddCurrencyBasedOnType(chosenMenu.payCustomerMoneyType, earnedMoney);

                    // Bonuses are recomputed at payment time, so radios that entered or left range
                    // while eating affect the rating.
                    bonusRating = 0;
                    radioBonusRating = 0;
                    if(radioInRadius.Count > 0) {
                        radioBonusRating = radioInRadius.Max(x => x.customerBonusRating);
                    }

                    bonusRating = _chair.GetRatingBonus();

                    if(SceneInstance<GameManager>.Instance.musisiScript.currentState == SatpamState.Idle) {
                        bonusRating += SceneInstance<GameManager>.Instance.musisiScript.ratingBonus;
                    }

                    // A fly on the customer turns the rating into the negative of a random
                    // ratingDown entry. Otherwise it is a random ratingUp entry plus both bonuses.
                    float ratingEarn = isLalatAttach ? ratingDown[UnityEngine.Random.Range(0, ratingDown.Length)] * -1f : (ratingUp[UnityEngine.Random.Range(0, ratingUp.Length)] + bonusRating + radioBonusRating);

                    reactionCanvas.SetRating(ratingEarn);

                    SceneInstance<GameManager>.Instance.Rating += ratingEarn;
                    
                    var paySound = paySounds[UnityEngine.Random.Range(0, paySounds.Length)];
                    PlaySFX(paySound);

                    if(rateSounds.Length >= 3)
                    {
                        LeanTween.delayedCall(paySound.length, () => {
                            // The clip is chosen after the pay sound ends. Index 0 is used for
                            // zero or negative ratings, index 1 below the spawner's good
                            // threshold, and index 2 otherwise, so at least three clips are
                            // required.
                            PlaySFX(rateSounds[ratingEarn <= 0 ? 0 : (ratingEarn < SceneInstance<GameManager>.Instance.npcSpawner.custRatingGoodThreshold ? 1 : 2)]);
                        });
                    }

                    SceneInstance<GameManager>.Instance.npcSpawner.onCustomerPay?.Invoke(new CustomerPayAndRatingPayload(this, ratingEarn, chosenMenu.payCustomerMoneyType, earnedMoney));
                }

                // Runs on both the paying and the runaway paths.
                SceneInstance<GameManager>.Instance.gerobak.CheckTukangBaksoCanGoHome(false);
            }
        }
        else if(State == CustomerState.Exit)
        {
            // _exitTarget must be set by now, since it is read without a null check.
            if(Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(_exitTarget.position.x, 0, _exitTarget.position.z)) < targetMinDist)
            {
                // The customer is removed from the spawner's list before it is destroyed.
                SceneInstance<GameManager>.Instance.npcSpawner.spawnedCustomers.Remove(this);

                Destroy(gameObject);
            }
        }
    }

    public void CallCustomerAmbilBakso() {
        State = CustomerState.WalkGetBakso;
    }

    void PlaySFX(AudioClip clip) {
        _audio.Stop();

        _audio.clip = clip;
        _audio.Play();
    }

    public void SetTarget(Transform target, Transform baksoTarget, Transform exitTarget, ChairScript chair) {
        _target = target;
        _baksoTarget = baksoTarget;
        _exitTarget = exitTarget;
        _chair = chair;

        State = CustomerState.WalkToChair;
    }

    /// <summary>
    /// isDiusir applies a random ratingDown penalty only once the customer is seated or further
    /// along; a customer still walking to the chair leaves without one. removeFromChair frees the
    /// chair, and isLari switches to kaburMoveSpeed.
    /// </summary>
    public void Exit(bool isDiusir = false, bool removeFromChair = false, bool isLari = false) {
        if(isDiusir) {
            if(
                State == CustomerState.Waiting 
                || State == CustomerState.WalkGetBakso 
                || State == CustomerState.WalkBack 
                || State == CustomerState.Eat
            ) {
                reactionCanvas.gameObject.SetActive(true);

                var ratingLose = ratingDown[UnityEngine.Random.Range(0, ratingDown.Length)];

                reactionCanvas.SetRating(-ratingLose);

                SceneInstance<GameManager>.Instance.Rating -= ratingLose;

                PlaySFX(rateSounds[0]);
            }
        }

        // The setter already aims the agent at the exit. Lines below re-enable the agent and set
        // the destination again from any state.
        State = CustomerState.Exit;

        SceneInstance<GameManager>.Instance?.robotDrinkScript.RemoveTargetRobot(transform);

        if(removeFromChair) {
            _chair.CustomerExit(this);
        }

        _coll.isTrigger = false;
        _nmAgent.enabled = true;
        _nmAgent.SetDestination(_exitTarget.position);

        if(isLari) {
            _nmAgent.speed = kaburMoveSpeed;
            _anim.SetFloat("Speed", 1f);
        } else {
            _anim.SetFloat("Speed", 0f);
        }
        
        _anim.SetBool("Sit", false);

        if(reactionCanvas.gameObject.activeSelf) {
            // The hide call is tied to the canvas object, so DitonjokPasKabur can cancel it and
            // restart the timing.
            LeanTween.delayedCall(reactionCanvas.gameObject, reactionCanvas.activeDuration, () => {
                reactionCanvas.gameObject.SetActive(false);
            });
        }

        SetBeverageUI(false);
        // Clearing these flags, together with the Exit state check in OrderMinuman's callback,
        // keeps a pending drink roll from reopening an order.
        this.isOrderBeverage = this.checkOrderBeverage = this.isGiveBeverage = false;
        currBeverageData = null;
    }

    #region Minuman

    void OrderMinuman() {
        // The delay is a random float between the x and y of randomOrderBeverageDelay. The roll is
        // again 1 to 99 against orderBeverageChance, and never happens in the tutorial.
        LeanTween.delayedCall(UnityEngine.Random.Range(randomOrderBeverageDelay.x, randomOrderBeverageDelay.y), () => {
            if(State == CustomerState.Exit)
                return;

            if(UnityEngine.Random.Range(1, 100) < orderBeverageChance && !SceneInstance<GameManager>.Instance.isInTutorial)
            {
                currBeverageData = beverageDatas[UnityEngine.Random.Range(0, beverageDatas.Length)];
                SetBeverageUI(true);

                this.isOrderBeverage = true;

                // The give-item component is limited to the one requested drink, and the drink
                // robot is told to serve this customer.
                giveItem.isInteractable = true;
                giveItem.buildItems = new BuildItem[] {currBeverageData};

                SceneInstance<GameManager>.Instance?.robotDrinkScript.AddTargetRobot(transform);
            }
            else
            {
                SetBeverageUI(false);
            }

            // Set whether or not a drink was ordered, so the callers do not roll again until it is
            // cleared.
            this.checkOrderBeverage = true;
        });
    }

    void CheckMinuman(PickablesScript pickablesScript) {
        // A drink counts only when one was ordered, none has been given yet, and the item IDs
        // match. The player then drops the held object.
        if(currBeverageData != null && isOrderBeverage && !isGiveBeverage) 
        {
            if(currBeverageData.itemID == pickablesScript.itemToPlace.itemID) {
                AcceptDrink();

                var player = SceneInstance<GameManager>.Instance?.playerScript;
                player?.ReleaseHeldObj("");
            }
        }
        
    }

    public void AcceptDrink() {
        PlaySFX(drinkSounds[0]);
        
        // JUice minum effect
        drinkParticle.gameObject.SetActive(true);
        drinkParticle.Play();

        SetBeverageUI(false);

        isGiveBeverage = true;

        // Only a waiting customer gains time. With increase 30, a timer at 40 drops to 10, while a
        // timer at 20 clamps to 0, giving back only 20 s.
        if(State == CustomerState.Waiting) {
            _timer -= beverageWaitingTimeIncrease;
            if(_timer < 0) {
                _timer = 0;
            }
        }

        // Stops further drink deliveries and takes the customer off the robot's list.
        giveItem.isInteractable = false;
        SceneInstance<GameManager>.Instance?.robotDrinkScript.RemoveTargetRobot(transform);
    }

    #endregion
    void SetBeverageUI(bool active) {
        if(active) {
            // Turning the panel on requires currBeverageData to be set, since its picture is read.
            timerCanvas.SetBeveragePanel(active, currBeverageData.UiPicture);
        } else {
            timerCanvas.SetBeveragePanel(active, null);
        }
    }

    public void EnteredRadioRadius(RadioItemAura radio) {
        // The Contains check keeps each radio listed once, so ExitedRadioRadius's single Remove
        // fully clears it.
        if(!radioInRadius.Contains(radio)) {
            radioInRadius.Add(radio);
        }
    }

    public void ExitedRadioRadius(RadioItemAura radio) {
        radioInRadius.Remove(radio);
    }

    public void Minum(GameObject obj) {
        // Objects without a PickablesScript are ignored.
        PickablesScript pickablesScript = obj.GetComponent<PickablesScript>();
        if(pickablesScript != null)
            CheckMinuman(pickablesScript);
    }

    /// <summary>
    /// The runaway frees the chair and leaves at kaburMoveSpeed without paying. The unpaid amount
    /// is kept, and the layer and tag mark the customer as a runaway.
    /// </summary>
    void KaburGakBayar(int bayar) {
        Exit(false, true, true);

        perluBayar = bayar;

        gameObject.layer = LayerMask.NameToLayer("InteractableNPC");
        tag = "CustomerKabur";
    }

    public void DitonjokPasKabur() {
        // isPunched limits this to one payout: the stored amount with a rating of 0.
        if(!isPunched) {
            isPunched = true;

            reactionCanvas.gameObject.SetActive(true);

            reactionCanvas.SetBayar(perluBayar, chosenMenu.payCustomerMoneyType);

            SceneInstance<GameManager>.Instance.npcSpawner.onCustomerPay?.Invoke(new CustomerPayAndRatingPayload(this, 0, chosenMenu.payCustomerMoneyType, perluBayar));

            SceneInstance<GameManager>.Instance.AddCurrencyBasedOnType(chosenMenu.payCustomerMoneyType, perluBayar);

            // Cancels the hide scheduled by Exit, so the payment text stays visible for a full
            // activeDuration from now.
            LeanTween.cancel(reactionCanvas.gameObject);
            LeanTween.delayedCall(reactionCanvas.gameObject, reactionCanvas.activeDuration, () => {
                reactionCanvas.gameObject.SetActive(false);
            });

            var paySound = paySounds[UnityEngine.Random.Range(0, paySounds.Length)];
            PlaySFX(paySound);
        }
    }

    /// <summary>
    /// Every 3 s the destination is set again for the current walking state. This follows moving
    /// targets and retries when the agent was off the NavMesh earlier. The loop ends when the
    /// component's object is destroyed.
    /// </summary>
    IEnumerator CheckSetNavMeshDestination() {
        while(true)
        {
            if(State == CustomerState.WalkToChair || State == CustomerState.WalkBack)
            {
                if(_nmAgent.isOnNavMesh) {
                    if(_target != null) {
                        _nmAgent.SetDestination(_target.position);
                    }
                }
            } else if(State == CustomerState.WalkGetBakso)
            {
                if(_nmAgent.isOnNavMesh) {
                    if(_baksoTarget != null) {
                        _nmAgent.SetDestination(_baksoTarget.position);
                    }
                }
            } else if(State == CustomerState.Exit)
            {
                if(_nmAgent.isOnNavMesh) {
                    if(_exitTarget != null) {
                        _nmAgent.SetDestination(_exitTarget.position);
                    }
                }
            }

            yield return new WaitForSeconds(3f);
        }
    }

    #region Unity Events
    [Header("Events")]
    public UnityEvent<CustomerState> onCustomerStateChanged = new UnityEvent<CustomerState>();
    #endregion

    [Header("Rating App")]
    public Sprite customerIconForRatingApp;
}
