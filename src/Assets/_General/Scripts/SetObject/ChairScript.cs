/*
 * Runs a placeable chair that calls customers to its seats while it rests on the ground and the
 * gerobak is open during work time. FixedUpdate raycasts downward every physics step: finding
 * ground moves an Inactive chair to Standby, while losing ground or being picked up makes it
 * Inactive and sends away any seated customers after removing them from the gerobak queue. In
 * Standby, Update counts up to a random duration and then spawns a customer into one empty seat.
 * Customers report back through CustomerArrives and CustomerExit, which move the chair between
 * InUse and Standby. Hover calls show or hide a warning canvas while the chair is Inactive.
 */
using TMPro;
using UnityEngine;

public class ChairScript : MonoBehaviour
{
    private ChairState _state;
    public ChairState State
    {
        get { return _state; }
        // Every assignment restarts the countdown, even when the new state equals the old one.
        set
        {
            _state = value;

            if (_state == ChairState.Standby)
            {
                // A new call duration is drawn each time Standby is entered, so each seat fill
                // waits its own random delay.
                _callCustDur = SceneInstance<GameManager>.Instance.npcSpawner.GetRandomCustCallDur();
            }

            _timer = 0f;
        }
    }

    private float _timer;
    private float _callCustDur;
    private Rigidbody rb;

    #region Customer Param
    /// <summary>
    /// One entry per seat, filled in the Inspector; its length picks the single-seat or multi-seat
    /// branch in Update.
    /// </summary>
    public ChairCustomer[] customers;
    #endregion

    #region Raycast Detection
    /// <summary>
    /// The ray starts half this distance above the pivot and runs this far down, so with 1.0 it
    /// covers from 0.5 above to 0.5 below the pivot.
    /// </summary>
    public float groundRaycastDist;
    public LayerMask groundRaycastLayerMask;
    private RaycastHit hit;
    #endregion

    #region Effect from special equipment
    /// <summary>
    /// Set between PickedUp and Thrown or PlacedDown; while set, the countdown stops and
    /// FixedUpdate keeps the chair Inactive.
    /// </summary>
    private bool _isPickedUp;

    /// <summary>
    /// Base values are read once from equipment effects in Start; the additional ones are set from
    /// outside and cleared by RemoveAllAdditionalBonus.
    /// </summary>
    private float baseWaitingTimeBonus;
    private float additionalWaitingTimeBonus;
    public float AdditionalWaitingTimeBonus
    {
        get { return additionalWaitingTimeBonus; }
        set
        {
            additionalWaitingTimeBonus = value;
        }
    }

    private float baseEatingTimeBonus;
    private float additionalEatingTimeBonus;
    public float AdditionalEatingTimeBonus
    {
        get { return additionalEatingTimeBonus; }
        set
        {
            additionalEatingTimeBonus = value;
        }
    }

    private float baseRatingBonus;
    private float additionalRatingBonus;
    public float AdditionalRatingBonus
    {
        get { return additionalRatingBonus; }
        set
        {
            additionalRatingBonus = value;
        }
    }
    #endregion

    [Header("Not Placed Correctly Canvas")]
    public GameObject notPlacedCorrectlyCanvas;
    private AnimationOpenClose _canvasAnim;
    public float canvasDuration;

    /// <summary>
    /// Compared in squared form against the rigidbody's squared speed, so hover handling only
    /// reacts once the chair is nearly still.
    /// </summary>
    public float velocityThresholdToHover;

    private bool isPartOfSet;
    public bool IsPartOfSet
    {
        get { return isPartOfSet; }
        set { isPartOfSet = value; }
    }

    private void Start()
    {
        rb = GetComponent<Rigidbody>();

        if (notPlacedCorrectlyCanvas != null)
        {
            _canvasAnim = notPlacedCorrectlyCanvas.GetComponentInChildren<AnimationOpenClose>();
            notPlacedCorrectlyCanvas.gameObject.SetActive(false);
        }

        // Get Equipment Effect
        EquipmentEffectScript eq = GetComponent<EquipmentEffectScript>();
        if (eq != null)
        {
            // If several effects share a type, the last one overwrites the earlier ones.
            foreach (var ef in eq.effects)
            {
                if (ef.type == EffectType.WaitingTime)
                {
                    baseWaitingTimeBonus = ef.value;
                }
                else if (ef.type == EffectType.EatingTime)
                {
                    baseEatingTimeBonus = ef.value;
                }
                else if (ef.type == EffectType.Rating)
                {
                    baseRatingBonus = ef.value;
                }
            }
        }
    }

    private void Update()
    {
        // When any condition fails, the timer is kept rather than reset, so the countdown pauses
        // and resumes later.
        if (State == ChairState.Standby
            && SceneInstance<GameManager>.Instance.gerobak.isWorkTime
            && SceneInstance<GameManager>.Instance.gerobak.isOpen
            && !_isPickedUp
            && !SceneInstance<GameManager>.Instance.gerobak.isClosedInteraction)
        {
            _timer += Time.deltaTime;

            if (_timer >= _callCustDur)
            {
                // A single seat that is already occupied spawns nothing, and the timer keeps
                // running past the duration.
                if (customers.Length == 1)
                {
                    if (customers[0].Customer == null)
                    {
                        customers[0].Customer =
                            SceneInstance<GameManager>.Instance.npcSpawner.SpawnCustomer(customers[0].custSitPos, customers[0].custBocahSitPos, SceneInstance<GameManager>.Instance.gerobak.npcAmbilBaksoPos, this).GetComponent<CustomerNPCScript>();

                        State = ChairState.Reserved;
                    }
                }
                else if (customers.Length > 1)
                {
                    // Only the first empty seat is filled per expiry. Setting Standby then
                    // restarts the timer, so three empty seats take three separate random waits
                    // before the chair becomes Reserved.
                    foreach (var cust in customers)
                    {
                        if (cust.Customer == null)
                        {
                            cust.Customer =
                            SceneInstance<GameManager>.Instance.npcSpawner.SpawnCustomer(cust.custSitPos, cust.custBocahSitPos, SceneInstance<GameManager>.Instance.gerobak.npcAmbilBaksoPos, this).GetComponent<CustomerNPCScript>();

                            if (IsAllCustomerFilled())
                            {
                                State = ChairState.Reserved;
                            }
                            else
                            {
                                State = ChairState.Standby;
                            }

                            return;
                        }
                    }
                }
            }
        }
    }

    private void FixedUpdate()
    {
        if (!_isPickedUp)
        {
            if (Physics.Raycast(transform.position + new Vector3(0f, groundRaycastDist * 0.5f, 0f), transform.up * -1f, out hit, groundRaycastDist, groundRaycastLayerMask))
            {
                // A ground hit only acts on an Inactive chair; Reserved or InUse chairs keep their
                // state.
                if (State == ChairState.Inactive)
                {
                    State = ChairState.Standby;

                    if (notPlacedCorrectlyCanvas != null && notPlacedCorrectlyCanvas.activeSelf)
                    {
                        // The canvas is deactivated only after its close animation has finished.
                        _canvasAnim.AnimationClose(null, null, delegate
                        {
                            notPlacedCorrectlyCanvas.gameObject.SetActive(false);
                        });
                    }
                }
            }
            else
            {
                // Checking the state first means customers are released once, not on every physics
                // step while off the ground.
                if (State != ChairState.Inactive)
                {
                    State = ChairState.Inactive;

                    foreach (var cust in customers)
                    {
                        if (cust.Customer != null)
                        {
                            RemoveCustomerFromGerobakList(cust.Customer);
                            cust.Customer.Exit(true, true);
                        }
                    }
                }
            }
        }
        else
        {
            // A held chair is forced to Inactive here as well, in case it was changed after
            // PickedUp.
            if (State != ChairState.Inactive)
            {
                State = ChairState.Inactive;

                foreach (var cust in customers)
                {
                    if (cust.Customer != null)
                    {
                        RemoveCustomerFromGerobakList(cust.Customer);
                        cust.Customer.Exit(true, true);
                    }
                }
            }
        }
    }

    private bool IsAllCustomerFilled()
    {
        // Stops at the first empty seat; an empty customers array yields true.
        bool ret = true;

        foreach (var cust in customers)
        {
            if (cust.Customer == null)
            {
                ret = false;
                break;
            }
        }

        return ret;
    }

    /// <summary>
    /// Only clears the held flag; the next FixedUpdate raycast decides whether the chair returns to
    /// Standby.
    /// </summary>
    public void Thrown()
    {
        _isPickedUp = false;
    }

    public void PlacedDown()
    {
        _isPickedUp = false;
    }

    public void PickedUp()
    {
        State = ChairState.Inactive;
        _isPickedUp = true;

        foreach (var cust in customers)
        {
            if (cust.Customer != null)
            {
                RemoveCustomerFromGerobakList(cust.Customer);
                cust.Customer.Exit(true, true);
            }
        }

        // Cancels a delayed close queued by Unhovered so it cannot run on a chair that is being
        // held.
        LeanTween.cancel(gameObject);
        if (notPlacedCorrectlyCanvas != null)
            notPlacedCorrectlyCanvas.gameObject.SetActive(false);
    }

    public void Hovered()
    {
        if (notPlacedCorrectlyCanvas == null) return;
        if (State != ChairState.Inactive) return;
        // The check compares squared values, so a threshold of 2 rejects any squared speed above
        // 4.
        if ((rb.velocity.sqrMagnitude > (velocityThresholdToHover * velocityThresholdToHover))) return;

        // Cancels a pending delayed close from Unhovered so the canvas stays visible while
        // hovered.
        LeanTween.cancel(gameObject);

        if (!notPlacedCorrectlyCanvas.gameObject.activeSelf)
        {
            notPlacedCorrectlyCanvas.gameObject.SetActive(true);
            _canvasAnim.AnimationOpen(null, null, null);
        }
    }

    public void Unhovered()
    {
        if (notPlacedCorrectlyCanvas == null) return;

        if (!notPlacedCorrectlyCanvas.gameObject.activeSelf) return;
        if (State != ChairState.Inactive) return;
        if ((rb.velocity.sqrMagnitude > (velocityThresholdToHover * velocityThresholdToHover))) return;

        // The canvas stays up for canvasDuration seconds before closing; hovering again within
        // that time cancels the close.
        LeanTween.delayedCall(gameObject, canvasDuration, () =>
        {
            _canvasAnim.AnimationClose(null, null, delegate
            {
                notPlacedCorrectlyCanvas.gameObject.SetActive(false);
            });
        });
    }

    public void CustomerArrives(CustomerNPCScript cust)
    {
        // The first arriving customer sets InUse even if other seats are still empty, and this
        // halts further spawning in Update.
        State = ChairState.InUse;
        SceneInstance<GameManager>.Instance.gerobak.QueueCustomer(cust);
    }

    public void CustomerExit(CustomerNPCScript cust)
    {
        // Drops this customer from the gerobak queue in case it leaves before being served.
        RemoveCustomerFromGerobakList(cust);

        // Set Customer to null
        foreach (var c in customers)
        {
            if (c.Customer == cust)
            {
                c.Customer = null;
            }
        }

        // Returning to Standby draws a new call duration, so the freed seat can be refilled while
        // other customers stay seated.
        State = ChairState.Standby;
    }

    public void RemoveCustomerFromGerobakList(CustomerNPCScript cust) // for case if customer kabur before being sold
    {
        SceneInstance<GameManager>.Instance.gerobak.RemoveCustomerFromQueue(cust);
    }

    /// <summary>
    /// Differs from the pickup path by passing a third true to Exit and leaving the chair in
    /// Standby rather than Inactive.
    /// </summary>
    public void CustomerKaburDiusir()
    {
        foreach (var cust in customers)
        {
            if (cust.Customer != null)
            {
                RemoveCustomerFromGerobakList(cust.Customer);
                cust.Customer.Exit(true, true, true);
            }
        }
        State = ChairState.Standby;
    }

    public float GetWaitingTimeBonus()
    {
        // The equipment's base value plus whatever additional value is currently set.
        return baseWaitingTimeBonus + AdditionalWaitingTimeBonus;
    }

    public float GetEatingTimeBonus()
    {
        return baseEatingTimeBonus + AdditionalEatingTimeBonus;
    }

    public float GetRatingBonus()
    {
        return baseRatingBonus + AdditionalRatingBonus;
    }

    public void RemoveAllAdditionalBonus()
    {
        AdditionalWaitingTimeBonus = 0f;
        AdditionalEatingTimeBonus = 0f;
        AdditionalRatingBonus = 0f;
    }
}

/// <summary>
/// Serializable so each seat's positions can be assigned in the Inspector through the customers
/// array.
/// </summary>
[System.Serializable]
public class ChairCustomer
{
    public Transform custSitPos;
    public Transform custBocahSitPos;

    private CustomerNPCScript _customer;
    public CustomerNPCScript Customer
    {
        get { return _customer; }
        set { _customer = value; }
    }
}
