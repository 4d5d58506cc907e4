/*
 * Drives a thief NPC through a three-state walk: it sneaks toward a target point while collecting
 * stealable items reported by TriggerEnter, walks to one picked at random, carries it away, and
 * finally reaches an exit where it and any carried item are destroyed. Update runs the per-state
 * navigation and arrival checks every frame, while TriggerEnter, RemoveItemFromScannedItemsList
 * and the HealthController death event change the state from outside. SetTarget must supply both
 * transforms before Start runs, because Start and Update read them without checks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class ThiefNPCScript : MonoBehaviour
{
    private NavMeshAgent nmAgent;
    private Animator anim;
    private HealthController hc;
    private AudioSource audio;
    private Transform positionTarget;
    private Transform exitTarget;
    private ThiefState _state;
    /// <summary>
    /// Public setter lets other scripts force a state; Update acts on whatever value it holds on
    /// the next frame.
    /// </summary>
    public ThiefState State 
    { 
        get => _state;
        set => _state = value; 
    }

    /// <summary>
    /// Arrival radius shared by all three destinations, measured on the horizontal plane only.
    /// </summary>
    public float minTargetDist;
    public float sneakMoveSpeed, kaburMoveSpeed;
    /// <summary>
    /// Item count that makes the thief stop wandering and steal; with 3, the third distinct item
    /// reported while walking triggers the choice.
    /// </summary>
    public int maxItemScannedBeforeStealing;
    private GameObject targetedItem;
    public Transform stolenItemParent;
    private GameObject carriedObject;

    /// <summary>
    /// Holds each item at most once, and is filled only while in the WalkToTarget state.
    /// </summary>
    private List<GameObject> scannedItems = new List<GameObject>();

    public float carriedObjectForceWhenDied;

    public float deadRagdollForce;

    [Space] //-- Loop sfx will be separate from Feedback Audio Source ---
    public AudioSource loopSFX;

    public AudioClip angkatBarangSound;

    [Space]
    public string [] popUpText =
    {
        "AAHHH! POCONG! THROW IT TO THE HAUNTED HOUSE!",
        "AAHHH! POCONG! TOLONG BUANG KE RUMAH ANGKER!"
    };
    public NPCIconData popUpIcon;

    private void Start()
    {
        nmAgent = GetComponent<NavMeshAgent>();
        // Integer Random.Range excludes the upper bound, so each thief gets a priority of 0 to 99
        // and crowds of thieves do not share one priority.
        nmAgent.avoidancePriority = Random.Range(0, 100);
        nmAgent.SetDestination(positionTarget.position);
        anim = GetComponent<Animator>();

        hc = GetComponent<HealthController>();
        // Dead is reached only through this listener on the HealthController.
        hc.OnDead.AddListener(() => Dead());
        hc.deadRagdollForce = deadRagdollForce;

        audio = GetComponent<AudioSource>();

        State = ThiefState.WalkToTarget;
        nmAgent.speed = sneakMoveSpeed;
    }


    private void Update()
    {
        // A dead thief keeps its last state but never acts on it again.
        if (hc.isDead)
            return;

        switch (State)
        {
            case ThiefState.WalkToTarget:
                {
                    if(nmAgent.isOnNavMesh)
                    {
                        nmAgent.SetDestination(positionTarget.position);
                    }                
                    
                    // Both points get the same height of 1, so only the X/Z distance counts and a
                    // target above or below the thief still registers as reached.
                    if (Vector3.Distance(new Vector3(transform.position.x, 1, transform.position.z), new Vector3(positionTarget.position.x, 1, positionTarget.position.z)) <= minTargetDist)
                    {
                        // Arriving with nothing scanned sends the thief straight out; otherwise it
                        // settles for a random item among those already seen.
                        if(scannedItems.Count == 0)
                        {
                            State = ThiefState.Exit;
                        }
                        else if(scannedItems.Count > 0)
                        {
                            ChooseItemToSteal();
                        }
                    }
                    break;
                }           

            case ThiefState.WalkToItem:
                {
                    if(nmAgent.isOnNavMesh)
                    {
                        nmAgent.SetDestination(targetedItem.transform.position);
                    }
                    
                    if (Vector3.Distance(new Vector3(transform.position.x, 1, transform.position.z), new Vector3(targetedItem.transform.position.x, 1, targetedItem.transform.position.z)) <= minTargetDist)
                    {
                        // Zeroing the local pose after reparenting snaps the item onto the carry
                        // point instead of keeping its world offset.
                        targetedItem.transform.parent = stolenItemParent;
                        targetedItem.transform.localPosition = Vector3.zero;
                        targetedItem.transform.localRotation = Quaternion.Euler(Vector3.zero);
                        // carriedObject and targetedItem refer to the same item from here on,
                        // which Dead relies on.
                        carriedObject = targetedItem;
                        SceneInstance<GameManager>.Instance.playerScript.inventoryScript.SetPickedUpObjectProperties(targetedItem, true);
                        var pickableScript = targetedItem.GetComponent<PickablesScript>();
                        if(pickableScript != null)
                        {
                            pickableScript.OnItemPickedUp();
                        }
                        // Reports the taken item and this thief to the spawner's
                        // RemoveItemFromThievesList.
                        SceneInstance<GameManager>.Instance.npcSpawner.RemoveItemFromThievesList(carriedObject, this);
                        State = ThiefState.Exit;
                       // The speed parameter and kaburMoveSpeed switch the thief from sneaking to
                       // its faster movement for the trip to the exit.
                       anim.SetFloat("speed", 1);
                        nmAgent.speed = kaburMoveSpeed;

                        //-- Stop loopSFX Audio Source and play feedback sound
                        loopSFX.Stop();
                        audio.clip = angkatBarangSound; //- Play sound here
                        audio.Play();

                        //Pop Up text
                        PopupTextData popUpData = new PopupTextData(popUpText, popUpIcon.iconNPC, 2f);
                        Singleton<PopupTextManager>.Instance.AddTextToQueue(popUpData, "Top Popup Text", PopupTextManager.BackgroundTemplate.Red);
                    }           
                     
                    break;
                }
            case ThiefState.Exit:
                {                    
                    if(nmAgent.isOnNavMesh)
                    {
                        nmAgent.SetDestination(exitTarget.position);
                    }
                    
                    // Reaching the exit deletes the carried item along with the thief and removes
                    // the thief from the spawner and from the satpam target list.
                    if (Vector3.Distance(new Vector3(transform.position.x, 1, transform.position.z), new Vector3(exitTarget.position.x, 1, exitTarget.position.z)) <= minTargetDist)
                    {
                        if(carriedObject != null)
                        {
                            Destroy(carriedObject);
                        }
                        SceneInstance<GameManager>.Instance.npcSpawner.RemoveSpawnedThief(this);
                        SceneInstance<GameManager>.Instance.satpamScript.RemoveTargetBomber(transform);
                        Destroy(gameObject);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Public and not a Unity message, so some other component must forward collisions here.
    /// </summary>
    public void TriggerEnter(Collider other)
    {
        // Only items on the Pickables layer without the NotStealable flag are recorded.
        if(State == ThiefState.WalkToTarget)//-- prevent thief from re-scanning objects in it's way if they dropped the object...
        {
            if(other.gameObject.layer == LayerMask.NameToLayer("Pickables"))
            {
                var EE = other.GetComponent<EntityEnumFlag>();

                if (EE != null && EE.EntityEnum.HasFlag(EntityEnum.NotStealable))
                {
                    return;
                }

                if (!scannedItems.Contains(other.gameObject))
                    scannedItems.Add(other.gameObject);
            
                if (scannedItems.Count >= maxItemScannedBeforeStealing)
                {
                    ChooseItemToSteal();
                }            
            }
        }
    }

    /// <summary>
    /// Every caller ensures at least one scanned item, so the index range is never empty.
    /// </summary>
    private void ChooseItemToSteal()
    {
        targetedItem = scannedItems[Random.Range(0, scannedItems.Count)];     
        State = ThiefState.WalkToItem;
    }

    /// <summary>
    /// While walking to an item, losing that item makes the thief pick again; with [A, B] scanned
    /// and A removed, B becomes the target, and an empty list sends it to the exit. A thief already
    /// carrying something ignores the loss, and one in Exit ignores the call entirely.
    /// </summary>
    public void RemoveItemFromScannedItemsList(GameObject stolenItem)
    {
        if(State != ThiefState.Exit)
        {
            if(scannedItems.Remove(stolenItem))
            {
                if (carriedObject != null)
                {
                    return;
                }

                if (scannedItems.Count == 0)
                {
                    State = ThiefState.Exit;
                }
                else if (scannedItems.Count > 0)
                {
                    ChooseItemToSteal();
                }
            }            
        }
    }

    /// <summary>
    /// Switching off the agent and animator stops Update-independent movement and animation so the
    /// ragdoll force can take over.
    /// </summary>
    private void Dead()
    {
        nmAgent.enabled = false;
        anim.enabled = false;
        if(carriedObject != null)
        {
            // A carried item goes back under the scene's pickables parent, becomes physical again
            // and is thrown upward by carriedObjectForceWhenDied.
            carriedObject.transform.parent = SceneInstance<GameManager>.Instance.pickableItemsParent;
            Rigidbody cobRigid = carriedObject.GetComponent<Rigidbody>();
            cobRigid.isKinematic = false;
            cobRigid.AddForce(Vector3.up * carriedObjectForceWhenDied, ForceMode.Impulse);
            SceneInstance<GameManager>.Instance.playerScript.inventoryScript.RestoreObjectPropertiesAndLayers(targetedItem, false);

            if(targetedItem.CompareTag("Chair"))
            {
                targetedItem.GetComponent<ChairScript>().PlacedDown();
            }
        }
        SceneInstance<GameManager>.Instance.npcSpawner.RemoveSpawnedThief(this);
        SceneInstance<GameManager>.Instance.satpamScript.RemoveTargetBomber(transform);

        // Each thief death adds one to the Satpam1 quest, whether or not it carried anything.
        SceneInstance<QuestManager>.Instance.AddQuestProgress("Satpam1", 1);
    }

    /// <summary>
    /// Must be called before Start, which sends the agent toward target right away.
    /// </summary>
    public void SetTarget(Transform target, Transform exitTarget)
    {
        positionTarget = target;
        this.exitTarget = exitTarget;
    }
}
