/*
 * Drives the first-person player's hands, held object, look-based prompts and UI from a single
 * forward raycast origin on this transform. Each frame, Update recolours the crosshair, opens or
 * closes the item-name and interaction-name labels, and fires hover callbacks for whatever the ray
 * hits, then reads keys and the scroll wheel unless time is paused. Picking up, switching,
 * throwing, placing and releasing all move one object through heldObj, the inventory component and
 * the ObjectPlacer, which is enabled only while something is held. The canPickupThrowSwitch flag
 * acts as a lock: it is cleared when a hand or item tween starts and set again in that tween's
 * completion callback, so those actions cannot overlap. The tablet, interaction camera and cursor
 * helpers toggle movement, hotbar switching and camera control together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using StarterAssets;
using Cinemachine;
using UnityEngine.UI;
using BuildSystem;
using TMPro;
using UnityEngine.Events;

public class PlayerScript : MonoBehaviour
{
    /// <summary>
    /// Shared by every raycast in this class; objects on layers outside this mask are never
    /// detected, whatever their tag.
    /// </summary>
    public LayerMask raycastLayers;
    /// <summary>
    /// Reused by every look raycast, so each raycast overwrites the last result. Pickup() reads it,
    /// which works only because StartCoroutine runs the coroutine body up to its first yield before
    /// any other raycast can run.
    /// </summary>
    private RaycastHit hit;
    /// <summary>
    /// Kept apart from hit so the short clearance check in ThrowHeldObj does not disturb the look
    /// result that the rest of the frame relies on.
    /// </summary>
    private RaycastHit throwRayHit;
    private Camera mainCam;
    public float raycastDist;
    public KeyCode pickupKey = KeyCode.E;
    public KeyCode interactKey = KeyCode.F;

    [Header("Pickup Related")]
    public List<string> pickableTags = new List<string>();
    public float pickupObjAnimDur;
    /// <summary>
    /// Hotbar switching gate set by SetEnableSwitchItem. It is separate from canPickupThrowSwitch,
    /// so the tablet or interaction camera can block switching without touching the animation lock.
    /// </summary>
    private bool canSwitch = true;
    /// <summary>
    /// Throwing is refused while any collider on raycastLayers is closer than this along the
    /// forward ray.
    /// </summary>
    public float disableThrowRaycastDist = 1f;
    /// <summary>
    /// Maximum downward pitch, in Euler degrees, at which throwing is still allowed (see
    /// ThrowHeldObj for the angle ranges).
    /// </summary>
    public float disableThrowMaxXLookAngle = 60f;

    private BuildSystem.ObjectPlacer objPlacerScript;

    /// <summary>
    /// The object in the player's hand, or null when the hands are empty. Most of the Update
    /// branches and key handlers switch on this value.
    /// </summary>
    private GameObject heldObj;
    /// <summary>
    /// Set only when the held object's EntityEnumFlag includes GiveableItem. Update and Interact
    /// compare it against a GenericGiveItemScript's accepted items.
    /// </summary>
    private BuildItem heldGiveItem;

    [Header("Held Item")]
    public Transform heldItemParent;
    public float heldItemMoveY;

    [Header("Throw")]
    public KeyCode throwKey;
    public float throwForce;
    /// <summary>
    /// Animation lock. It is false from the start of a pickup, switch or tablet-close tween until
    /// that tween's completion callback. While it is false, Interact, InteractPickup, ThrowHeldObj,
    /// StartSwitchItem and HitEvent do nothing.
    /// </summary>
    private bool canPickupThrowSwitch = true;

    [Header("UI")]
    public Image crosshair;
    public TextMeshProUGUILanguage itemNameText;
    private AnimationOpenClose itemNameAnim;
    /// <summary>
    /// Change detector for the item-name label. The text is set and the open animation played only
    /// when the looked-at pickable differs from this one.
    /// </summary>
    private GameObject previouslyLookedAtObject;

    [Space(15)]
    public MoneyHUDDisplayScript moneyDisplay;
    /// <summary>
    /// The buyable whose price display is currently open. It makes sure moneyDisplay.AnimOpen runs
    /// once per buyable, and it tells the clear paths whether AnimClose is needed.
    /// </summary>
    private UnityEngine.Object previouslyLookedAtBuyable;

    [Space(15)]
    public TextMeshProUGUILanguage interactionNameText;
    private AnimationOpenClose interactionNameAnim;
    private GameObject previouslyLookedAtInteractionObject;
    /// <summary>
    /// Set when the interaction label shows the nearby trigger instead of a raycast target. The
    /// raycast branches set it to null when they take over the label, so the label switches back
    /// cleanly.
    /// </summary>
    private TriggerEventBaseClass previousInteractionTrigger;
    /// <summary>
    /// The currently hovered object tagged "Hoverable". It gets Unhovered() before the next object
    /// gets Hovered(), so at most one is hovered at a time.
    /// </summary>
    private GameObject hoveredItem;

    [Space(15)]
    public GameObject holdingObjectControlHint;

    public GameObject mainInteractButton;
    public GameObject holdingObjButtons;
    public GameObject mainControl;
    public GameObject controlLagiInteract;
    public GameObject crouchedIconPC;
    public Image crouchButtonIcon;
    public Color crouchButtonActiveColor;
    public GameObject pickupButton;
    public GameObject interactButton;
    public GameObject interactButtonWhileHoldingObj;

    [Header("Punch")]
    public KeyCode punchKey = KeyCode.Mouse0;
    public Animator handsAnim;
    public float handDownY = -0.25f;
    public float handMoveDur;
    /// <summary>
    /// The hands' resting local Y, captured in Awake. Every "hands back up" tween returns to this
    /// value.
    /// </summary>
    private float _initialHandsYPosition;
    /// <summary>
    /// Cleared by Punch when the animation trigger fires. It is set again only by ReadyToHit() or
    /// SetPlayerCanMove(true), so a second punch cannot start before then.
    /// </summary>
    private bool readyToHit;
    public GameObject hitEffect;
    public GameObject hitEffectOnePunch;

    [Header("Player Character")]
    public GameObject PlayerPrefab;
    
    private FirstPersonController _playerController;
    
    private CharacterController _charController;
    
    /// <summary>
    /// The three fields below cache the controller's tuned values, because SetPlayerCanMove zeroes
    /// the live ones and must restore them later.
    /// </summary>
    private float _playerMoveSpeed;
    private float _playerSprintSpeed;
    private float _playerJumpHeight;
    private bool _canPlayerMove;
    private StarterAssetsInputs _playerInput;
    private PlayerInteractScript _playerInteractScript;
    public PlayerInteractScript PlayerInteractScript { get => _playerInteractScript; }

    [HideInInspector]
    public InventoryScript inventoryScript;

    [Header("Player Camera & Inputs")]
    public CinemachineVirtualCamera PlayerFollowCamera;
    public bool IsInInteractCamera;
    public bool IsDisableFirstPerson;

    [Space(15)]
    public Transform questRewardItemSpawnPoint;
    
    [Header("Tablet")]
    public TabletMenuScript tabletMenu;
    public bool isTabletOpen;
    /// <summary>
    /// True while the tablet open/close animation runs, or while SetPlayerCanMove has locked the
    /// tablet. Any call to ToggleTabletMenu returns early while it is set.
    /// </summary>
    private bool _IsInTabletAnim;
    public GameObject controlLagiBukaTablet;

    [Header("Current Position Player")]
    public string currBuilding = "Masuk Rumah";

    [HideInInspector]
    public UnityEvent onPlayerSleep;

    /// <summary>
    /// Resolves the controller, input and interact components from PlayerPrefab, which must carry
    /// all of them. Disables the ObjectPlacer, because placement only makes sense while an object
    /// is held.
    /// </summary>
    private void Awake() {
        _playerController = PlayerPrefab.GetComponent<FirstPersonController>();
        _charController = PlayerPrefab.GetComponent<CharacterController>();

        _charController.detectCollisions = false;

        // Cached before anything can zero the live values through SetPlayerCanMove, so re-enabling
        // movement restores these numbers.
        _playerMoveSpeed = _playerController.MoveSpeed;
        _playerSprintSpeed = _playerController.SprintSpeed;
        _playerJumpHeight = _playerController.JumpHeight;
        _canPlayerMove = true;
        _playerInput = PlayerPrefab.GetComponent<StarterAssetsInputs>();
        _playerInteractScript = PlayerPrefab.GetComponent<PlayerInteractScript>();

        inventoryScript = GetComponent<InventoryScript>();
        itemNameAnim = itemNameText.GetComponent<AnimationOpenClose>();
        interactionNameAnim = interactionNameText.GetComponent<AnimationOpenClose>();
        objPlacerScript = GetComponent<BuildSystem.ObjectPlacer>();
        objPlacerScript.enabled = false;

        // Read before any tween moves the hands, so this is the true resting height.
        _initialHandsYPosition = handsAnim.transform.localPosition.y;
        holdingObjectControlHint.SetActive(false);
    }

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        // Passing false here locks and hides the cursor and enables the follow camera and
        // controller, so play starts in normal first-person mode.
        mainCam = Camera.main;
        readyToHit = true;

        DisableFirstPersonMasukInteraction(false);
        crouchedIconPC.SetActive(false);

        tabletMenu.gameObject.SetActive(false);
        isTabletOpen = false;
        _IsInTabletAnim = false;

        // Both labels start at scale zero and inactive. ClearItemName and ClearInteractionName
        // treat a scale of exactly one as "fully open", so at this scale they do not see a label
        // as open.
        itemNameText.transform.localScale = Vector3.zero;
        itemNameAnim.gameObject.SetActive(false);
        interactionNameText.transform.localScale = Vector3.zero;
        interactionNameAnim.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // The first stage handles pickables while the hands are empty. A later stage can overwrite
        // the crosshair colour and buttons set here.
        if (heldObj == null) 
        {
            holdingObjectControlHint.SetActive(false);
            if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward), out hit, raycastDist, raycastLayers)) 
            {
                // Both conditions must hold: the object is on the "Pickables" layer and its tag is
                // in pickableTags. A pickable-layer object with an unlisted tag falls through to
                // the white or red branch.
                if (hit.transform.gameObject.layer == LayerMask.NameToLayer("Pickables") && // pickables mask in Project Settings
                pickableTags.Contains(hit.transform.tag)) 
                {
                    crosshair.color = Color.green;

                    pickupButton.SetActive(true);

                    if (previouslyLookedAtObject != hit.transform.gameObject && 
                    pickableTags.Contains(hit.transform.tag)) 
                    {
                        // Unhovers the previous target before hovering the new one. Chairs use
                        // ChairScript, and any other object uses BaseItemAura only if it has one.
                        if (previouslyLookedAtObject != null)
                        {
                            if (previouslyLookedAtObject.CompareTag("Chair"))
                                previouslyLookedAtObject.GetComponent<ChairScript>().Unhovered();
                            else if (previouslyLookedAtObject.GetComponent<BaseItemAura>())
                                previouslyLookedAtObject.GetComponent<BaseItemAura>().Unhovered();
                        }

                        // Every object that passes the layer and tag test is expected to carry a
                        // PickablesScript with an itemToPlace.
                        var item = hit.transform.gameObject.GetComponent<PickablesScript>().itemToPlace;
                        
                        itemNameText.SetStringText(item.itemNameEn, item.itemNameId);
                        itemNameText.color = item.itemNameTextColor;

                        itemNameAnim.gameObject.SetActive(true);
                        itemNameAnim.AnimationOpen();

                        if (hit.transform.CompareTag("Chair"))
                            hit.transform.GetComponent<ChairScript>().Hovered();
                        else if (hit.transform.GetComponent<BaseItemAura>())
                            hit.transform.GetComponent<BaseItemAura>().Hovered();

                        previouslyLookedAtObject = hit.transform.gameObject;
                    }
                }
                else
                {
                    // Objects on the InteractableNPC layer turn the crosshair red.
                    // SetInteractionNameTriggerOrNone keeps that red even when a trigger is
                    // active.
                    if (hit.transform.gameObject.layer == LayerMask.NameToLayer("InteractableNPC")) {
                        // Enemy
                        crosshair.color = Color.red;
                    } else {
                        crosshair.color = Color.white;
                    }
                    
                    pickupButton.SetActive(false);

                    ClearItemName();
                }
            }
            else
            {
                crosshair.color = Color.white;

                pickupButton.SetActive(false);

                ClearItemName();
            }
        } 
        else 
        {
            // While holding, the item-name label is always cleared and the hint is shown, so the
            // pickup prompt never competes with the held object.
            holdingObjectControlHint.SetActive(true);
            crosshair.color = Color.white;
            ClearItemName();
        }

        // The second stage sets the interaction prompt. A held giveable item is checked first, and
        // when the target does not accept it, control falls back to the ordinary raycast prompt.
        if (heldGiveItem != null)
        {
            if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward), out hit, raycastDist, raycastLayers)) 
            {
                // The receiver is found with GetComponentInParent, so hitting a child collider of
                // the giver counts. It must list the held item in buildItems and have
                // isInteractable true.
                if (hit.collider.transform.gameObject.GetComponentInParent<GenericGiveItemScript>() is GenericGiveItemScript item && CheckGiveItem(item.buildItems, heldGiveItem) && item.isInteractable)
                {
                    crosshair.color = Color.green;
                    interactButton.SetActive(true);
                    interactButtonWhileHoldingObj.SetActive(true);

                    // The label is rebuilt only when the target object changes. SwitchItem resets
                    // previouslyLookedAtInteractionObject, so switching to a new giveable rebuilds
                    // it while the player looks at the same receiver.
                    if (previouslyLookedAtInteractionObject != hit.transform.gameObject || previouslyLookedAtInteractionObject == null)
                    {
                        // For a robot receiver, the interaction is chosen from the held item's ID.
                        // The battery list is checked first, so an ID in both lists selects the
                        // battery interaction.
                        var robot = hit.transform.gameObject.GetComponent<RobotDrinkScript>();
                        if (robot)
                        {
                            if (Array.Find(robot.batteryItemData, x => x.itemID == heldGiveItem.itemID)) // is a robot battery
                            {
                                robot.SetInteraction(robot.interactionBattery);
                            }
                            else if (Array.Find(robot.drinkItemData, x => x.itemID == heldGiveItem.itemID))
                            {
                                robot.SetInteraction(robot.interactionDrink);
                            }
                        }

                        // The "%item%" placeholder is replaced in each language with the held
                        // item's name. For example, an English template "Give %item%" with an item
                        // named "Battery" becomes "Give Battery".
                        interactionNameText.SetStringText(item.interactionNameEn.Replace("%item%", heldGiveItem.itemNameEn), item.interactionNameId.Replace("%item%", heldGiveItem.itemNameId));
                        interactionNameText.color = item.itemNameTextColor;

                        interactionNameAnim.gameObject.SetActive(true);
                        interactionNameAnim.AnimationOpen();

                        previouslyLookedAtInteractionObject = hit.transform.gameObject;
                        // The raycast target now owns the label, so the trigger tracker is
                        // cleared. Without this, SetInteractionNameTriggerOrNone would not reopen
                        // the trigger text later.
                        previousInteractionTrigger = null;
                    }
                }
                else
                {
                    SetInteractionRaycastName();
                }
            }
            else 
            {
                // The ray hit nothing at all, so only a nearby trigger can supply a prompt.
                SetInteractionNameTriggerOrNone();
            }

        }
        else
        {
            SetInteractionRaycastName();
        }

        // The third stage is a separate raycast for hover effects. It runs regardless of what the
        // previous stages decided.
        if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward), out hit, raycastDist, raycastLayers)) 
        {
            if (hit.transform.CompareTag("Hoverable"))
            {
                if (hoveredItem != hit.transform.gameObject)
                {
                    if (hoveredItem != null)
                    {
                        var h = hoveredItem.GetComponent<HoverEventBaseClass>();
                        if (h != null)
                        {
                            h.Unhovered();
                        }
                    }

                    hoveredItem = hit.transform.gameObject;
                    var nHover = hoveredItem.GetComponent<HoverEventBaseClass>();

                    if (nHover != null)
                        nHover.Hovered();
                }
            }
            else
            {
                // The ray hit something without the "Hoverable" tag. The last hovered object is
                // released so its hover effect does not stay on.
                if (hoveredItem != null)
                {
                    var h = hoveredItem.GetComponent<HoverEventBaseClass>();
                    if (h != null)
                    {
                        h.Unhovered();
                    }

                    hoveredItem = null;
                }
            }
        }
        else
        {
            if (hoveredItem != null)
            {
                var h = hoveredItem.GetComponent<HoverEventBaseClass>();
                if (h != null)
                {
                    h.Unhovered();
                }

                hoveredItem = null;
            }
        }

        // All input is ignored while Time.timeScale is zero, so no pickups, throws or switches
        // happen while paused.
        if (Time.timeScale != 0f)
        {
            if (Input.GetKeyDown(throwKey))
            {
                ThrowHeldObj();
            }

            if (Input.GetKeyDown(pickupKey))
            {
                InteractPickup();
            }

            if (Input.GetKeyDown(interactKey))
            {
                Interact();
            }

            if (Input.GetKeyDown(punchKey))
            {
                Punch();
            }
            
            // Keys 1–8 map to slot indices 0–7. StartSwitchItem rejects indices at or above
            // MaxUsableSlots, and the slot already selected.
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                StartSwitchItem(0);
            }
            
            if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                StartSwitchItem(1);
            }
            
            if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                StartSwitchItem(2);
            }
            
            if (Input.GetKeyDown(KeyCode.Alpha4))
            {
                StartSwitchItem(3);
            }
            
            if (Input.GetKeyDown(KeyCode.Alpha5))
            {
                StartSwitchItem(4);
            }
            
            if (Input.GetKeyDown(KeyCode.Alpha6))
            {
                StartSwitchItem(5);
            }
            
            if (Input.GetKeyDown(KeyCode.Alpha7))
            {
                StartSwitchItem(6);
            }
            
            if (Input.GetKeyDown(KeyCode.Alpha8))
            {
                StartSwitchItem(7);
            }
            
            // A negative scroll delta moves to the next slot and a positive one to the previous
            // slot. Because the two checks are exclusive, at most one switch starts per frame.
            if (Input.GetAxis("Mouse ScrollWheel") < 0) // forward
            {
                StartSwitchItem(inventoryScript.NextItem());
            }

            if (Input.GetAxis("Mouse ScrollWheel") > 0) // backwards
            {
                StartSwitchItem(inventoryScript.PrevItem()); 
            }
            
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                ToggleTabletMenu(!isTabletOpen);
            }
        }

    }

    /// <summary>
    /// Sets the interaction prompt from the look raycast when no giveable stage claimed it. Only
    /// InteractableRaycast, PickableInteractable and PaintRack targets get their own text. Every
    /// other case, including plain pickables, falls back to the nearby trigger or clears the
    /// prompt.
    /// </summary>
    private void SetInteractionRaycastName()
    {
        if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward), out hit, raycastDist, raycastLayers)) 
        {
            if (hit.transform.gameObject.layer == LayerMask.NameToLayer("Pickables") ||
                hit.transform.CompareTag("InteractableRaycast") || hit.transform.CompareTag("PickableInteractable") || hit.transform.CompareTag("PaintRack"))
            {
                crosshair.color = Color.green;
                interactButton.SetActive(true);
                interactButtonWhileHoldingObj.SetActive(true);

                if (previouslyLookedAtInteractionObject != hit.transform.gameObject)
                {
                    if (hit.transform.CompareTag("InteractableRaycast") || hit.transform.CompareTag("PickableInteractable"))
                    {
                        var item = hit.transform.GetComponent<InteractableRaycastBaseClass>();

                        interactionNameText.SetStringText(item.interactionNameEn, item.interactionNameId);
                        interactionNameText.color = item.itemNameTextColor;

                        interactionNameAnim.gameObject.SetActive(true);
                        interactionNameAnim.AnimationOpen();

                        previouslyLookedAtInteractionObject = hit.transform.gameObject;
                        previousInteractionTrigger = null;

                        // The price display is opened only for buyable subclasses, and only once
                        // per buyable while the player keeps looking at it.
                        if (previouslyLookedAtBuyable != item)
                        {
                            if (item is GenericBuyableItemInteractables)
                            {
                                moneyDisplay.AnimOpen(hit.transform.GetComponent<GenericBuyableItemInteractables>().shopItem.MoneyType);
                                previouslyLookedAtBuyable = item;
                            }
                            else if (item is GenericBuyableIUnlockableItemInteractables)
                            {
                                moneyDisplay.AnimOpen(hit.transform.GetComponent<GenericBuyableIUnlockableItemInteractables>().shopItemUnlockData.MoneyType);
                                previouslyLookedAtBuyable = item;
                            }
                        }
                    }
                    else if (hit.transform.CompareTag("PaintRack"))
                    {
                        var item = hit.transform.GetComponent<PaintRackScript>();

                        interactionNameText.SetStringText(item.interactionNameEn, item.interactionNameId);
                        interactionNameText.color = item.itemNameTextColor;

                        interactionNameAnim.gameObject.SetActive(true);
                        interactionNameAnim.AnimationOpen();

                        previouslyLookedAtInteractionObject = hit.transform.gameObject;
                        previousInteractionTrigger = null;

                        if (previouslyLookedAtBuyable != item)
                        {
                            moneyDisplay.AnimOpen(item.data.MoneyType);
                            previouslyLookedAtBuyable = item;
                        }
                    }
                    else // bukan buyable
                    {
                        SetInteractionNameTriggerOrNone();
                    }
                }
            }
            else // bukan interactable
            {
                SetInteractionNameTriggerOrNone();
            }
        }
        else 
        {
            SetInteractionNameTriggerOrNone();
        }
    }

    /// <summary>
    /// Shows the nearby trigger's interaction text if _playerInteractScript reports one. Otherwise
    /// it hides the interact buttons and clears the label.
    /// </summary>
    private void SetInteractionNameTriggerOrNone()
    {
        if (_playerInteractScript.CurrentTriggerEvent != null)
        {
            if (crosshair.color != Color.red)
            {
                crosshair.color = Color.green;
            }
            interactButton.SetActive(true);
            interactButtonWhileHoldingObj.SetActive(true);

            // Comparing against the stored trigger keeps the open animation from replaying every
            // frame while the player stays in the same trigger.
            if (previousInteractionTrigger != _playerInteractScript.CurrentTriggerEvent)
            {
                interactionNameText.SetStringText(_playerInteractScript.CurrentTriggerEvent.interactionNameEn, _playerInteractScript.CurrentTriggerEvent.interactionNameId);
                interactionNameText.color = _playerInteractScript.CurrentTriggerEvent.interactionNameTextColor;

                interactionNameAnim.gameObject.SetActive(true);
                interactionNameAnim.AnimationOpen();
                
                previousInteractionTrigger = _playerInteractScript.CurrentTriggerEvent;
                previouslyLookedAtInteractionObject = null;

                // The trigger text replaces any buyable prompt, so an open price display is
                // closed. CheckReference is non-zero for live and destroyed objects alike, and
                // both count as "was open".
                if (CheckReference(previouslyLookedAtBuyable) != 0) moneyDisplay.AnimClose();
                previouslyLookedAtBuyable = null;
            }
        }
        else
        {
            interactButton.SetActive(false);
            interactButtonWhileHoldingObj.SetActive(false);
            ClearInteractionName();
        }
    }


    /// <summary>
    /// Closes the item-name label and unhovers the last pickable. It acts when something was being
    /// tracked, even if that object has since been destroyed, or when the label is fully open and
    /// idle with nothing tracked. Otherwise the call does nothing, so calling it every frame does
    /// not restart the close animation.
    /// </summary>
    private void ClearItemName()
    {
        if (CheckReference(previouslyLookedAtObject) != 0 || (itemNameAnim.transform.localScale == Vector3.one && !itemNameAnim.IsAnimating))
        {
            if (previouslyLookedAtObject != null)
            {
                if (previouslyLookedAtObject.CompareTag("Chair"))
                    previouslyLookedAtObject.GetComponent<ChairScript>().Unhovered();
                else if (previouslyLookedAtObject.GetComponent<BaseItemAura>())
                    previouslyLookedAtObject.GetComponent<BaseItemAura>().Unhovered();
            }

            // The label is deactivated only after the close animation finishes, so it shrinks
            // visibly before disappearing.
            itemNameAnim.AnimationClose(null, null, () =>
            {
                itemNameAnim.gameObject.SetActive(false);
            });

            previouslyLookedAtObject = null;
        }
    }

    /// <summary>
    /// Same guard pattern as ClearItemName. It also fires when a trigger owned the label, and it
    /// closes any price display that was open.
    /// </summary>
    private void ClearInteractionName()
    {
        if (CheckReference(previouslyLookedAtInteractionObject) != 0 || previousInteractionTrigger != null || (interactionNameAnim.transform.localScale == Vector3.one && !interactionNameAnim.IsAnimating))
        {
            interactionNameAnim.AnimationClose(null, null, () =>
            {
                interactionNameAnim.gameObject.SetActive(false);
            });

            previouslyLookedAtInteractionObject = null;
            previousInteractionTrigger = null;

            if (CheckReference(previouslyLookedAtBuyable) != 0) moneyDisplay.AnimClose();
            previouslyLookedAtBuyable = null;
        }
    }

    /// <summary>
    /// Forgets the raycast target so the next SetInteractionRaycastName call rebuilds and reopens
    /// the interaction label, even when the same object is still in view.
    /// </summary>
    public void ClearLookedAtInteractionName()
    {
        previouslyLookedAtInteractionObject = null;
    }

    // -1 === Destroyed, 0 === null, 1 === exist
    private int CheckReference(UnityEngine.Object reference)
    {
        try
        {
            _ = reference.name;
            return 1;
        }
        catch (MissingReferenceException)
        {
            return -1;
        }
        catch (MissingComponentException)
        {
            return -1;
        }
        catch (UnassignedReferenceException)
        {
            return 0;
        }
        catch (NullReferenceException)
        {
            return 0;
        }
    }

    /// <summary>
    /// Order of precedence: skip a skippable active dialogue, give the held item to a receiver that
    /// accepts it, use a raycast interactable or paint rack, otherwise pass the press to
    /// _playerInteractScript.
    /// </summary>
    public void Interact()
    {
        if (!canPickupThrowSwitch || isTabletOpen) return;

        if (SceneInstance<StoryReferenceManager>.Instance.currStoryRunning != null
         && SceneInstance<StoryReferenceManager>.Instance.currStoryRunning.isDialogueSkippable
         && SceneInstance<DialogueSceneInstance>.Instance.IsDialogueActive) {
            SceneInstance<StoryReferenceManager>.Instance.currStoryRunning.SkipDialogue();
            return;
        }

        if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward), out hit, raycastDist, raycastLayers)) 
        {
            if (heldGiveItem != null)
            {
                // This repeats the same acceptance test Update uses for the green crosshair, so
                // pressing interact does exactly what the prompt showed.
                if (hit.collider.transform.gameObject.GetComponentInParent<GenericGiveItemScript>() is GenericGiveItemScript item && CheckGiveItem(item.buildItems, heldGiveItem) && item.isInteractable)
                {
                    item.GiveItem(heldObj);
                    return;
                }
            }

            if (hit.transform.CompareTag("InteractableRaycast") || hit.transform.CompareTag("PickableInteractable"))
            {
                hit.transform.GetComponent<InteractableRaycastBaseClass>().Interact();
            }
            else if (hit.transform.CompareTag("PaintRack"))
            {
                hit.transform.GetComponent<PaintRackScript>().InteractPaint();
            }
            else
            {
                _playerInteractScript.Interact(); // jaga-jaga aja
            }
        }
        else
        {
            _playerInteractScript.Interact(); // jaga-jaga aja
        }
    }
    /// <summary>
    /// With empty hands it picks up the pickable in view, using the same layer and tag test as
    /// Update. While holding, the same key places the ghost object through the ObjectPlacer.
    /// </summary>
    public void InteractPickup()
    {
        if (!canPickupThrowSwitch || isTabletOpen) return;

        if (heldObj == null)
        {
            if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward), out hit, raycastDist, raycastLayers) && 
                hit.transform.gameObject.layer == LayerMask.NameToLayer("Pickables") && // pickables mask in Project Settings
                pickableTags.Contains(hit.transform.tag) &&
                heldObj == null)
            {
                StartCoroutine(Pickup());
            }
        }
        else
        {
            objPlacerScript.PlaceGhostObject();
        }
    }

    /// <summary>
    /// A nearby trigger takes precedence over placing the held object.
    /// </summary>
    private void InteractTriggerOrPlaceObj()
    {
        if (_playerInteractScript.CurrentTriggerEvent != null)
        {
            _playerInteractScript.Interact();
        }
        else
        {
            objPlacerScript.PlaceGhostObject();
        }
    }

    /// <summary>
    /// Starts a punch only with empty hands, outside triggers, with the tablet closed and outside
    /// the interaction camera. Damage is applied separately in HitEvent.
    /// </summary>
    public void Punch()
    {
        if (heldObj == null && !_playerInteractScript.HasEntered && !isTabletOpen && !IsInInteractCamera) 
        {
            if (readyToHit) {
                readyToHit = false;
                handsAnim.SetTrigger("punch");
            }
        }
    }

    public void PunchSwingSound()
    {
        Singleton<AudioManager>.Instance.PlaySFX("punchSwing1");
    }

    /// <summary>
    /// Casts a fresh ray at the moment of the hit, so the target is whatever is in view then, not
    /// when the punch began. Only objects on the InteractableNPC layer with one of the listed tags
    /// react.
    /// </summary>
    public void HitEvent()
    {
        if (heldObj == null && canPickupThrowSwitch)
        {
            if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward), out hit, raycastDist, raycastLayers)) 
            {
                if (hit.transform.gameObject.layer == LayerMask.NameToLayer("InteractableNPC"))
                {
                    if (hit.transform.gameObject.CompareTag("Thief") || 
                    hit.transform.CompareTag("Hantu") || 
                    hit.transform.CompareTag("Lalat") || 
                    hit.transform.CompareTag("BocilGanggu"))
                    {
                        // Each hit removes exactly 1 health point and spawns the effect at the
                        // contact point, using the prefab's own rotation.
                        hit.transform.GetComponent<HealthController>().ReduceHealth(1);

                        Instantiate(hitEffect, hit.point, hitEffect.transform.rotation);
                        Singleton<AudioManager>.Instance.PlaySFX("punchHit");
                    }
                    else if (hit.transform.CompareTag("Tuyul"))
                    {
                        hit.transform.GetComponent<NPCTuyulScript>().Hit();

                        Instantiate(hitEffect, hit.point, hitEffect.transform.rotation);
                        Singleton<AudioManager>.Instance.PlaySFX("punchHit");
                    }
                    else if (hit.transform.CompareTag("CustomerKabur"))
                    {
                        hit.transform.GetComponent<CustomerNPCScript>().DitonjokPasKabur();

                        Instantiate(hitEffect, hit.point, hitEffect.transform.rotation);
                        Singleton<AudioManager>.Instance.PlaySFX("punchHit");
                    }
                }
            }
        }
    }

    public void ReadyToHit()
    {
        readyToHit = true;
    }

    /// <summary>
    /// Uses the shared hit field from InteractPickup's raycast. Everything before the final yield
    /// runs in the same frame as the key press.
    /// </summary>
    IEnumerator Pickup()
    {
        if (canPickupThrowSwitch)
        {
            // Locked until the move tween completes, so the object cannot be thrown or switched
            // while it is still flying to the hand.
            canPickupThrowSwitch = false;
            
            Singleton<AudioManager>.Instance.PlaySFX("pickup");
            LeanTween.moveLocalY(handsAnim.gameObject, handDownY, handMoveDur);

            heldObj = hit.transform.gameObject;
            PickablesScript script = hit.transform.GetComponent<PickablesScript>();
            
            script.OnItemPickedUp();

            EntityEnumFlag entityEnum = heldObj.GetComponent<EntityEnumFlag>();
            if (entityEnum != null)
            {
                // Only objects flagged GiveableItem can later be handed to a
                // GenericGiveItemScript.
                if (entityEnum.EntityEnum.HasFlag(EntityEnum.GiveableItem))
                {
                    heldGiveItem = heldObj.GetComponent<PickablesScript>().itemToPlace;
                }
                else heldGiveItem = null;
            }
            else
            {
                heldGiveItem = null;
            }

            if (heldObj.CompareTag("PocongPickable"))
            {
                heldObj.GetComponent<PocongPickableScript>().PickedUp();
                SceneInstance<GameManager>.Instance.pocongSystemManager.SetEffect(true);
            }
            if (heldObj.CompareTag("Chair"))
            {
                SceneInstance<GameManager>.Instance.gerobak.SetActiveGhostAreaManggilCust(true);
            }

            // The object is registered with the inventory before being reparented, so the hotbar
            // slot holds it.
            inventoryScript.AssignCurrentlyHeldItem(heldObj);

            SceneInstance<GameManager>.Instance.npcSpawner.RemoveItemFromThievesList(heldObj, null);

            objPlacerScript.SetObjectToPlace(script.itemToPlace, heldObj);
            objPlacerScript.enabled = true;

            // Parenting under heldItemParent makes the local move and rotate tweens target the
            // camera-relative pose from PickablesScript. The move and rotate tweens share
            // pickupObjAnimDur, so both finish together.
            heldObj.transform.SetParent(heldItemParent);
            LeanTween.moveLocal(heldObj, script.positionOnCam, pickupObjAnimDur).setOnComplete(() => 
            {
                canPickupThrowSwitch = true;
                objPlacerScript.Toggle(true);
            });
            LeanTween.rotateLocal(heldObj, script.rotationOnCam, pickupObjAnimDur);

            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Returns true when buildPickItem appears in buildItems, comparing with ==. A null or empty
    /// array returns false.
    /// </summary>
    public bool CheckGiveItem(BuildItem[] buildItems, BuildItem buildPickItem)
    {
        bool found = false;
        if (buildItems == null)
        {
            return false;
        }

        foreach(BuildItem b in buildItems) {
            if (b == buildPickItem) {
                found = true;
                break;
            }
        }
        return found;
    }

    /// <summary>
    /// Needs a held object, the animation lock free, an allowed pitch and clear space directly
    /// ahead.
    /// </summary>
    public void ThrowHeldObj()
    {
        if (heldObj != null && canPickupThrowSwitch)
        {
            // eulerAngles.x runs 0–360, with small values looking down and values above 270
            // looking up. With the default 60, pitch 45 is allowed, 75 is refused, and 300
            // (looking 60° up) is allowed.
            if (transform.rotation.eulerAngles.x <= disableThrowMaxXLookAngle || transform.rotation.eulerAngles.x > 270f)
            {
                if (!Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward), out throwRayHit, disableThrowRaycastDist, raycastLayers))
                {
                    Singleton<AudioManager>.Instance.PlaySFX("throw");

                    LeanTween.moveLocalY(handsAnim.gameObject, _initialHandsYPosition, handMoveDur);
                    objPlacerScript.Toggle(false);
                    objPlacerScript.enabled = false;

                    // The object is moved one unit ahead of this transform before physics takes
                    // over, so it starts outside the hands.
                    heldObj.transform.position = transform.position + transform.forward;

                    // Merubah Parent ke null karena NoSave
                    EntityEnumFlag entityEnum = heldObj.GetComponent<EntityEnumFlag>();
                    if (entityEnum != null)
                    {
                        if (entityEnum.EntityEnum.HasFlag(EntityEnum.NoSave) == true)
                        {
                            heldObj.transform.parent = null;
                        }
                        else
                        {
                            heldObj.transform.SetParent(SceneInstance<GameManager>.Instance.pickableItemsParent);
                        }
                    }
                    else
                    {
                        heldObj.transform.SetParent(SceneInstance<GameManager>.Instance.pickableItemsParent);
                    }

                    inventoryScript.RemoveCurrentlyHeldItem();

                    // The impulse follows the camera's centre ray, not this transform's forward.
                    // Because ForceMode.Impulse is used, heavier objects fly slower for the same
                    // throwForce.
                    Ray ray = mainCam.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
                    Rigidbody heldObjRB = heldObj.GetComponent<Rigidbody>();
                    
                    heldObjRB.isKinematic = false;
                    heldObjRB.AddForce(ray.direction * throwForce, ForceMode.Impulse);
                    heldObjRB.constraints = RigidbodyConstraints.None;

                    // Restores the object's physics and layer settings after Rigidbody setup. The
                    // flag passed in is true only for "PocongPickable" objects.
                    inventoryScript.RestoreObjectPropertiesAndLayers(heldObj, heldObj.CompareTag("PocongPickable") == true);

                    heldObj.GetComponent<PickablesScript>().Thrown();

                    if (heldObj.CompareTag("Chair"))
                    {
                        heldObj.GetComponent<ChairScript>().Thrown();
                        SceneInstance<GameManager>.Instance.gerobak.SetActiveGhostAreaManggilCust(false);
                    }
                    else if (heldObj.CompareTag("PocongPickable"))
                    {
                        SceneInstance<GameManager>.Instance.pocongSystemManager.SetEffect(false);
                    }

                    // Both are cleared last because the steps above still read heldObj.
                    heldObj = null;
                    heldGiveItem = null;
                }
            }
        }
    }

    /// <summary>
    /// Completes a placement made through the ObjectPlacer. It reads heldObj throughout, so heldObj
    /// must be non-null when this is called. Every Rigidbody under the held object gets the
    /// requested kinematic state.
    /// </summary>
    public void PlaceObject(GameObject placedObj, bool isKinematicAfterPlace)
    {
        Singleton<AudioManager>.Instance.PlaySFX("place");

        LeanTween.moveLocalY(handsAnim.gameObject, _initialHandsYPosition, handMoveDur);

        inventoryScript.RestoreObjectPropertiesAndLayers(placedObj, heldObj.CompareTag("PocongPickable") == true);

        Rigidbody[] childRigidbodys = heldObj.GetComponentsInChildren<Rigidbody>();
        foreach (Rigidbody rb in childRigidbodys) {
            rb.isKinematic = isKinematicAfterPlace;
        }

        if (heldObj.CompareTag("PocongPickable"))
        {
            heldObj.GetComponent<PickablesScript>().Thrown();
            SceneInstance<GameManager>.Instance.pocongSystemManager.SetEffect(false);
        }
        else if (heldObj.CompareTag("Chair"))
        {
            heldObj.GetComponent<ChairScript>().PlacedDown();
            SceneInstance<GameManager>.Instance.gerobak.SetActiveGhostAreaManggilCust(false);
        }
        else
        {
            if (heldObj.GetComponent<BaseItemAura>())
                heldObj.GetComponent<BaseItemAura>().Placed();
        }

        inventoryScript.RemoveCurrentlyHeldItem();

        heldObj = null;
        heldGiveItem = null;
        objPlacerScript.Toggle(false);
        objPlacerScript.enabled = false;
    }
    /// <summary>
    /// Destroys the held object outright instead of dropping it. Pass an empty string for the
    /// default "place" sound, or an SFX ID to play that instead.
    /// </summary>
    public void ReleaseHeldObj(string sfxIDToPlay = "")
    {
        if (sfxIDToPlay == "")
        {
            Singleton<AudioManager>.Instance.PlaySFX("place");
        }
        else
        {
            Singleton<AudioManager>.Instance.PlaySFX(sfxIDToPlay);
        }

        LeanTween.moveLocalY(handsAnim.gameObject, _initialHandsYPosition, handMoveDur);

        inventoryScript.RemoveCurrentlyHeldItem();

        Destroy(heldObj);

        // The held object is destroyed, so any item-name label tied to it is closed here as well.
        ClearItemName();

        heldObj = null;
        heldGiveItem = null;
        objPlacerScript.Toggle(false);
        objPlacerScript.enabled = false;
    }

    /// <summary>
    /// Updates the hotbar UI and the canSwitch gate together so they stay in step.
    /// </summary>
    public void SetEnableSwitchItem(bool isEnabled) {
        inventoryScript.SetActiveHotbar(isEnabled);
        canSwitch = isEnabled;
    }

    /// <summary>
    /// Rejects out-of-range slots, the already-selected slot, and any call while locked or while
    /// switching is disabled. The inventory switch happens before the tweens, and the hand object
    /// changes only when the tweens complete in SwitchItem.
    /// </summary>
    public void StartSwitchItem(int idx)
    {
        if (idx >= inventoryScript.MaxUsableSlots || idx == inventoryScript.CurrSelectedItemIdx || !canPickupThrowSwitch || !canSwitch) return;
        
        GameObject newHeldObj = inventoryScript.SwitchItem(idx);

        // Going from an empty slot to another empty slot needs no animation, so the lock is never
        // taken.
        if (heldObj == null && newHeldObj == null) return;

        canPickupThrowSwitch = false;
        
        objPlacerScript.Toggle(false);
        objPlacerScript.enabled = false;

        // With empty hands, both the hands and the item parent move away, and SwitchItem runs when
        // the hands tween completes.
        if (heldObj == null) // no item in hand originally
        {
            // Lanjut ke SwitchItem()
            LeanTween.cancel(heldItemParent.gameObject);
            LeanTween.moveLocalY(heldItemParent.gameObject, heldItemMoveY, handMoveDur);
                
            LeanTween.cancel(handsAnim.gameObject);
            LeanTween.moveLocalY(handsAnim.gameObject, handDownY, handMoveDur).setOnComplete(() =>
            {
                SwitchItem(newHeldObj);
            });
        }
        else
        {
            // While holding, only the item parent rises. The old object is hidden when that tween
            // completes, and its chair or pocong effects are turned off right away.
            if (heldObj != null)
            {
                // Naikin barang animasi naik
                LeanTween.cancel(heldItemParent.gameObject);
                LeanTween.moveLocalY(heldItemParent.gameObject, heldItemMoveY, handMoveDur).
                setOnComplete(() =>
                {
                    heldObj.SetActive(false);

                    // Lanjut ke SwitchItem()
                    SwitchItem(newHeldObj);
                });
                if (heldObj.CompareTag("Chair"))
                {
                    SceneInstance<GameManager>.Instance.gerobak.SetActiveGhostAreaManggilCust(false);
                }
                else if (heldObj.CompareTag("PocongPickable"))
                {
                    SceneInstance<GameManager>.Instance.pocongSystemManager.SetEffect(false);
                }
            }
        }
    }

    /// <summary>
    /// Runs from a tween's completion callback and finishes the switch. An empty target raises the
    /// hands back up. A non-empty target is activated, handed to the ObjectPlacer and lowered into
    /// view. In both cases the lock is released only when the final tween completes.
    /// </summary>
    private void SwitchItem(GameObject newHeldObj)
    {
        if (newHeldObj == null)
        {
            LeanTween.cancel(handsAnim.gameObject);
            LeanTween.moveLocalY(handsAnim.gameObject, _initialHandsYPosition, handMoveDur).setOnComplete(() =>
            {
                canPickupThrowSwitch = true;
            });

            LeanTween.cancel(heldItemParent.gameObject);
            LeanTween.moveLocalY(heldItemParent.gameObject, 0, handMoveDur);

            heldGiveItem = null;
        }
        else    
        {
            newHeldObj.SetActive(true);
            objPlacerScript.SetObjectToPlace(newHeldObj.GetComponent<PickablesScript>().itemToPlace, newHeldObj);
            objPlacerScript.enabled = true;

            LeanTween.cancel(heldItemParent.gameObject);
            LeanTween.moveLocalY(heldItemParent.gameObject, 0, handMoveDur).setOnComplete(() =>
            {
                canPickupThrowSwitch = true;
                objPlacerScript.Toggle(true);
            });

            EntityEnumFlag entityEnum = newHeldObj.GetComponent<EntityEnumFlag>();
            if (entityEnum != null)
            {
                if (entityEnum.EntityEnum.HasFlag(EntityEnum.GiveableItem))
                {
                    heldGiveItem = newHeldObj.GetComponent<PickablesScript>().itemToPlace;

                    // Forces Update to rebuild the give prompt for the newly held item, even if
                    // the same receiver is still in view.
                    previouslyLookedAtInteractionObject = null;
                }
                else heldGiveItem = null;
            }
            else
            {
                heldGiveItem = null;
            }

            if (newHeldObj.CompareTag("Chair"))
            {
                SceneInstance<GameManager>.Instance.gerobak.SetActiveGhostAreaManggilCust(true);
            }
            if (newHeldObj.CompareTag("PocongPickable"))
            {
                SceneInstance<GameManager>.Instance.pocongSystemManager.SetEffect(true);
            }
        }

        // Set after the branches so that chair and pocong effects are decided from newHeldObj
        // alone.
        heldObj = newHeldObj;
    }

    public void SetCrouchedHUD(bool isCrouching)
    {
        crouchedIconPC.SetActive(isCrouching);
    }

    /// <summary>
    /// Opens or closes the tablet. It is ignored in the interaction camera, during a tablet
    /// animation, or when opening while movement is disabled. Closing is still allowed with
    /// movement disabled, because an open tablet disables movement itself.
    /// </summary>
    public void ToggleTabletMenu(bool isActive)
    {
        if (IsInInteractCamera || (!_canPlayerMove && isActive) || _IsInTabletAnim) return;
        _IsInTabletAnim = true;

        isTabletOpen = isActive;
        
        if (isActive)
        {
            Singleton<AudioManager>.Instance.PlaySFX("tabletOpen");
            tabletMenu.gameObject.SetActive(true);
            tabletMenu.OpenMenu(() =>
            {
                _IsInTabletAnim = false;
            });

            // On opening, hotbar switching and movement are turned off right away. The character
            // controller stays enabled because false is passed for alsoSetCharController.
            SetEnableSwitchItem(!isActive);
            SetPlayerCanMove(!isActive, false);

            // Handle food
            if (!heldObj)
            {
                LeanTween.cancel(handsAnim.gameObject);
                LeanTween.moveLocalY(handsAnim.gameObject, isActive ? handDownY : _initialHandsYPosition, handMoveDur);
            }
            else
            {
                LeanTween.cancel(heldItemParent.gameObject);
                LeanTween.moveLocalY(heldItemParent.gameObject, isActive ? heldItemMoveY : 0, handMoveDur);
            }
            
        }
        else
        {
            Singleton<AudioManager>.Instance.PlaySFX("tabletClose");

            // On closing, switching, movement and the animation lock are restored only after the
            // close animation finishes, so the player cannot act while the tablet is still on
            // screen.
            tabletMenu.CloseMenu(() =>
            {
                _IsInTabletAnim = false;
                SetEnableSwitchItem(!isActive);
                SetPlayerCanMove(!isActive, alsoSetCanOpenCloseTablet: false);

                // Handle food
                if (!heldObj)
                {
                    LeanTween.cancel(handsAnim.gameObject);
                    LeanTween.moveLocalY(handsAnim.gameObject, isActive ? handDownY : _initialHandsYPosition, handMoveDur).setOnComplete(() =>
                    {
                        canPickupThrowSwitch = true;
                    });
                }
                else
                {
                    LeanTween.cancel(heldItemParent.gameObject);
                    LeanTween.moveLocalY(heldItemParent.gameObject, isActive ? heldItemMoveY : 0, handMoveDur).setOnComplete(() =>
                    {
                        canPickupThrowSwitch = true;
                        objPlacerScript.Toggle(true);
                    });
                }
            });
        }

        
        // An open tablet unlocks and shows the cursor. A closed one locks and hides it again.
        DisableCursor(isActive);
    }

    /// <summary>
    /// Enters or leaves a fixed interaction view. The crouch icon is shown only outside it while
    /// crouching, and first-person control, cursor and hotbar switching are all set from the same
    /// state.
    /// </summary>
    public void ChangeInteractionCamera(bool state, bool isAnimateHand = true)
    {
        IsInInteractCamera = state;

        // The icon appears only when state is false and the controller reports crouching.
        crouchedIconPC.SetActive(!state && _playerController.IsCrouching);


        if (isAnimateHand)
        {
            if (!heldObj)
            {
                LeanTween.cancel(handsAnim.gameObject);
                LeanTween.moveLocalY(handsAnim.gameObject, state ? handDownY : _initialHandsYPosition, handMoveDur);
            }
            else
            {
                LeanTween.cancel(heldItemParent.gameObject);
                LeanTween.moveLocalY(heldItemParent.gameObject, state ? heldItemMoveY : 0, handMoveDur);
            }
        }

        DisableFirstPersonMasukInteraction(state);
        SetEnableSwitchItem(!state);
    }

    /// <summary>
    /// Set true if u wanna enable cursor
    /// </summary>
    /// <param name="state"></param>
    public void DisableCursor(bool state)
    {
        // Unlocking the cursor also stops look input, so the view does not turn while the mouse is
        // used for UI.
        Cursor.lockState = state ? CursorLockMode.None : CursorLockMode.Locked;
        Cursor.visible = state;
        _playerInput.cursorLocked = !state;
        _playerInput.cursorInputForLook = !state;

        // Zeroing the stored look input keeps the last mouse delta from being applied once look
        // input resumes.
        ResetCameraRotation();
    }

    /// <summary>
    /// True hands control to a scripted view by disabling the follow camera and the movement
    /// controller, freeing the cursor and hiding the crosshair. False reverses all of these.
    /// </summary>
    public void DisableFirstPersonMasukInteraction(bool state)
    {
        IsDisableFirstPerson = state;
        PlayerFollowCamera.enabled = !state;
        _playerController.enabled = !state;

        DisableCursor(state);

        crosshair.gameObject.SetActive(!state);
    }

    public void ResetCameraRotation()
    {
        _playerInput.look = Vector2.zero;
    }

    /// <summary>
    /// Sets position and rotation directly on the controller's transform. currBuilding is
    /// overwritten even when placeName is left at its empty default.
    /// </summary>
    public void TeleportPlayer(Transform trans, string placeName = "")
    {
        _playerController.transform.position = trans.position;
        _playerController.transform.rotation = trans.rotation;

        currBuilding = placeName;
    }

    /// <summary>
    /// alsoSetCharController will also enable/disable character controller if true
    /// </summary>
    /// <param name="isEnable"></param>
    /// <param name="alsoSetCharController"></param>
    public void SetPlayerCanMove(bool isEnable, bool alsoSetCharController = true, bool alsoSetCanOpenCloseTablet = false)
    {
        // Movement is stopped by zeroing speeds and jump height, and restored from the values
        // cached in Awake.
        _canPlayerMove = isEnable;
        if (isEnable)
        {
            _playerController.MoveSpeed = _playerMoveSpeed;
            _playerController.SprintSpeed = _playerSprintSpeed;
            _playerController.JumpHeight = _playerJumpHeight;

            readyToHit = true;
        }
        else if (!isEnable)
        {
            _playerController.MoveSpeed = 0;
            _playerController.SprintSpeed = 0;
            _playerController.JumpHeight = 0;
        }

        // Enabling always re-enables the CharacterController. Disabling turns it off only when
        // alsoSetCharController is true.
        if (alsoSetCharController || isEnable)
        {
            _charController.enabled = isEnable;
        }

        // Disabling with alsoSetCanOpenCloseTablet sets the tablet animation flag, which blocks
        // ToggleTabletMenu. Any enable clears it again.
        if (!isEnable && alsoSetCanOpenCloseTablet) {
            _IsInTabletAnim = true;
        }
        else if (isEnable)
        {
            _IsInTabletAnim = false;
        }
    }

    /// <summary>
    /// Sets the animation lock directly. Any tween completion that later runs can override the
    /// value set here.
    /// </summary>
    public void SetPlayerCanInteract(bool canInteract)
    {
        canPickupThrowSwitch = canInteract;
    }
}
