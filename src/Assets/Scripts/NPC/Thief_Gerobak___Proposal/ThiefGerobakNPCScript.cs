/*
 * Moves a thief NPC to the gerobak and picks it up. The thief then loops through waypoints until
 * Exit sends it to exitTarget or it dies. SetTarget must run before Start, because Start reads
 * gerobakTarget for the first destination. State is shared through GameManager: the thief marks
 * the gerobak as stolen. On leaving or dying, it clears the spawner's flag and list entry and
 * removes itself from the guard's target list. Death is reported by HealthController.OnDead, and
 * it drops a carried gerobak back into physics.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class ThiefGerobakNPCScript : MonoBehaviour
{
    private NavMeshAgent nmAgent;
    private Animator anim;
    private HealthController hc;
    private AudioSource audioSource;

    private Transform gerobakTarget;
    /// <summary>
    /// Waypoints walked in order after the pickup. The index wraps to 0, so the loop repeats.
    /// </summary>
    private Transform[] muterWaypoints;
    private int currMuterWaypointIdx;
    private Transform exitTarget;

    private ThiefGerobakState _state;
    public ThiefGerobakState State
    {
        get
        {
            return _state;
        }
        set
        {
            _state = value;
        }
    }

    /// <summary>
    /// One reach radius is reused for the gerobak, for each waypoint and for the exit.
    /// </summary>
    public float minTargetDist;
    public float sneakMoveSpeed;
    public float kaburMoveSpeed;

    public Transform stolenItemParent;
    private GameObject carriedObject;

    public float deadRagdollForce;

    [Space]
    public AudioSource loopSFX;
    public AudioClip angkatGerobakSound;
    [Space]
    public string[] popUpText = new string[]{"AAHHH! POCONG! THROW IT TO THE HAUNTED HOUSE!", "AAHHH! POCONG! TOLONG BUANG KE RUMAH ANGKER!"};
    public NPCIconData popUpIcon;

    void Start()
    {
        nmAgent = GetComponent<NavMeshAgent>();
        // Random.Range with int bounds gives 0 to 99, so thieves are unlikely to share an
        // avoidance priority.
        nmAgent.avoidancePriority = Random.Range(0, 100);
        nmAgent.SetDestination(gerobakTarget.position);
        anim = GetComponent<Animator>();

        hc = GetComponent<HealthController>();
        hc.OnDead.AddListener(()=>
        {
            Dead();
        });
        // The ragdoll force is passed to HealthController once, at start.
        hc.deadRagdollForce = deadRagdollForce;

        audioSource = GetComponent<AudioSource>();

        State = ThiefGerobakState.WalkToTarget;
        nmAgent.speed = sneakMoveSpeed;
    }

    void Update()
    {
        // Nothing runs once the thief is dead, because Dead has already disabled the agent and the
        // animator.
        if(!hc.isDead)
        {
            if(State == ThiefGerobakState.WalkToTarget)
            {
                // The isOnNavMesh check skips SetDestination while the agent is not placed on the
                // NavMesh.
                if(nmAgent.isOnNavMesh)
                {
                    nmAgent.SetDestination(gerobakTarget.position);
                }
                

                // Setting y to 1 on both points makes only the horizontal distance count.
                if(Vector3.Distance(new Vector3(transform.position.x, 1f, transform.position.z), new Vector3(gerobakTarget.position.x, 1f, gerobakTarget.position.z)) <= minTargetDist)
                {
                    carriedObject = gerobakTarget.gameObject;
                    // The gerobak is parented under stolenItemParent and its local transform is
                    // zeroed, so it follows the carry point exactly.
                    carriedObject.transform.parent = stolenItemParent;
                    carriedObject.transform.localPosition = Vector3.zero;
                    carriedObject.transform.localRotation = Quaternion.Euler(Vector3.zero);

                    // The gerobak's colliders are turned off while it is carried.
                    SceneInstance<GameManager>.Instance.gerobak.SetGerobakColliders(false);
                    SceneInstance<GameManager>.Instance.gerobak.IsStolen = true;

                    State = ThiefGerobakState.WalkMuterMuter;
                    anim.SetFloat("speed", 1);
                    nmAgent.speed = kaburMoveSpeed;

                    loopSFX.Stop();
                    audioSource.clip = angkatGerobakSound;
                    audioSource.Play();

                    PopupTextData data = new PopupTextData(popUpText, popUpIcon.iconNPC, 2);
                    Singleton<PopupTextManager>.Instance.AddTextToQueue(data);
                }
            }
            else if(State == ThiefGerobakState.WalkMuterMuter)
            {
                if(nmAgent.isOnNavMesh)
                {
                    nmAgent.SetDestination(muterWaypoints[currMuterWaypointIdx].transform.position);
                }

                // Reaching a waypoint advances the index. For example, with 4 waypoints index 3
                // becomes 4, which wraps to 0.
                if(Vector3.Distance(new Vector3(transform.position.x, 1f, transform.position.z), new Vector3(muterWaypoints[currMuterWaypointIdx].transform.position.x, 1f, muterWaypoints[currMuterWaypointIdx].transform.position.z)) <= minTargetDist)
                {
                    currMuterWaypointIdx++;
                    if(currMuterWaypointIdx >= muterWaypoints.Length)
                    {
                        currMuterWaypointIdx = 0;
                    }
                }
            }
            else if(State == ThiefGerobakState.Exit)
            {
                if(nmAgent.isOnNavMesh)
                {
                    nmAgent.SetDestination(exitTarget.transform.position);

                    // Unlike WalkToTarget, the arrival check here only runs while the agent is on
                    // the NavMesh.
                    if(Vector3.Distance(new Vector3(transform.position.x, 1f, transform.position.z), new Vector3(exitTarget.position.x, 1f, exitTarget.position.z)) <= minTargetDist)
                    {
                        // This is the same shared cleanup as Dead, without the gerobak and quest
                        // steps, and the object is then destroyed.
                        SceneInstance<GameManager>.Instance.npcSpawner.IsGerobakThiefSpawned = false;
                        SceneInstance<GameManager>.Instance.npcSpawner.spawnedThiefGerobak.Remove(this);
                        SceneInstance<GameManager>.Instance.satpamScript.RemoveTargetBomber(transform);
                        Destroy(gameObject);
                    }
                }
            }
        }
    }

    private void Dead()
    {
        nmAgent.enabled = false;
        // With the animator off, the body is no longer posed by animation.
        anim.enabled = false;

        // Only a thief that has already picked up the gerobak has carriedObject. The gerobak is
        // unparented, its colliders are restored, it is made non-kinematic so it falls, and
        // TukangBaksoAmbilGerobak is called.
        if(carriedObject != null)
        {
            carriedObject.transform.parent = null;
            SceneInstance<GameManager>.Instance.gerobak.SetGerobakColliders(true);
            carriedObject.GetComponent<Rigidbody>().isKinematic = false;
            SceneInstance<GameManager>.Instance.gerobak.TukangBaksoAmbilGerobak();
        }
        SceneInstance<GameManager>.Instance.npcSpawner.IsGerobakThiefSpawned = false;
        SceneInstance<GameManager>.Instance.npcSpawner.spawnedThiefGerobak.Remove(this);
        SceneInstance<GameManager>.Instance.satpamScript.RemoveTargetBomber(transform);
        // Every death adds progress to the Satpam1 quest, whether or not the gerobak was taken.
        SceneInstance<QuestManager>.Instance.AddQuestProgress("Satpam1");
    }

    public void Exit()
    {
        // This works from any state. Called before the pickup, it leaves the gerobak where it is.
        State = ThiefGerobakState.Exit;
    }

    /// <summary>
    /// This must be called before Start runs, or Start has no gerobak to walk to.
    /// </summary>
    public void SetTarget(Transform target, Transform[] muterTargets, Transform exitTarget)
    {
        gerobakTarget = target;
        muterWaypoints = muterTargets;
        this.exitTarget = exitTarget;
    }
}
