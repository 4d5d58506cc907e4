/*
 * Runs a story's quests through per-quest execution hooks and plays multi-NPC cutscenes.
 * InitializeStory runs the current quest's initialisation and subscribes to day and night start
 * events, which run that quest's day or night execution. When a starting or ending cutscene has a
 * matching MultiNPCCutsceneStuff, StartMultiNPCCutscenes fades in, places the player and NPCs, and
 * steps through the dialogues on timers or skips. FinishedMultiNPCCutsceneDialogues then restores
 * control and either completes the quest and moves currQuestID on, or runs the current day or
 * night execution. The active cutscene, its quest ID and the dialogue index are shared across
 * these calls.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class MusisiSideQuestSceneInstance : BaseStorySceneInstance
{
    public MultiNPCCutsceneStuff[] startingQuestMultiNPCCutscenes;
    public MultiNPCCutsceneStuff[] finishQuestMultiNPCCutscenes;

    /// <summary>
    /// Non-null only while a multi-NPC cutscene is running; SkipDialogue uses it to decide whether
    /// to advance.
    /// </summary>
    private MultiNPCCutsceneStuff currentMultiNPCCutsceneToComplete = null;
    private string currentCutsceneQuestIDToComplete;
    private int currCutsceneDialogueIdx = 0;

    public override void InitializeStory(params object[] param)
    {
        base.InitializeStory(param);
        if (!string.IsNullOrEmpty(currQuestID))
        {
            // Needs a questExecutions entry for the quest; when none matches, Find returns null
            // and the call throws.
            questExecutions.Find(x => x.questID == currQuestID).initializeQuest.Executes(storyID, currQuestID);

            SceneInstance<GameManager>.Instance.dayNightManager.OnDayStartEvent.AddListener(OnDayStartEventCallback);
            SceneInstance<GameManager>.Instance.dayNightManager.OnNightStartEvent.AddListener(OnNightStartEventCallback);
        }
    }

    public void OnDayStartEventCallback()
    {
        // Once no quest is current, the listener removes itself on the next event instead of
        // running anything.
        if (string.IsNullOrEmpty(currQuestID))
        {
            SceneInstance<GameManager>.Instance.dayNightManager.OnDayStartEvent.RemoveListener(OnDayStartEventCallback);
        }
        else
        {
            questExecutions.Find(x => x.questID == currQuestID).onDayStartExecution.Executes(storyID, currQuestID);
        }
    }

    public void OnNightStartEventCallback()
    {
        if (string.IsNullOrEmpty(currQuestID))
        {
            SceneInstance<GameManager>.Instance.dayNightManager.OnNightStartEvent.RemoveListener(OnNightStartEventCallback);
        }
        else
        {
            questExecutions.Find(x => x.questID == currQuestID).onNightStartExecution.Executes(storyID, currQuestID);
        }
    }

    public override void StartStartingCutscene(string cutsceneID)
    {
        base.StartStartingCutscene(cutsceneID);
        // startQuest runs whether or not a multi-NPC cutscene exists for this ID.
        questExecutions.Find(x => x.questID == cutsceneID).startQuest.Executes(storyID, cutsceneID);
        MultiNPCCutsceneStuff currCut = GetMultiNPCCutsceneStuff(startingQuestMultiNPCCutscenes, cutsceneID);
        if(currCut != null)
            StartMultiNPCCutscenes(currCut, cutsceneID);
    }

    public override void StartEndingCutscene(string cutsceneID)
    {
        MultiNPCCutsceneStuff currCut = GetMultiNPCCutsceneStuff(finishQuestMultiNPCCutscenes, cutsceneID);
        // With a cutscene, finishQuest is deferred until its dialogues end; without one, it runs
        // at once, followed by the base ending.
        if(currCut != null) {
            StartMultiNPCCutscenes(currCut, cutsceneID);
        } else
        {
            questExecutions.Find(x => x.questID == cutsceneID).finishQuest.Executes(storyID, cutsceneID);
            base.StartEndingCutscene(cutsceneID);
        }

    }

    private void StartMultiNPCCutscenes(MultiNPCCutsceneStuff currCutscene, string questIDToComplete = "---")
    {
        SceneInstance<StoryReferenceManager>.Instance.currStoryRunning = this;

        currentMultiNPCCutsceneToComplete = currCutscene;
        currentCutsceneQuestIDToComplete = questIDToComplete;
        // NPCs are activated and their quest UI hidden before the fade, so they are present when
        // repositioned.
        foreach (MultiNPCCutscenePos NPCPos in currCutscene.NPCPositions)
        {
            NPCPos.NPC.questScript.SetQuestCanvas(false);
            NPCPos.NPC.questScript.interactionTrigger.gameObject.SetActive(false);
            NPCPos.NPC.gameObject.SetActive(true);
        }
        SceneInstance<GameManager>.Instance.playerScript.PlayerInteractScript.ClearTriggerEvent();
        SceneInstance<GameManager>.Instance.playerScript.SetPlayerCanMove(false, true);

        // Teleporting, NPC placement and the first dialogue happen inside the FadeTransition
        // callback rather than right away.
        Singleton<UIUtilityManager>.Instance.FadeTransition(() =>
        {
            SceneInstance<GameManager>.Instance.playerScript.inventoryScript.SetActiveHotbar(false);

            SceneInstance<StoryReferenceManager>.Instance.pcSkipHint.SetActive(true);
            SceneInstance<StoryReferenceManager>.Instance.crosshair.SetActive(false);

            isDialogueSkippable = true;

            SceneInstance<GameManager>.Instance.playerScript.PlayerInteractScript.ClearTriggerEvent();

            SceneInstance<GameManager>.Instance.playerScript.TeleportPlayer(currCutscene.playerCutscenePos);

            foreach (MultiNPCCutscenePos NPCPos in currCutscene.NPCPositions)
            {
                NPCPos.NPC.transform.position = NPCPos.cutscenePos.position;
                NPCPos.NPC.transform.rotation = NPCPos.cutscenePos.rotation;
            }

            // The index is reset here, so each cutscene starts from its first dialogue; an empty
            // dialogues array would throw at the first lookup.
            currCutsceneDialogueIdx = 0;
            SetMultiNPCCutsceneDialogues(currCutscene, questIDToComplete);
        },
        null,
        fadeOutFromAlpha: -1,
        fadeOutToAlpha: currCutscene.beginCutsceneFadeToBlackDur,
        fadeInFromAlpha: -1,
        fadeInToAlpha: currCutscene.beginCutsceneFadeInDur,
        fadeOutType: LeanTweenType.easeInSine,
        fadeInType: LeanTweenType.easeInCubic);
    }

    private void SetMultiNPCCutsceneDialogues(MultiNPCCutsceneStuff currCutscene, string questIDToComplete)
    {
        MultiNPCCutsceneDialogue currDialogue = currCutscene.dialogues[currCutsceneDialogueIdx];
        if (currDialogue.talkingNPC == null)
        {
            SceneInstance<DialogueSceneInstance>.Instance.AddQueueDialogue(currDialogue.dialogueData);
        } else
        {
            currDialogue.talkingNPC.SetDialogueText(currDialogue.dialogueData);
        }

        // Only exactly -1 waits for a manual skip. The timer is bound to this gameObject, so
        // SkipDialogue can cancel it: a duration of 3 advances after three seconds unless skipped
        // first.
        if(currDialogue.duration != -1)
        {
            LeanTween.delayedCall(gameObject, currDialogue.duration, () =>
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
            // Cancelling the pending timer stops a skipped line from also advancing again when its
            // delay runs out.
            LeanTween.cancel(gameObject);
            if (currentMultiNPCCutsceneToComplete != null)
                GoToMultiNPCNextDialogue(currentMultiNPCCutsceneToComplete, currentCutsceneQuestIDToComplete);
        }
    }

    private void GoToMultiNPCNextDialogue(MultiNPCCutsceneStuff currCutscene, string questIDToComplete)
    {
        currCutsceneDialogueIdx += 1;
        // With three dialogues, leaving index 2 makes the index 3, which ends the cutscene.
        if (currCutsceneDialogueIdx < currCutscene.dialogues.Length)
        {
            SetMultiNPCCutsceneDialogues(currCutscene, questIDToComplete);
        } else
        {
            FinishedMultiNPCCutsceneDialogues(currCutscene, questIDToComplete);
        }
        // Runs in both branches, so the dialogue scene instance advances even on the final step.
        SceneInstance<DialogueSceneInstance>.Instance.NextDialogue();
    }

    private void FinishedMultiNPCCutsceneDialogues(MultiNPCCutsceneStuff currCutscene, string questIDToComplete)
    {
        // Shared state is cleared before the fade starts, so skips during the closing fade no
        // longer advance this cutscene.
        SceneInstance<StoryReferenceManager>.Instance.currStoryRunning = null;

        currentMultiNPCCutsceneToComplete = null;
        currentCutsceneQuestIDToComplete = "";
        isDialogueSkippable = false;

        Singleton<UIUtilityManager>.Instance.FadeTransition(() =>
        {
            SceneInstance<GameManager>.Instance.playerScript.inventoryScript.SetActiveHotbar(true);

            SceneInstance<StoryReferenceManager>.Instance.pcSkipHint.SetActive(false);
            SceneInstance<StoryReferenceManager>.Instance.crosshair.SetActive(true);

            SceneInstance<GameManager>.Instance.playerScript.PlayerInteractScript.ClearTriggerEvent();

            // Movement is locked around the teleport and unlocked right after.
            SceneInstance<GameManager>.Instance.playerScript.SetPlayerCanMove(false, true);
            SceneInstance<GameManager>.Instance.playerScript.TeleportPlayer(currCutscene.playerDonePos);
            SceneInstance<GameManager>.Instance.playerScript.SetPlayerCanMove(true, true);

            foreach (MultiNPCCutscenePos NPCPos in currCutscene.NPCPositions)
            {
                NPCPos.NPC.transform.position = NPCPos.donePos.position;
                NPCPos.NPC.transform.rotation = NPCPos.donePos.rotation;
                // Contains compares references, so this matches only the exact configured
                // instance.
                if (startingQuestMultiNPCCutscenes.Contains(currCutscene) && NPCPos.isQuestNPC)
                {
                    NPCPos.NPC.questScript.SetQuestCanvas(true);
                    NPCPos.NPC.questScript.interactionTrigger.gameObject.SetActive(true);
                }
            }

            if (finishQuestMultiNPCCutscenes.Contains(currCutscene))
            {
                questExecutions.Find(x => x.questID == questIDToComplete).finishQuest.Executes(storyID, questIDToComplete);

                // After finishQuest, the story moves on to whatever quest QuestManager reports as
                // next.
                currQuestID = SceneInstance<QuestManager>.Instance.GetQuestNext(questIDToComplete);
            }
            else if (startingQuestMultiNPCCutscenes.Contains(currCutscene))
            {
                // Runs the current phase's execution now rather than waiting for the next day or
                // night start event.
                if (SceneInstance<GameManager>.Instance.dayNightManager.IsNight)
                {
                    OnNightStartEventCallback();
                } else
                {
                    OnDayStartEventCallback();
                }
            }
        },
        doEndFunctionIfNotSkippable: () => { },
        fadeOutFromAlpha: -1,
        fadeOutToAlpha: currCutscene.endCutsceneFadeToBlackDur,
        fadeInFromAlpha: -1,
        fadeInToAlpha: currCutscene.endCutsceneFadeInDur,
        fadeOutType: LeanTweenType.easeInSine,
        fadeInType: LeanTweenType.easeInCubic,
        asyncFadeIn: true);
    }

    /// <summary>
    /// Linear search returning the first cutscene whose questID matches, or null when none does;
    /// with duplicates, the earliest entry wins.
    /// </summary>
    private MultiNPCCutsceneStuff GetMultiNPCCutsceneStuff(MultiNPCCutsceneStuff[] cutscenes, string cutsceneID)
    {
        foreach (MultiNPCCutsceneStuff multiNPCCutsceneStuff in cutscenes)
        {
            if (multiNPCCutsceneStuff.questID == cutsceneID)
                return multiNPCCutsceneStuff;
        }
        return null;
    }
}
