/*
 * Runs a hired musician NPC as a small state machine built on SatpamState. While paid, it stands
 * and plays at a spot. It walks by NavMesh between a work spot and an out-of-town spot when work
 * time starts or ends, and it stops playing once its pay timer runs out. The currentState setter
 * applies every visual and agent side effect, so other code only assigns a state. Update counts
 * down the timer and moves walking states, while Paid, StartWorkTime, DoneWorkTime and the hire
 * methods only change state or the isWorkTime flag. A state of None freezes all of this.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MusisiScript : KaryawanScript
{
    private SatpamState _state;
    public SatpamState currentState
    {
        get => _state;
        set
        {
            _state = value;
            // Idle, Unpaid and None turn the NavMesh agent off so tweens and direct placement can
            // move the transform; RunToBomber and HitBomber leave the agent and its speed as they
            // were.
            if (_state == SatpamState.Idle || _state == SatpamState.Unpaid || _state == SatpamState.None)
            {
                nmAgent.enabled = false;
                anim.SetFloat("speed", 0);
            }
            else if (_state == SatpamState.WalkBack)
            {
                nmAgent.enabled = true;
                anim.SetFloat("speed", 0.5f);
            }

            // Only Idle plays; every other state, including Unpaid and WalkBack, stops the sound
            // and shows the guitar on the back.
            if (_state == SatpamState.Idle)
            {
                anim.SetBool("isPlaying", true);
                sfx.Play();
                modelGitarDipegang.SetActive(true);
                modelGitarDipunggung.SetActive(false);
            } else
            {
                anim.SetBool("isPlaying", false);
                sfx.Stop();
                modelGitarDipegang.SetActive(false);
                modelGitarDipunggung.SetActive(true);
            }
        }
    }

    [Header("Bonus customer")]
    public float waitDurBonus;
    public float ratingBonus;

    [Space]
    public GameObject modelGitarDipegang;
    public GameObject modelGitarDipunggung;

    protected override void Start()
    {
        base.Start();
        // Starts with the guitar on the back, matching a non-playing state, until a state is
        // assigned.
        modelGitarDipegang.SetActive(false);
        modelGitarDipunggung.SetActive(true);
    }

    private void Update()
    {
        if(currentState != SatpamState.None)
        {
            // The pay timer only drains during work time, so time spent out of town costs no paid
            // time.
            if (timerPay > 0)
            {
                if (isWorkTime)
                    timerPay -= Time.deltaTime;

                if (currentState == SatpamState.WalkBack)
                {
                    if (isWorkTime)
                    {
                        // The target follows isWorkTime each frame, so a StartWorkTime or
                        // DoneWorkTime call while walking turns the musician around.
                        nmAgent.SetDestination(idlePos.position);
                        nmAgent.speed = walkSpeed;

                        // Distance is measured on the XZ plane only, so height differences between
                        // the agent and the marker cannot block arrival within 0.25 units.
                        if (Vector3.Distance(new Vector3(transform.position.x, 0f, transform.position.z), new Vector3(idlePos.position.x, 0f, idlePos.position.z)) < 0.25f)
                        {
                            // Arriving ends in Idle; the setter disables the agent first, then the
                            // tweens settle the exact position and facing over tweenToIdlePosDur.
                            currentState = SatpamState.Idle;
                            LeanTween.move(gameObject, idlePos.position, tweenToIdlePosDur).setEaseInOutSine();
                            LeanTween.rotate(gameObject, idlePos.rotation.eulerAngles, tweenToIdlePosDur).setEaseInOutSine();
                        }
                    }
                    else
                    {
                        nmAgent.SetDestination(outOfTownPos.position);
                        nmAgent.speed = walkSpeed;

                        if (Vector3.Distance(new Vector3(transform.position.x, 0f, transform.position.z), new Vector3(outOfTownPos.position.x, 0f, outOfTownPos.position.z)) < 0.25f)
                        {
                            // Arrival out of town also sets Idle, so the musician plays there as
                            // well.
                            currentState = SatpamState.Idle;
                            LeanTween.move(gameObject, outOfTownPos.position, tweenToIdlePosDur).setEaseInOutSine();
                            LeanTween.rotate(gameObject, outOfTownPos.rotation.eulerAngles, tweenToIdlePosDur).setEaseInOutSine();
                        }
                    }
                }
            } else if(timerPay <= 0)
            {
                // With the timer at or below zero, moving states still finish their walk but end
                // in Unpaid instead of Idle.
                if(currentState == SatpamState.RunToBomber || currentState == SatpamState.HitBomber || currentState == SatpamState.WalkBack)
                {
                    if (isWorkTime)
                    {
                        nmAgent.SetDestination(idlePos.position);
                        nmAgent.speed = walkSpeed;
                        if (Vector3.Distance(new Vector3(transform.position.x, 0f, transform.position.z), new Vector3(idlePos.position.x, 0f, idlePos.position.z)) < 0.25f)
                        {
                            currentState = SatpamState.Unpaid;
                            LeanTween.move(gameObject, idlePos.position, tweenToIdlePosDur).setEaseInOutSine();
                            LeanTween.rotate(gameObject, idlePos.rotation.eulerAngles, tweenToIdlePosDur).setEaseInOutSine();
                        }
                    }
                    else
                    {
                        nmAgent.SetDestination(outOfTownPos.position);
                        nmAgent.speed = walkSpeed;
                        if (Vector3.Distance(new Vector3(transform.position.x, 0f, transform.position.z), new Vector3(outOfTownPos.position.x, 0f, outOfTownPos.position.z)) < 0.25f)
                        {
                            currentState = SatpamState.Unpaid;
                            LeanTween.move(gameObject, outOfTownPos.position, tweenToIdlePosDur).setEaseInOutSine();
                            LeanTween.rotate(gameObject, outOfTownPos.rotation.eulerAngles, tweenToIdlePosDur).setEaseInOutSine();
                        }
                    }
                }
                else if (currentState == SatpamState.Idle)
                {
                    currentState = SatpamState.Unpaid;
                }

                // The reaction canvas is activated every frame while the timer is at or below
                // zero, whatever the state.
                canvasReaction.SetActive(true);
            }
        }
    }

    public override void SetHiredAtStart()
    {
        currentState = SatpamState.Idle;
        // The spawn position waits for the gerobak to initialize so that its isWorkTime value is
        // settled before it is read.
        StartCoroutine(WaitGerobakInitialize());
    }

    private IEnumerator WaitGerobakInitialize()
    {
        yield return new WaitUntil(() => SceneInstance<GameManager>.Instance.gerobak.IsInitialized);
        SetSpawnPos(SceneInstance<GameManager>.Instance.gerobak.isWorkTime);
    }

    public void HireAfterFinalQuest()
    {
        SceneInstance<GajiSceneInstance>.Instance.UnlockKaryawan(this);
        SetHireAfterQuest();
    }

    public override void SetHireAfterQuest()
    {
        // Hiring after the quest forces work time and sends the musician walking to the work spot
        // from wherever it stands.
        isWorkTime = true;
        currentState = SatpamState.WalkBack;
    }

    public override void Paid()
    {
        // Only Unpaid is restored to Idle; walking states are left alone, and timerPay is not
        // touched here.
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
            // Only resting states are sent walking, because a musician already in WalkBack picks
            // up the new target in Update.
            if (currentState == SatpamState.Idle || currentState == SatpamState.Unpaid)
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
            if (currentState == SatpamState.Idle || currentState == SatpamState.Unpaid)
            {
                currentState = SatpamState.WalkBack;
            }
        }
    }

    public override void SetSpawnPos(bool isWorkTime)
    {
        // An unhired musician (None) keeps its position and work-time flag.
        if(currentState != SatpamState.None)
        {
            this.isWorkTime = isWorkTime;

            if (isWorkTime)
            {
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
}
