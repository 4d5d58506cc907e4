/*
 * Runs a quest-giving NPC. Once the game manager is ready, it finds the ongoing quest for this NPC
 * and sets up the interaction trigger, the canvas and the story state to match. InteractQuestNPC
 * then starts the current quest, or claims it once complete and moves on to the next quest in the
 * chain; at the end of the chain it hides the quest UI and can hire the employee. TerimaGiveItem
 * adds quest progress when the player hands over an object, with rules that depend on the employee
 * type. Initialize sets _currentQuest and isFinish, and the later calls read both, so it has to
 * run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class NPCQuestScript : MonoBehaviour
{
    [Header("Karyawan Script")]
    public KaryawanScript karyawanScript;

    [Space()]
    public string storyID = "";

    /// <summary>
    /// Used as the lookup key when no karyawanScript is attached. RefreshCurrQuest uses this key in
    /// every case.
    /// </summary>
    public string startingQuestID = "";


    public GameObject interactionTrigger;
    public NPCQuestCanvasScript canvas;
    /// <summary>
    /// The quest this NPC currently offers or tracks. It is null when no ongoing quest data was
    /// found at load.
    /// </summary>
    [SerializeField] private QuestNPC _currentQuest;

    [SerializeField]
    private bool hireNPCAtStart = true;

    /// <summary>
    /// Applies once the last quest in the chain has been claimed.
    /// </summary>
    public bool hireNPCAfterFinalQuest = true;

    public UnityEvent onFinishQuest;

    /// <summary>
    /// True when the chain is done: either no ongoing data was found, or the quest is complete and
    /// has no next quest. It sets the Satpam's pentungan and blocks RobotDrink progress.
    /// </summary>
    private bool isFinish;

    // Start is called before the first frame update
    void Start()
    {
        GameManager.WaitUntilInitialize(Initialize);
    }

    /// <summary>
    /// Coroutine form of the wait. WaitUntil checks IsFinishLoading once per frame, then calls
    /// Initialize.
    /// </summary>
    private IEnumerator WaitInitialize()
    {
        yield return new WaitUntil(() => SceneInstance<GameManager>.Instance.IsFinishLoading);
        Initialize();
    }

    private void Initialize()
    {
        // The employee's ID takes priority as the lookup key. startingQuestID is used only when
        // karyawanScript is null.
        QuestData data = SceneInstance<QuestManager>.Instance.GetQuestDataOngoingProgress(
            karyawanScript == null ? startingQuestID : karyawanScript.karyawanID);
        
        if (data != null)
        {
            _currentQuest = SceneInstance<QuestManager>.Instance.GetQuestNPC(data.QuestID);
            if (SceneInstance<QuestManager>.Instance.IsQuestStarted(data.QuestID))
            {
                // An NPC with the "story1" story keeps its trigger in its current state. The
                // trigger is switched on only for other stories.
                if (storyID != "story1")
                {
                    interactionTrigger.SetActive(true);
                }
                canvas.SetQuestOnProgress(data.QuestID);
            }
            else
            {
                if(storyID != "story1")
                {
                    interactionTrigger.SetActive(true);
                }
                canvas.SetQuestAvailable();
            }

            // A final quest that is complete but not yet claimed already counts as finished here.
            if (SceneInstance<QuestManager>.Instance.IsQuestComplete(data.QuestID) 
                && string.IsNullOrEmpty(SceneInstance<QuestManager>.Instance.GetQuestNext(data.QuestID)))
            {
                isFinish = true;
            }

            if(!string.IsNullOrEmpty(storyID))
            {
                SceneInstance<StoryReferenceManager>.Instance.SetStoryInitialize(storyID, data.QuestID);
            }
        }
        else
        {
            // No ongoing quest means the NPC has nothing left to offer. Its UI is hidden, it may
            // be hired at once, and onFinishQuest fires during load.
            _currentQuest = null;
            interactionTrigger.SetActive(false);
            canvas.gameObject.SetActive(false);
            if (hireNPCAtStart && karyawanScript != null)
            {
                SceneInstance<GajiSceneInstance>.Instance.UnlockKaryawan(karyawanScript);
                karyawanScript.SetHiredAtStart();
            }
            isFinish = true;
            onFinishQuest?.Invoke();

            if (!string.IsNullOrEmpty(storyID))
            {
                SceneInstance<StoryReferenceManager>.Instance.SetStoryInitialize(storyID, "");
            }

            GenericGiveItemScript giveItemScript = GetComponent<GenericGiveItemScript>();
            if (giveItemScript != null)
            {
                giveItemScript.isInteractable = false;
            }
        }

        // The Satpam's pentungan follows isFinish, so a finished chain starts the scene with it
        // set.
        if(karyawanScript != null && karyawanScript.karyawanType == KaryawanType.Satpam)
        {
            SceneInstance<GameManager>.Instance.satpamScript.SetPentungan(isFinish);
        }
    }

    public void RefreshCurrQuest()
    {
        // Requires an ongoing quest for startingQuestID, because data is dereferenced directly.
        // Unlike Initialize, this shows the trigger and canvas even for "story1".
        QuestData data = SceneInstance<QuestManager>.Instance.GetQuestDataOngoingProgress(startingQuestID);

        _currentQuest = SceneInstance<QuestManager>.Instance.GetQuestNPC(data.QuestID);

        if (SceneInstance<QuestManager>.Instance.IsQuestStarted(data.QuestID))
        {
            interactionTrigger.SetActive(true);
            canvas.SetQuestOnProgress(data.QuestID);
            canvas.gameObject.SetActive(true);
        }
        else
        {
            interactionTrigger.SetActive(true);
            canvas.SetQuestAvailable();
            canvas.gameObject.SetActive(true);
        }
    }

    public void InteractQuestNPC()
    {
        // The first interaction starts the quest. Later interactions do something only once the
        // quest is complete; an unfinished started quest gets no response.
        if (!SceneInstance<QuestManager>.Instance.IsQuestStarted(_currentQuest.QuestID))
        {
            SceneInstance<QuestManager>.Instance.StartQuest(_currentQuest.QuestID);
            canvas.SetQuestOnProgress(_currentQuest.QuestID);

            if (!string.IsNullOrEmpty(storyID))
            {
                SceneInstance<StoryReferenceManager>.Instance.GetStoryInstance(storyID).StartStartingCutscene(_currentQuest.QuestID);
            }
        }
        else
        {
            if (SceneInstance<QuestManager>.Instance.IsQuestComplete(_currentQuest.QuestID))
            {
                SceneInstance<QuestManager>.Instance.ClaimCompletedQuest(_currentQuest.QuestID);

                if (!string.IsNullOrEmpty(storyID))
                {
                    SceneInstance<StoryReferenceManager>.Instance.GetStoryInstance(storyID).StartEndingCutscene(_currentQuest.QuestID);
                }

                // The next quest becomes current in the "available" state. The player has to
                // interact again to start it.
                if (!string.IsNullOrEmpty(_currentQuest.NextQuestID))
                {
                    _currentQuest = SceneInstance<QuestManager>.Instance.GetQuestNPC(_currentQuest.NextQuestID);
                    canvas.SetQuestAvailable();
                }
                else
                {
                    // End of the chain: the quest UI is hidden and the trigger component is
                    // disabled, so the NPC no longer reacts.
                    canvas.gameObject.SetActive(false);
                    interactionTrigger.SetActive(false);
                    interactionTrigger.GetComponent<OnTriggerEnterNPCQuest>().Disable();
                    if(hireNPCAfterFinalQuest && karyawanScript != null)
                    {
                        SceneInstance<GajiSceneInstance>.Instance.UnlockKaryawan(karyawanScript);
                        karyawanScript.SetHireAfterQuest();
                    }

                    GenericGiveItemScript giveItemScript = GetComponent<GenericGiveItemScript>();
                    if (giveItemScript != null)
                    {
                        giveItemScript.isInteractable = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only objects that carry an EntityEnumFlag are considered. Each accepted hand-over adds 1
    /// progress and releases the player's held object. A rejected object stays in the player's
    /// hand.
    /// </summary>
    public void TerimaGiveItem(GameObject obj)
    {
        EntityEnumFlag entity = obj.GetComponent<EntityEnumFlag>();

        if (entity)
        {
            if (karyawanScript)
            {
                if(karyawanScript.karyawanType == KaryawanType.Satpam)
                {
                    // The Satpam always reports to the fixed "Satpam2" quest, not _currentQuest,
                    // and requires the Pentungan flag. The other types accept any flagged entity.
                    if (entity.EntityEnum.HasFlag(EntityEnum.Pentungan) && 
                        SceneInstance<QuestManager>.Instance.IsQuestStarted("Satpam2") && 
                        !SceneInstance<QuestManager>.Instance.IsQuestComplete("Satpam2"))
                    {
                        SceneInstance<QuestManager>.Instance.AddQuestProgress("Satpam2", 1);
                        // Completion is checked after the progress is added. This way the
                        // pentungan is set on the same hand-over that finishes the quest.
                        if(SceneInstance<QuestManager>.Instance.IsQuestComplete("Satpam2"))
                        {
                            SceneInstance<GameManager>.Instance.satpamScript.SetPentungan(true);
                        }
                        SceneInstance<GameManager>.Instance?.playerScript.ReleaseHeldObj();
                    }
                }
                else if(karyawanScript.karyawanType == KaryawanType.Musisi)
                {
                    if (SceneInstance<QuestManager>.Instance.IsQuestStarted(_currentQuest.QuestID) && 
                        !SceneInstance<QuestManager>.Instance.IsQuestComplete(_currentQuest.QuestID))
                    {
                        SceneInstance<QuestManager>.Instance.AddQuestProgress(_currentQuest.QuestID, 1);
                        SceneInstance<GameManager>.Instance?.playerScript.ReleaseHeldObj();
                    }
                }
                else if (karyawanScript.karyawanType == KaryawanType.RobotDrink)
                {
                    // RobotDrink also requires !isFinish, so a finished chain ignores further
                    // items.
                    if (!isFinish &&
                        (SceneInstance<QuestManager>.Instance.IsQuestStarted(_currentQuest.QuestID) &&
                        !SceneInstance<QuestManager>.Instance.IsQuestComplete(_currentQuest.QuestID)))
                    {
                        SceneInstance<QuestManager>.Instance.AddQuestProgress(_currentQuest.QuestID, 1);
                        SceneInstance<GameManager>.Instance?.playerScript.ReleaseHeldObj();
                    }
                }
            }
            else
            {
                // An NPC without an employee accepts items only when its story is "story1".
                if(storyID == "story1" &&
                    (SceneInstance<QuestManager>.Instance.IsQuestStarted(_currentQuest.QuestID) &&
                    !SceneInstance<QuestManager>.Instance.IsQuestComplete(_currentQuest.QuestID)))
                {
                    SceneInstance<QuestManager>.Instance.AddQuestProgress(_currentQuest.QuestID, 1);
                    SceneInstance<GameManager>.Instance?.playerScript.ReleaseHeldObj();
                }
            }
        }
    }

    /// <summary>
    /// Toggles only the canvas. The interaction trigger keeps its state.
    /// </summary>
    public void SetQuestCanvas(bool isActive)
    {
        canvas.gameObject.SetActive(isActive);
    }
}
