/*
 * Drives a guard through a state machine whose states are Idle, RunToBomber, HitBomber, WalkBack,
 * Unpaid and None. Each transition goes through the currentState setter, which switches the nav
 * agent and the animator. Update advances the machine each frame from the targetBomber list, and
 * index 0 of that list is the thief being chased. The detector trigger adds entries through
 * AddTargetBomber, and thieves remove themselves through RemoveTargetBomber. While timerPay is
 * positive the guard chases and returns. Once timerPay reaches zero, moving guards head home and
 * become Unpaid until Paid is called. The work-time calls choose whether home is idlePos or
 * outOfTownPos.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SatpamScript : KaryawanScript
{
    private SatpamState _state;
    public SatpamState currentState
    {
        get
        {
            return _state;
        }
        set
        {
            _state = value;

            // Idle, Unpaid and None stop the agent. HitBomber stops it too, so the guard stands
            // still while the hit trigger plays.
            if(_state == SatpamState.Idle || _state == SatpamState.Unpaid || _state == SatpamState.None)
            {
                nmAgent.enabled = false;
                anim.SetFloat("speed", 0);
            }
            else if(_state == SatpamState.RunToBomber)
            {
                nmAgent.enabled = true;
                // The animator's speed float blends the gait: 1 for running to a target and 0.5
                // for walking back.
                anim.SetFloat("speed", 1);
            }
            else if(_state == SatpamState.WalkBack)
            {
                nmAgent.enabled = true;
                anim.SetFloat("speed", 0.5f);
            }
            else if(_state == SatpamState.HitBomber)
            {
                nmAgent.enabled = false;
                anim.SetTrigger("hit");
            }
        }
    }

    /// <summary>
    /// Thieves to chase, in order of arrival. Only index 0 is ever chased or hit, and
    /// AddTargetBomber refuses duplicates.
    /// </summary>
    private List<Transform> targetBomber = new List<Transform>();
    
    [Header("Effect")]
    public GameObject hitEffect;
    public Transform hitEffectSpawnPoint;

    [Header("Gaji")]
    public bool isMainMenu;

    [Header("Quest")]
    public GameObject pentunganModel;
    public GameObject pentungan2Model;
    public GameObject goldPentunganModel;
    private bool _isUpgraded;
    public bool IsUpgraded
    {
        get
        {
            return _isUpgraded;
        }
        set
        {
            _isUpgraded = value;
        }
    }

    void Awake()
    {
        // In the main menu the guard starts Idle. Update never counts timerPay down there, so the
        // guard does not run out of pay on its own.
        if(isMainMenu)
        {
            currentState = SatpamState.Idle;
        }

        // The reaction canvas stays hidden until Update finds timerPay at or below zero.
        canvasReaction.SetActive(false);
    }

    protected override void Start()
    {
        base.Start();
    }

    void Update()
    {
        // None turns off all behaviour. Otherwise timerPay decides the branch: above zero runs the
        // chase machine, and at or below zero sends the guard home to become Unpaid.
        if(currentState != SatpamState.None)
        {
            if(timerPay > 0)
            {
                if(!isMainMenu)
                {
                    // Pay only drains during work time. For example, with timerPay at 30 it
                    // reaches zero after about 30 seconds of work time, because Time.deltaTime is
                    // subtracted each frame.
                    if(isWorkTime)
                    {
                        timerPay -= Time.deltaTime;
                    }
                }

                if(currentState == SatpamState.Idle)
                {
                    if(targetBomber.Count > 0)
                    {
                        currentState = SatpamState.RunToBomber;
                    }
                }
                else if(currentState == SatpamState.RunToBomber)
                {
                    if(targetBomber.Count > 0)
                    {
                        // The destination is refreshed every frame because the thief keeps moving.
                        nmAgent.SetDestination(targetBomber[0].position);
                        nmAgent.speed = runSpeed;
                        // Zeroing y makes this a ground-plane distance. For example, a guard at
                        // (0,0,0) and a thief at (0.6,2,0.8) are 1.0 apart, so the hit starts if
                        // targetMinDist is above 1.
                        if(Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(targetBomber[0].position.x, 0, targetBomber[0].position.z)) < targetMinDist)
                        {
                            currentState = SatpamState.HitBomber;
                        }
                    }
                    else
                    {
                        currentState = SatpamState.WalkBack;
                    }
                }
                else if(currentState == SatpamState.HitBomber)
                {
                    if(targetBomber.Count > 0)
                    {
                        // The guard only turns toward the target here. It stays in HitBomber until
                        // FinishHit runs or the list empties.
                        transform.LookAt(new Vector3(targetBomber[0].position.x, transform.position.y, targetBomber[0].position.z));
                    }
                    else
                    {
                        currentState = SatpamState.WalkBack;
                    }
                }
                else if(currentState == SatpamState.WalkBack)
                {
                    // The walk goes to idlePos during work time and to outOfTownPos otherwise.
                    // Within 0.25 units the guard turns Idle.
                    if(targetBomber.Count <= 0)
                    {
                        if(isWorkTime)
                        {
                            nmAgent.SetDestination(idlePos.position);
                            nmAgent.speed = walkSpeed;
                            if(Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(idlePos.position.x, 0, idlePos.position.z)) < 0.25f)
                            {
                                currentState = SatpamState.Idle;
                                // The Idle setter has already disabled the agent, so LeanTween
                                // moves the transform directly across the last gap and into the
                                // spot's rotation.
                                LeanTween.move(gameObject, idlePos.position, tweenToIdlePosDur).setEaseInOutSine();
                                LeanTween.rotate(gameObject, idlePos.rotation.eulerAngles, tweenToIdlePosDur).setEaseInOutSine();
                            }
                        }
                        else
                        {
                            nmAgent.SetDestination(outOfTownPos.position);
                            nmAgent.speed = walkSpeed;
                            if(Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(outOfTownPos.position.x, 0, outOfTownPos.position.z)) < 0.25f)
                            {
                                currentState = SatpamState.Idle;
                                LeanTween.move(gameObject, outOfTownPos.position, tweenToIdlePosDur).setEaseInOutSine();
                                LeanTween.rotate(gameObject, outOfTownPos.rotation.eulerAngles, tweenToIdlePosDur).setEaseInOutSine();
                            }
                        }
                    }
                    else if(targetBomber.Count > 0)
                    {
                        // A thief queued during the walk back restarts the chase.
                        currentState = SatpamState.RunToBomber;
                    }
                }
            }
            else if(timerPay <= 0)
            {
                // Out of pay, a moving guard heads home. HitBomber is first turned into WalkBack
                // because that setter re-enables the agent, which SetDestination needs.
                if(currentState == SatpamState.RunToBomber || currentState == SatpamState.HitBomber || currentState == SatpamState.WalkBack)
                {
                    if(currentState == SatpamState.HitBomber)
                        currentState = SatpamState.WalkBack;

                    if(isWorkTime)
                    {
                        nmAgent.SetDestination(idlePos.position);
                        nmAgent.speed = walkSpeed;
                        if(Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(idlePos.position.x, 0, idlePos.position.z)) < 0.25f)
                        {
                            // Arriving here gives Unpaid instead of Idle. Unpaid stops the agent,
                            // and the guard stays there until Paid is called.
                            currentState = SatpamState.Unpaid;
                            LeanTween.move(gameObject, idlePos.position, tweenToIdlePosDur).setEaseInOutSine();
                            LeanTween.rotate(gameObject, idlePos.rotation.eulerAngles, tweenToIdlePosDur).setEaseInOutSine();
                        }
                    }
                    else
                    {
                        nmAgent.SetDestination(outOfTownPos.position);
                        nmAgent.speed = walkSpeed;
                        if(Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(outOfTownPos.position.x, 0, outOfTownPos.position.z)) < 0.25f)
                        {
                            currentState = SatpamState.Unpaid;
                            LeanTween.move(gameObject, outOfTownPos.position, tweenToIdlePosDur).setEaseInOutSine();
                            LeanTween.rotate(gameObject, outOfTownPos.rotation.eulerAngles, tweenToIdlePosDur).setEaseInOutSine();
                        }
                    }
                }
                else if(currentState == SatpamState.Idle)
                {
                    // An Idle guard is already in place, so it becomes Unpaid at once.
                    currentState = SatpamState.Unpaid;
                }

                // This runs every frame while pay is out, including for a guard still walking
                // home.
                canvasReaction.SetActive(true);
            }
        }
    }

    public override void SetHiredAtStart()
    {
        // The guard is set to Idle first because SetSpawnPos does nothing while the state is None.
        currentState = SatpamState.Idle;
        StartCoroutine(WaitGerobakInitialize());
    }

    private IEnumerator WaitGerobakInitialize()
    {
        // Placement waits until the gerobak on GameManager reports IsInitialized, so its
        // isWorkTime is read only after that.
        yield return new WaitUntil(()=>SceneInstance<GameManager>.Instance.gerobak.IsInitialized);
        
        SetSpawnPos(SceneInstance<GameManager>.Instance.gerobak.isWorkTime);
    }

    public override void SetHireAfterQuest()
    {
        isWorkTime = true;
        // Setting WalkBack with work time on makes the guard walk to idlePos through the navmesh
        // instead of being placed there.
        currentState = SatpamState.WalkBack;
    }

    public override void Paid()
    {
        // Only an Unpaid guard changes state. In any other state this call does nothing.
        if(currentState == SatpamState.Unpaid)
        {
            currentState = SatpamState.Idle;
        }
    }

    public override void StartWorkTime()
    {
        if(currentState != SatpamState.None)
        {
            isWorkTime = true;

            // A resting guard starts walking. A chasing guard keeps chasing, and the later
            // WalkBack reads the new isWorkTime to choose idlePos. An Unpaid guard whose pay is
            // still out walks too, and Update's pay-out branch makes it Unpaid again at the new
            // spot.
            if(currentState == SatpamState.Idle || currentState == SatpamState.Unpaid)
            {
                currentState = SatpamState.WalkBack;
            }
        }
    }

    public override void DoneWorkTime()
    {
        if(currentState != SatpamState.None)
        {
            isWorkTime = false;
            
            // This mirrors StartWorkTime with isWorkTime false, so the walk ends at outOfTownPos.
            if(currentState == SatpamState.Idle || currentState == SatpamState.Unpaid)
            {
                currentState = SatpamState.WalkBack;
            }
        }
    }

    public override void SetSpawnPos(bool isWorkTime)
    {
        if(currentState != SatpamState.None)
        {
            // The flag stored here is the one Update uses for the pay countdown and for the
            // WalkBack destination.
            this.isWorkTime = isWorkTime;
            if(isWorkTime)
            {
                // This is a direct teleport that does not go through the nav agent.
                transform.position = idlePos.position;
                transform.rotation = idlePos.rotation;
            }
            else
            {
                transform.position = outOfTownPos.position;
                transform.rotation = outOfTownPos.rotation;
            }
        }
    }

    public void HitBomber()
    {
        // The effect uses the prefab's own rotation. The sound plays even when no target is left.
        Instantiate(hitEffect, hitEffectSpawnPoint.position, hitEffect.transform.rotation);
        if(targetBomber.Count > 0)
        {
            // This deals 100 damage to the first target. If that kill fires the thief's OnDead,
            // the thief removes itself from this list.
            targetBomber[0].GetComponent<HealthController>().ReduceHealth(100);
        }
        sfx.Play();
    }

    public void FinishHit()
    {
        // After a hit, another queued target means the guard chases again; an empty list sends it
        // back.
        if(targetBomber.Count == 0)
        {
            currentState = SatpamState.WalkBack;
        }
        else
        {
            currentState = SatpamState.RunToBomber;
        }
    }

    public void AddTargetBomber(Transform target)
    {
        // The Contains check stops a thief that re-enters the trigger from being queued twice.
        if(!targetBomber.Contains(target))
        {
            targetBomber.Add(target);
        }
    }

    public void RemoveTargetBomber(Transform target)
    {
        targetBomber.Remove(target);
        // Removing the last target sends the guard back unless it is None or Unpaid, so a removal
        // cannot make an unpaid guard move. Removing a transform that is not in the list changes
        // nothing.
        if(targetBomber.Count == 0 && currentState != SatpamState.None && currentState != SatpamState.Unpaid)
        {
            currentState = SatpamState.WalkBack;
        }
    }

    public void CustomerKaburTriggerEnter(Collider other)
    {
        if(currentState != SatpamState.None)
        {
            if(isWorkTime)
            {
                
            }
            else
            {
                
            }
        }
    }

    public void SetPentungan(bool isActive)
    {
        // The gold model is hidden in both branches. Only the two regular models follow isActive.
        if(!isActive)
        {
            goldPentunganModel.SetActive(false);
            pentunganModel.SetActive(false);
            pentungan2Model.SetActive(false);
        }
        else
        {
            goldPentunganModel.SetActive(false);
            pentunganModel.SetActive(true);
            pentungan2Model.SetActive(true);
        }
    }

    public void OnTriggerEnter(Collider other)
    {
    }
}
