/*
 * Runs chapter-one story quests: it replays the saved progress when the scene loads, runs
 * multi-NPC cutscenes when quests start or end, and drives each quest's day and night actions.
 * Starting or ending a quest either runs that quest's actions at once or, when a matching cutscene
 * is set up, plays the cutscene first and runs the actions when it ends. During a cutscene, the
 * stored cutscene, quest ID and dialogue index let SkipDialogue and timed delays step through the
 * same dialogue list. Clearing that state when the cutscene finishes stops further skips from
 * advancing it.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Linq;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.AI;


public class StoryCh1SceneInstance : BaseStorySceneInstance
{
    [Header("Cutscenes")]
    public MultiNPCCutsceneStuff[] startingQuestMultiNPCCutscenes;
    public MultiNPCCutsceneStuff[] finishQuestMultiNPCCutscenes;

    [Header("Ch1 Specific")]
    public GameObject[] objectsToDeactivateOnInitialize;
    public NavMeshAgent quest6PengurusYgLewat;
    public Transform quest6PengusahaStart;
    public Transform quest6PengusahaFinish;

    public GameObject[] quest8ObjectsToDeactivate;
    public GameObject[] quest8ObjectsToActivate;

    /// <summary>
    /// The cutscene and quest now playing. SkipDialogue reads these, and they are null or empty
    /// whenever no multi-NPC cutscene is running.
    /// </summary>
    MultiNPCCutsceneStuff currentMultiNPCCutsceneToComplete;
    string currentCutsceneQuestIDToComplete;
    /// <summary>
    /// Makes InitializeStory a one-time call. Any later call does nothing.
    /// </summary>
    bool isInitialized;

    /// <summary>
    /// Index into the running cutscene's dialogues array. It is reset to 0 at the start of each
    /// cutscene.
    /// </summary>
    int currCutsceneDialogueIdx;

    //-----------

    public override void InitializeStory(params object[] param)
    {
        if (!isInitialized)
        {
            isInitialized = true;

            base.InitializeStory(param);

            foreach (var item in objectsToDeactivateOnInitialize)
            {
                item.SetActive(false);
            }

            // A saved current quest means the story is in progress. Every earlier quest's lasting
            // changes are applied again in list order, and then the current quest is set up.
            if (!string.IsNullOrEmpty(currQuestID))
            {
                int currQuestIdx = questExecutions.FindIndex(x => x.questID == currQuestID);
                for (int i = 0; i < currQuestIdx; i++)
                {
                    questExecutions[i].persistentAfterFinishExecution.Executes(storyID, currQuestID);
                }

                questExecutions[currQuestIdx].initializeQuest.Executes(storyID, currQuestID);

                // Day and night listeners are only added while a quest is current. Each callback
                // removes itself on the first event after the quest ID becomes empty.
                GameManager.Instance.dayNightManager.OnDayStartEvent.AddListener(OnDayStartEventCallback);
                GameManager.Instance.dayNightManager.OnNightStartEvent.AddListener(OnNightStartEventCallback);

                //quest 8 Khusus
                bool isQuest8Finish = QuestManager.Instance.IsCompletedQuestClaimed("Story1-8");
                // Quest 8 objects are set from the claimed state of "Story1-8", not from the
                // current quest. This keeps them right even after later quests are reached.
                Quest8SetObjects(isQuest8Finish);
            }
            else
            {
                // With no current quest, every quest's lasting changes are applied.
                foreach (var quest in questExecutions)
                {
                    quest.persistentAfterFinishExecution.Executes(storyID, currQuestID);
                }
            }
        }
    }

    public void OnDayStartEventCallback()
    {
        if (string.IsNullOrEmpty(currQuestID))
        {
            GameManager.Instance.dayNightManager.OnDayStartEvent.RemoveListener(OnDayStartEventCallback);
            return;
        }

        // Runs the day-start actions of the current quest only.
        var quest = questExecutions.Find(x => x.questID == currQuestID);
        quest.onDayStartExecution.Executes(storyID, currQuestID);
    }

    public void OnNightStartEventCallback()
    {
        if (string.IsNullOrEmpty(currQuestID))
        {
            GameManager.Instance.dayNightManager.OnNightStartEvent.RemoveListener(OnNightStartEventCallback);
            return;
        }

        var quest = questExecutions.Find(x => x.questID == currQuestID);
        quest.onNightStartExecution.Executes(storyID, currQuestID);
    }

    //------ QUEST COMPLETIONS -------

    public override void StartStartingCutscene(string cutsceneID)
    {
        base.StartStartingCutscene(cutsceneID);

        // With a matching starting cutscene, startQuest is put off until
        // FinishedMultiNPCCutsceneDialogues runs. Otherwise it runs at once.
        var multiCutscene = GetMultiNPCCutsceneStuff(startingQuestMultiNPCCutscenes, cutsceneID);
        if (multiCutscene != null)
        {
            StartMultiNPCCutscenes(multiCutscene, cutsceneID);
        }
        else
        {
            var quest = questExecutions.Find(x => x.questID == cutsceneID);
            quest.startQuest.Executes(storyID, cutsceneID);
        }
    }

    public override void StartEndingCutscene(string cutsceneID)
    {
        // The base ending call happens only on the direct path. On the cutscene path, the finish
        // actions run and currQuestID moves to the next quest after the cutscene ends.
        var multiCutscene = GetMultiNPCCutsceneStuff(finishQuestMultiNPCCutscenes, cutsceneID);
        if (multiCutscene != null)
        {
            StartMultiNPCCutscenes(multiCutscene, cutsceneID);
        }
        else
        {
            var quest = questExecutions.Find(x => x.questID == cutsceneID);
            quest.finishQuest.Executes(storyID, cutsceneID);
            quest.persistentAfterFinishExecution.Executes(storyID, cutsceneID);

            base.StartEndingCutscene(cutsceneID);
        }
    }

    //--------


    private void StartMultiNPCCutscenes(MultiNPCCutsceneStuff currCutscene, string questIDToComplete = "---")
    {
        // The cutscene, its quest ID and this story are stored before the fade. SkipDialogue and
        // the finish step use them later.
        StoryReferenceManager.Instance.currStoryRunning = this;
        currentMultiNPCCutsceneToComplete = currCutscene;
        currentCutsceneQuestIDToComplete = questIDToComplete;

        //set all cutscene npcs active
        foreach (var item in currCutscene.NPCPositions)
        {
            // Hides each cutscene NPC's quest canvas and interaction trigger so the player cannot
            // start other talks during the scene. The finish step turns them back on only for
            // quest NPCs in starting cutscenes.
            item.NPC.questScript.SetQuestCanvas(false);
            item.NPC.questScript.interactionTrigger.gameObject.SetActive(false);
            item.NPC.gameObject.SetActive(true);
        }

        GameManager.Instance.playerScript.PlayerInteractScript.ClearTriggerEvent();
        // Movement is locked before the fade starts. The player and NPCs are only moved inside the
        // fade callback.
        GameManager.Instance.playerScript.SetPlayerCanMove(false);


        UIUtilityManager.Instance.FadeTransition(() =>
        {
            GameManager.Instance.playerScript.inventoryScript.SetActiveHotbar(false);
            StoryReferenceManager.Instance.pcSkipHint.SetActive(true);
            StoryReferenceManager.Instance.crosshair.SetActive(false);
            // Skipping is only allowed once the fade callback runs. Skip input before that point
            // only reaches the base class.
            isDialogueSkippable = true;

            GameManager.Instance.playerScript.PlayerInteractScript.ClearTriggerEvent();

            GameManager.Instance.playerScript.TeleportPlayer(currCutscene.playerCutscenePos, "");
            foreach (var item in currCutscene.NPCPositions)
            {
                item.NPC.transform.position = item.cutscenePos.position;
                item.NPC.transform.rotation = item.cutscenePos.rotation;
            }


            currCutsceneDialogueIdx = 0;
            SetMultiNPCCutsceneDialogues(currCutscene, questIDToComplete);
        }, null, -1, currCutscene.beginCutsceneFadeToBlackDur, -1, currCutscene.beginCutsceneFadeInDur, LeanTweenType.easeInSine, LeanTweenType.easeInCubic);
    }


    /// <summary>
    /// A dialogue with no talkingNPC goes to the shared dialogue queue. Otherwise it shows on the
    /// NPC itself. A positive duration moves on automatically, while zero or less waits for
    /// SkipDialogue.
    /// </summary>
    void SetMultiNPCCutsceneDialogues(MultiNPCCutsceneStuff currCutscene, string questIDToComplete)
    {
        var dialog = currCutscene.dialogues[currCutsceneDialogueIdx];

        if (dialog.talkingNPC == null)
        {
            DialogueSceneInstance.Instance.AddQueueDialogue(dialog.dialogueData);
        }
        else
        {
            dialog.talkingNPC.SetDialogueText(dialog.dialogueData);
        }

        if (dialog.duration > 0)
        {
            LeanTween.delayedCall(gameObject, dialog.duration, () =>
            {
                GoToMultiNPCNextDialogue(currCutscene, questIDToComplete);
            });
        }
    }

    public override void SkipDialogue()
    {
        base.SkipDialogue();

        if (isDialogueSkippable)
        {
            // Cancels the pending delayed call so the timer and the skip cannot both move the
            // index forward. It also cancels any other tween on this gameObject.
            LeanTween.cancel(gameObject);

            if (currentMultiNPCCutsceneToComplete != null)
            {
                GoToMultiNPCNextDialogue(currentMultiNPCCutsceneToComplete, currentCutsceneQuestIDToComplete);
            }
        }
    }

    /// <summary>
    /// Moves the index forward and either shows the next line or finishes. For example, with 3
    /// dialogues at index 2, the index becomes 3, which is not below 3, so the cutscene finishes.
    /// NextDialogue is still called in both cases.
    /// </summary>
    void GoToMultiNPCNextDialogue(MultiNPCCutsceneStuff currCutscene, string questIDToComplete)
    {
        currCutsceneDialogueIdx++;
        if (currCutsceneDialogueIdx < currCutscene.dialogues.Length)
        {
            SetMultiNPCCutsceneDialogues(currCutscene, questIDToComplete);
        }
        else
        {
            FinishedMultiNPCCutsceneDialogues(currCutscene, questIDToComplete);
        }
        DialogueSceneInstance.Instance.NextDialogue();
    }

    void FinishedMultiNPCCutsceneDialogues(MultiNPCCutsceneStuff currCutscene, string questIDToComplete)
    {
        // State is cleared before the closing fade, so skips made during the fade are ignored
        // here.
        StoryReferenceManager.Instance.currStoryRunning = null;
        currentMultiNPCCutsceneToComplete = null;
        currentCutsceneQuestIDToComplete = "";
        isDialogueSkippable = false;

        UIUtilityManager.Instance.FadeTransition(() =>
        {
            GameManager.Instance.playerScript.inventoryScript.SetActiveHotbar(true);
            StoryReferenceManager.Instance.pcSkipHint.SetActive(false);
            StoryReferenceManager.Instance.crosshair.SetActive(true);

            GameManager.Instance.playerScript.PlayerInteractScript.ClearTriggerEvent();
            // Movement is turned off around the teleport and then turned back on. This gives the
            // player control again after the cutscene.
            GameManager.Instance.playerScript.SetPlayerCanMove(false);
            GameManager.Instance.playerScript.TeleportPlayer(currCutscene.playerDonePos, "");
            GameManager.Instance.playerScript.SetPlayerCanMove(true);

            foreach (var item in currCutscene.NPCPositions)
            {
                item.NPC.transform.position = item.donePos.position;
                item.NPC.transform.rotation = item.donePos.rotation;

                //Sgt bayu special condition
                if (startingQuestMultiNPCCutscenes.Contains(currCutscene) && item.isQuestNPC)
                {
                    item.NPC.questScript.SetQuestCanvas(true);
                    item.NPC.questScript.interactionTrigger.gameObject.SetActive(true);
                }


            }
            //end teleporting players (will do more stuff since this is callback(end dialog) for ending utilities)


            if (finishQuestMultiNPCCutscenes.Contains(currCutscene))
            {
                int currQuestIdx = questExecutions.FindIndex(x => x.questID == questIDToComplete);

                questExecutions[currQuestIdx].finishQuest.Executes(storyID, questIDToComplete);
                questExecutions[currQuestIdx].persistentAfterFinishExecution.Executes(storyID, questIDToComplete);

                currQuestID = QuestManager.Instance.GetQuestNext(questIDToComplete);
            }
            else if (startingQuestMultiNPCCutscenes.Contains(currCutscene))
            {
                var quest = questExecutions.Find(x => x.questID == questIDToComplete);
                quest.startQuest.Executes(storyID, questIDToComplete);

                // Calls the matching day or night callback right away, so the new quest's
                // time-of-day actions run without waiting for the next change.
                if (GameManager.Instance.dayNightManager.IsNight)
                {
                    OnNightStartEventCallback();
                }
                else
                {
                    OnDayStartEventCallback();
                }
            }


        }, () =>
        {
        }, -1, currCutscene.endCutsceneFadeToBlackDur, -1, currCutscene.endCutsceneFadeInDur, LeanTweenType.easeInSine, LeanTweenType.easeInCubic, true);
    }

    /// <summary>
    /// Linear search that returns the first cutscene whose questID matches, or null when none does.
    /// </summary>
    MultiNPCCutsceneStuff GetMultiNPCCutsceneStuff(MultiNPCCutsceneStuff[] cutscenes, string cutsceneID)
    {
        foreach (var cutscene in cutscenes)
        {
            if (cutscene.questID == cutsceneID)
            {
                return cutscene;
            }
        }
        return null;
    }

    /// <summary>
    /// Adds one progress step and claims the quest, then runs the same ending path used for normal
    /// quest completion.
    /// </summary>
    public void AutoCompleteQuest(string questID)
    {
        QuestManager.Instance.AddQuestProgress(questID, 1);
        QuestManager.Instance.ClaimCompletedQuest(questID);

        StartEndingCutscene(questID);
    }

    public void ShowPartCompleteImage()
    {
        StoryReferenceManager.Instance.ShowPartCompleteImage(false);
    }

    public void Quest6PengusahaLewat()
    {
        // The agent is placed at the start point before it is turned on. SetDestination needs an
        // active agent on a NavMesh. The animator speed is a fixed value and does not follow the
        // agent's real velocity.
        quest6PengurusYgLewat.transform.position = quest6PengusahaStart.position;
        quest6PengurusYgLewat.gameObject.SetActive(true);

        quest6PengurusYgLewat.SetDestination(quest6PengusahaFinish.position);
        quest6PengurusYgLewat.GetComponent<Animator>().SetFloat("speed", 0.5f);
    }

    public void Quest6DeactivatePengurusLewat()
    {
        quest6PengurusYgLewat.gameObject.SetActive(false);
    }

    /// <summary>
    /// The two arrays are set to opposite states: objects to activate show when the quest is
    /// finished, and objects to deactivate show when it is not.
    /// </summary>
    public void Quest8SetObjects(bool isQuestFinished)
    {
        foreach (var item in quest8ObjectsToActivate)
        {
            item.SetActive(isQuestFinished);
        }

        foreach (var item in quest8ObjectsToDeactivate)
        {
            item.SetActive(!isQuestFinished);
        }
    }

}
