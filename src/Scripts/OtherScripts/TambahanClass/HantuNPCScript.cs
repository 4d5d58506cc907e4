/*
 * A roaming NPC walks by NavMeshAgent to a target transform handed over by SetTarget, then tweens
 * into that target's exact pose, notifies GameManager and queues a popup. After idling there for
 * the spawner's hantuIdleDur seconds it spawns a disappear effect, removes itself from the
 * spawner's list and is destroyed. Death through HealthController's OnDead event runs the same
 * cleanup early. SetTarget must be called before Start.
 */
using System;
using System.Collections.Generic;
using BuildSystem;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.AI;

public class HantuNPCScript : MonoBehaviour
{
    /// <summary>
    /// Only ever moves from WalkToTarget to OnTarget; Update acts on it each frame while not dead.
    /// </summary>
    HantuState state;

    NavMeshAgent nmAgent;
    Animator anim;
    HealthController hc;
    AudioSource audio;

    Transform hantuTarget;
    public float targetMinDist;

    public float tweenToPosDur;
    float timer = 0f;

    public GameObject disappearEffect;

    public HealthController HealthController
    {
        get
        {
            return hc;
        }
    }

    [Space]
    public string[] popUpText = new string[]{
        "AAHHH! POCONG! THROW IT TO THE HAUNTED HOUSE!",
        "AAHHH! POCONG! TOLONG BUANG KE RUMAH ANGKER!"
    };
    public NPCIconData popUpIcon;

    void Awake()
    {
        state = HantuState.WalkToTarget;

        nmAgent = GetComponent<NavMeshAgent>();
        // Int Random.Range excludes the max, so priorities fall in 0–99.
        nmAgent.avoidancePriority = UnityEngine.Random.Range(0, 100);

        anim = GetComponent<Animator>();
        hc = GetComponent<HealthController>();
        hc.OnDead.AddListener(() => Dead());

        audio = GetComponent<AudioSource>();
    }

    void Start()
    {
        // Throws NullReferenceException if SetTarget has not yet set hantuTarget.
        nmAgent.SetDestination(hantuTarget.position);
    }

    void Update()
    {
        if(!hc.isDead) {
            if(state == HantuState.WalkToTarget) {
                // Both y values are forced to 1, so only horizontal distance counts: (0,0,0) to
                // (3,5,4) gives 5.
                if(Vector3.Distance(new Vector3(transform.position.x, 1, transform.position.z), new Vector3(hantuTarget.position.x, 1, hantuTarget.position.z)) <= targetMinDist) {
                    // The agent is switched off so it stops driving the transform while the tweens
                    // move it.
                    nmAgent.enabled = false;
                    state = HantuState.OnTarget;

                    LeanTween.move(gameObject, hantuTarget.position, tweenToPosDur).setEaseInOutSine();
                    LeanTween.rotate(gameObject, hantuTarget.rotation.eulerAngles, tweenToPosDur).setEaseInOutSine();

                    SceneInstance<GameManager>.Instance.AdaHantu();
                    PopupTextData popupTextData = new PopupTextData(popUpText, popUpIcon.iconNPC, 2f);
                    Singleton<PopupTextManager>.Instance.AddTextToQueue(popupTextData);
                }
            } else if(state == HantuState.OnTarget) {
                // The timer starts at 0 and only runs once the target is reached.
                timer += Time.deltaTime;

                if(timer >= SceneInstance<GameManager>.Instance.npcSpawner.hantuIdleDur) {
                    Instantiate(disappearEffect, new Vector3(transform.position.x, 1f, transform.position.z), disappearEffect.transform.rotation);
                    SceneInstance<GameManager>.Instance.npcSpawner.spawnedHantu.Remove(this);

                    Destroy(gameObject);
                }
            }
        }
    }

    public void SetTarget(Transform target)
    {
        hantuTarget = target;
    }

    /// <summary>
    /// Runs from the OnDead listener added in Awake.
    /// </summary>
    void Dead() {
        nmAgent.enabled = false;
        anim.enabled = false;

        Instantiate(disappearEffect, new Vector3(transform.position.x, 1f, transform.position.z), disappearEffect.transform.rotation);
        SceneInstance<GameManager>.Instance.npcSpawner.spawnedHantu.Remove(this);

        Destroy(gameObject);
    }
}
