/*
 * Runs a side-quest story: each quest's execution hooks fire on story initialization, quest start
 * and finish, and every day or night start, and some quests play scripted cutscenes with several
 * NPCs. When a cutscene ID matches a configured multi-NPC cutscene, the code hides the NPCs' quest
 * prompts, locks the player, fades, and places everyone at cutscene positions. It then steps
 * through a dialogue list, advancing on timers or on SkipDialogue. The current cutscene, its quest
 * ID and the dialogue index are fields shared by the timer callbacks and SkipDialogue. After the
 * last line, a second fade restores control and either finishes the quest or runs the current
 * day/night hook.
 */
using System.Linq;
using UnityEngine;

public class RobotSideQuestSceneInstance : BaseStorySceneInstance
{
    /// <summary>
    /// Matched by questID against the cutscene ID. Membership in this array or the finish array
    /// also decides what happens once the cutscene's dialogues end.
    /// </summary>
    public MultiNPCCutsceneStuff[] startingQuestMultiNPCCutscenes;
    public MultiNPCCutsceneStuff[] finishQuestMultiNPCCutscenes;

    /// <summary>
    /// Null whenever no multi-NPC cutscene is playing, so SkipDialogue only advances a cutscene
    /// while one is in progress.
    /// </summary>
    private MultiNPCCutsceneStuff currentMultiNPCCutsceneToComplete;
    private string currentCutsceneQuestIDToComplete;
    /// <summary>
    /// Index into the running cutscene's dialogues array; reset to 0 each time a cutscene starts.
    /// </summary>
    private int currCutsceneDialogueIdx;

    public override void InitializeStory(params object[] param)
    {
        base.InitializeStory(param);
        
        // Listeners are added only when a quest is current. Each callback removes itself once
        // currQuestID becomes empty.
        if(!string.IsNullOrEmpty(currQuestID))
        {
            questExecutions.Find(x => x.questID == currQuestID).initializeQuest.Executes(storyID, currQuestID);
            SceneInstance<GameManager>.Instance.dayNightManager.OnDayStartEvent.AddListener(OnDayStartEventCallback);
            SceneInstance<GameManager>.Instance.dayNightManager.OnNightStartEvent.AddListener(OnNightStartEventCallback);
        }
    }

    public void OnDayStartEventCallback()
    {
        // With no current quest the listener unsubscribes itself, so later day starts do nothing.
        if(string.IsNullOrEmpty(currQuestID))
        {
            SceneInstance<GameManager>.Instance.dayNightManager.OnDayStartEvent.RemoveListener(OnDayStartEventCallback);
            return;
        }
        
        questExecutions.Find(x => x.questID == currQuestID).onDayStartExecution.Executes(storyID, currQuestID);
    }
    
    public void OnNightStartEventCallback()
    {
        if(string.IsNullOrEmpty(currQuestID))
        {
            SceneInstance<GameManager>.Instance.dayNightManager.OnNightStartEvent.RemoveListener(OnNightStartEventCallback);
            return;
        }
        
        questExecutions.Find(x => x.questID == currQuestID).onNightStartExecution.Executes(storyID, currQuestID);
    }

    public override void StartStartingCutscene(string cutsceneID)
    {
        base.StartStartingCutscene(cutsceneID);
        // The startQuest hook runs before the cutscene lookup, so it fires whether or not a
        // multi-NPC cutscene matches.
        questExecutions.Find(x => x.questID == cutsceneID).startQuest.Executes(storyID, cutsceneID);

        MultiNPCCutsceneStuff multiNPCQuestCutscene = GetMultiNPCCutsceneStuff(startingQuestMultiNPCCutscenes, cutsceneID);
        if(multiNPCQuestCutscene != null)
        {
            StartMultiNPCCutscenes(multiNPCQuestCutscene, cutsceneID);
        }
    }

    public override void StartEndingCutscene(string cutsceneID)
    {
        MultiNPCCutsceneStuff multiNPCQuestCutscene = GetMultiNPCCutsceneStuff(finishQuestMultiNPCCutscenes, cutsceneID);

        // On this path neither finishQuest nor base.StartEndingCutscene runs here; finishQuest
        // runs later in FinishedMultiNPCCutsceneDialogues, after the closing fade.
        if(multiNPCQuestCutscene != null)
        {
            StartMultiNPCCutscenes(multiNPCQuestCutscene, cutsceneID);
            return;
        }

        
        questExecutions.Find(x => x.questID == cutsceneID).finishQuest.Executes(storyID, cutsceneID);
        base.StartEndingCutscene(cutsceneID);
    }

    private void StartMultiNPCCutscenes(MultiNPCCutsceneStuff currCutscene, string questIDToComplete = "---")
    {
        // Stays set until FinishedMultiNPCCutsceneDialogues clears it.
        SceneInstance<StoryReferenceManager>.Instance.currStoryRunning = this;

        currentMultiNPCCutsceneToComplete = currCutscene;
        currentCutsceneQuestIDToComplete = questIDToComplete;

        foreach(MultiNPCCutscenePos currNPC in currCutscene.NPCPositions)
        {
            // Quest canvas and interaction trigger are hidden so the player cannot start quest
            // interactions with NPCs taking part in the cutscene.
            currNPC.NPC.questScript.SetQuestCanvas(false);
            currNPC.NPC.questScript.interactionTrigger.gameObject.SetActive(false);
            currNPC.NPC.gameObject.SetActive(true);
        }

        // Triggers are cleared and movement is locked before the fade begins, then triggers are
        // cleared again inside the callback after the teleport.
        SceneInstance<GameManager>.Instance.playerScript.PlayerInteractScript.ClearTriggerEvent();
        SceneInstance<GameManager>.Instance.playerScript.SetPlayerCanMove(false, true);

        UIUtilityManager.Instance.FadeTransition(
        () =>
        {
            SceneInstance<GameManager>.Instance.playerScript.inventoryScript.SetActiveHotbar(false);
            SceneInstance<StoryReferenceManager>.Instance.pcSkipHint.SetActive(true);
            SceneInstance<StoryReferenceManager>.Instance.crosshair.SetActive(false);

            isDialogueSkippable = true;

            SceneInstance<GameManager>.Instance.playerScript.PlayerInteractScript.ClearTriggerEvent();
            SceneInstance<GameManager>.Instance.playerScript.TeleportPlayer(currCutscene.playerCutscenePos);
            foreach(MultiNPCCutscenePos currNPC in currCutscene.NPCPositions)
            {
                currNPC.NPC.transform.position = currNPC.cutscenePos.position;
                currNPC.NPC.transform.rotation = currNPC.cutscenePos.rotation;
            }

            // The index is reset before showing the first line, so a cutscene can be replayed from
            // the start.
            currCutsceneDialogueIdx = 0;
            SetMultiNPCCutsceneDialogues(currCutscene, questIDToComplete);
        }, null, -1f, currCutscene.beginCutsceneFadeToBlackDur, -1f, currCutscene.beginCutsceneFadeInDur, LeanTweenType.easeInSine, LeanTweenType.easeInCubic, false);
    }

    private void SetMultiNPCCutsceneDialogues(MultiNPCCutsceneStuff currCutscene, string questIDToComplete)
    {
        // Assumes dialogues has at least one entry; index 0 is read unconditionally.
        MultiNPCCutsceneDialogue currDialogue = currCutscene.dialogues[currCutsceneDialogueIdx];

        // A line with no talking NPC goes through the shared dialogue queue; otherwise the text is
        // shown on that NPC.
        if(currDialogue.talkingNPC == null)
        {
            SceneInstance<DialogueSceneInstance>.Instance.AddQueueDialogue(currDialogue.dialogueData);
        }
        else
        {
            currDialogue.talkingNPC.SetDialogueText(currDialogue.dialogueData);
        }

        // A duration of -1 means no timer, so the line advances only through SkipDialogue. The
        // delayed call is tied to this gameObject so SkipDialogue can cancel it.
        if(currDialogue.duration != -1)
        {
            LeanTween.delayedCall(gameObject, currDialogue.duration, () => { GoToMultiNPCNextDialogue(currCutscene, questIDToComplete); });
        }
    }

    public override void SkipDialogue()
    {
        base.SkipDialogue();

        if(isDialogueSkippable)
        {
            // Cancelling the pending timer first keeps a timed advance from also firing and
            // skipping a second line.
            LeanTween.cancel(gameObject);

            if(currentMultiNPCCutsceneToComplete != null)
            {
                GoToMultiNPCNextDialogue(currentMultiNPCCutsceneToComplete, currentCutsceneQuestIDToComplete);
            }
        }
    }

    private void GoToMultiNPCNextDialogue(MultiNPCCutsceneStuff currCutscene, string questIDToComplete)
    {
        // With three dialogues, the index goes 0→1 and 1→2, each showing a line; then 2→3 equals
        // Length, so the cutscene finishes.
        currCutsceneDialogueIdx++;

        if(currCutsceneDialogueIdx < currCutscene.dialogues.Length)
        {
            SetMultiNPCCutsceneDialogues(currCutscene, questIDToComplete);
        }
        else
        {
            FinishedMultiNPCCutsceneDialogues(currCutscene, questIDToComplete);
        }

        // Called on every advance, including the one that finishes the cutscene, after the next
        // local line has been set.
        SceneInstance<DialogueSceneInstance>.Instance.NextDialogue();
    }

    private void FinishedMultiNPCCutsceneDialogues(MultiNPCCutsceneStuff currCutscene, string questIDToComplete)
    {
        // State is cleared and skipping is disabled before the closing fade, so skip input during
        // the fade does not advance anything.
        SceneInstance<StoryReferenceManager>.Instance.currStoryRunning = null;

        currentMultiNPCCutsceneToComplete = null;
        currentCutsceneQuestIDToComplete = "";

        isDialogueSkippable = false;

        UIUtilityManager.Instance.FadeTransition(
        () =>
        {
            SceneInstance<GameManager>.Instance.playerScript.inventoryScript.SetActiveHotbar(true);
            SceneInstance<StoryReferenceManager>.Instance.pcSkipHint.SetActive(false);
            SceneInstance<StoryReferenceManager>.Instance.crosshair.SetActive(true);

            SceneInstance<GameManager>.Instance.playerScript.PlayerInteractScript.ClearTriggerEvent();
            // Movement is locked around the teleport to playerDonePos, then unlocked.
            SceneInstance<GameManager>.Instance.playerScript.SetPlayerCanMove(false, true);
            SceneInstance<GameManager>.Instance.playerScript.TeleportPlayer(currCutscene.playerDonePos);
            SceneInstance<GameManager>.Instance.playerScript.SetPlayerCanMove(true, true);

            foreach(MultiNPCCutscenePos currNPC in currCutscene.NPCPositions)
            {
                currNPC.NPC.transform.position = currNPC.donePos.position;
                currNPC.NPC.transform.rotation = currNPC.donePos.rotation;

                // Quest NPCs regain their canvas and trigger only after a starting cutscene; after
                // a finishing one they stay hidden.
                if(startingQuestMultiNPCCutscenes.Contains(currCutscene))
                {
                    if(currNPC.isQuestNPC)
                    {
                        currNPC.NPC.questScript.SetQuestCanvas(true);
                        currNPC.NPC.questScript.interactionTrigger.gameObject.SetActive(true);
                    }
                }
            }

            if(finishQuestMultiNPCCutscenes.Contains(currCutscene))
            {
                // Finishes the quest whose ID was stored at cutscene start, then moves currQuestID
                // to the next quest. If that comes back empty, the day/night listeners remove
                // themselves at their next event.
                questExecutions.Find(x => x.questID == questIDToComplete).finishQuest.Executes(storyID, questIDToComplete);
                currQuestID = SceneInstance<QuestManager>.Instance.GetQuestNext(questIDToComplete);
            }
            else if(startingQuestMultiNPCCutscenes.Contains(currCutscene))
            {
                // After a starting cutscene, the hook for the current phase runs at once instead
                // of waiting for the next day or night start.
                if(SceneInstance<GameManager>.Instance.dayNightManager.IsNight)
                {
                    OnNightStartEventCallback();
                }
                else
                {
                    OnDayStartEventCallback();
                }
            }
        }, () => { }, -1f, currCutscene.endCutsceneFadeToBlackDur, -1f, currCutscene.endCutsceneFadeInDur, LeanTweenType.easeInSine, LeanTweenType.easeInCubic, true);
    }

    /// <summary>
    /// Linear search that returns the first cutscene whose questID matches, or null when none does.
    /// Callers treat null as "no multi-NPC cutscene" and take their plain path.
    /// </summary>
    private MultiNPCCutsceneStuff GetMultiNPCCutsceneStuff(MultiNPCCutsceneStuff[] cutscenes, string cutsceneID)
    {
        foreach(MultiNPCCutsceneStuff cutscene in cutscenes)
        {
            if(cutscene.questID == cutsceneID)
            {
                return cutscene;
            }
        }

        return null;
    }
}
