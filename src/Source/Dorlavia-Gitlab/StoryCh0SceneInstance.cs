/*
 * Drives the chapter-0 quest chain "story0-1" to "story0-10" in the scene. InitializeStory resets
 * the quest props and sets the gerobak and tutorial flags from the quest ID it receives.
 * QuestManager start events complete quests 4-10 at once and play their ending cutscenes. A
 * multi-NPC cutscene fades in, places the player and NPCs, and steps through dialogues by timer or
 * skip. When it finishes it fades back, applies SetStateAfterQuestComplete for ending cutscenes,
 * and starts the next quest in the 4→10 chain. The current cutscene, its quest ID and the dialogue
 * index are shared across these steps.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class StoryCh0SceneInstance : BaseStorySceneInstance
{
    /// <summary>
    /// Matched by questID through GetMultiNPCCutsceneStuff, which takes the first match; starting
    /// cutscenes differ from ending ones only by which array holds them.
    /// </summary>
    public MultiNPCCutsceneStuff[] startingQuestMultiNPCCutscenes;
    public MultiNPCCutsceneStuff[] finishQuestMultiNPCCutscenes;

    [Header("Tukang Bakso")]
    public NPCControllerScript tukangBakso;
    public NPCQuestIdlePosition[] tukangBaksoIdlePos = {};

    [Header("Story0-2 Prefabs")]
    public GameObject[] stockBahans = {};

    [Header("Story0-3 Prefabs")]
    public GameObject[] kursis = {};

    [Header("Story0-7 Prefabs")]
    public GameObject[] story07Items = {};

    [Space]
    public NPCQuestCanvasScript canvasQuest3;
    public float moneyToGiveQ7;

    [Header("Story Ch1 Stuff")]
    public GameObject ch1Stuff;

    /// <summary>
    /// Non-null only while a multi-NPC cutscene runs; SkipDialogue uses it to advance. It is
    /// cleared as soon as the dialogues finish.
    /// </summary>
    private MultiNPCCutsceneStuff currentMultiNPCCutsceneToComplete = null;
    private string currentCutsceneQuestIDToComplete = "";
    private int currCutsceneDialogueIdx = 0;

    private void Start() {
        // These listeners stay on until InitializeStory's fallback branch or the story0-10
        // completion removes them.
        SceneInstance<QuestManager>.Instance.OnQuestStart.AddListener(OnQuestStartCallback);
        SceneInstance<QuestManager>.Instance.OnQuestFinish.AddListener(OnQuestFinishCallback);
    }

    public override void InitializeStory(params object[] param)
    {
        // A non-string argument casts to null, which is not equal to "", so it takes the tutorial
        // branch and then the final else branch below.
        string questID = param[0] as string;

        // All quest-specific props start hidden; the matching starting or ending cutscene
        // re-enables and reparents them.
        canvasQuest3.gameObject.SetActive(false);

        foreach (GameObject item in stockBahans) {
            item.SetActive(false);
        }

        foreach (GameObject item in kursis) {
            item.SetActive(false);
        }

        foreach (GameObject item in story07Items) {
            item.SetActive(false);
        }

        //If not starting game afresh
        if (questID != "") {
            // Any non-empty quest ID puts the scene in tutorial mode. This flag also hides the
            // restock buttons in the stock UI.
            SceneInstance<GameManager>.Instance.gerobak.isAvailableAllTheTime = true;
            SceneInstance<GameManager>.Instance.isInTutorial = true;
            
            ch1Stuff.SetActive(false);
        }
        //If starting game
        else {
            SceneInstance<GameManager>.Instance.isInTutorial = false;
            ch1Stuff.SetActive(true);
        }

        if (questID == "story0-1") {
            // story0-1 needs no gameplay, so on first load it is started, given one progress,
            // claimed and its ending cutscene played at once.
            if (!SceneInstance<QuestManager>.Instance.IsQuestStarted(questID)) {
                SceneInstance<QuestManager>.Instance.StartQuest(questID);
                SceneInstance<QuestManager>.Instance.AddQuestProgress(questID, 1);
                SceneInstance<QuestManager>.Instance.ClaimCompletedQuest(questID);
                StartEndingCutscene(questID);
            }            

            SceneInstance<GameManager>.Instance.gerobak.isOpen = false;
            SceneInstance<GameManager>.Instance.gerobak.tukangBakso.gameObject.SetActive(false);
        }
        else if (questID == "story0-2") {
            // Needs an entry in tukangBaksoIdlePos for this quest ID; Array.Find returns the
            // default value when none matches.
            tukangBakso.TeleportNPC(Array.Find(tukangBaksoIdlePos, x => x.questID == questID).idlePos, true, false);
            // The progress hook is re-added only for an already-started quest; for a new one, the
            // story0-2 starting cutscene adds it.
            if (SceneInstance<QuestManager>.Instance.IsQuestStarted(questID)) {
                SceneInstance<GameManager>.Instance.gerobak.onStockAdded.AddListener(OnStockAddedCallback);
            }

            SceneInstance<GameManager>.Instance.gerobak.isOpen = false;
            SceneInstance<GameManager>.Instance.gerobak.tukangBakso.gameObject.SetActive(false);
        }
        else if (questID == "story0-3") {
            tukangBakso.TeleportNPC(Array.Find(tukangBaksoIdlePos, x => x.questID == questID).idlePos, true, false);
            if (SceneInstance<QuestManager>.Instance.IsQuestStarted(questID)) {
                SceneInstance<GameManager>.Instance.npcSpawner.onCustomerPay.AddListener(OnCustomerPayedCallback);
            }

            // The gerobak opens only when story0-3 is started but not complete, i.e. when loading
            // in the middle of the serve-customers part.
            if (!SceneInstance<QuestManager>.Instance.IsQuestStarted(questID) || SceneInstance<QuestManager>.Instance.IsQuestComplete(questID)) {
                SceneInstance<GameManager>.Instance.gerobak.isOpen = false;
                SceneInstance<GameManager>.Instance.gerobak.tukangBakso.gameObject.SetActive(false);
            }
            else {
                SceneInstance<GameManager>.Instance.gerobak.isOpen = true;
                SceneInstance<GameManager>.Instance.gerobak.isWorkTime = true;

                canvasQuest3.gameObject.SetActive(true);
                canvasQuest3.SetQuestOnProgress("story0-3");

                tukangBakso.gameObject.SetActive(false);
            }
        }
        else if (questID == "story0-4") {
            tukangBakso.TeleportNPC(Array.Find(tukangBaksoIdlePos, x => x.questID == questID).idlePos, true, false);

            SceneInstance<GameManager>.Instance.gerobak.isOpen = false;
            SceneInstance<GameManager>.Instance.gerobak.tukangBakso.gameObject.SetActive(false);
        }
        else if (questID == "story0-5" || questID == "story0-6" || questID == "story0-7" || questID == "story0-8" || questID == "story0-9" || questID == "story0-10") {
            // Starting these quests raises OnQuestStart if QuestManager does so.
            // OnQuestStartCallback then completes the quest and plays its ending cutscene.
            SceneInstance<QuestManager>.Instance.StartQuest(questID);            

            SceneInstance<GameManager>.Instance.gerobak.isOpen = false;
            SceneInstance<GameManager>.Instance.gerobak.tukangBakso.gameObject.SetActive(false);
        }
        else {
            // Any other ID, including the empty one for a fresh game, means chapter 0 is over. The
            // quest listeners are unhooked so later quests don't trigger chapter-0 handling.
            tukangBakso.gameObject.SetActive(false);

            SceneInstance<QuestManager>.Instance.OnQuestStart.RemoveListener(OnQuestStartCallback);
            SceneInstance<QuestManager>.Instance.OnQuestFinish.RemoveListener(OnQuestFinishCallback);
        }
    }

    /// <summary>
    /// Reached either straight from StartEndingCutscene when a quest has no ending cutscene, or
    /// after an ending cutscene's dialogues finish. Each early quest sends the NPC to the next
    /// quest's idle spot.
    /// </summary>
    public void SetStateAfterQuestComplete(string questID) {
        if (questID == "story0-1") {
            tukangBakso.questScript.RefreshCurrQuest();
            tukangBakso.MoveToTarget(Array.Find(tukangBaksoIdlePos, x => x.questID == "story0-2").idlePos);
        }
        else if (questID == "story0-2") {
            SceneInstance<GameManager>.Instance.gerobak.onStockAdded.RemoveListener(OnStockAddedCallback);
            tukangBakso.MoveToTarget(Array.Find(tukangBaksoIdlePos, x => x.questID == "story0-3").idlePos);
        }
        else if (questID == "story0-3") {
            SceneInstance<GameManager>.Instance.npcSpawner.onCustomerPay.RemoveListener(OnCustomerPayedCallback);
            tukangBakso.MoveToTarget(Array.Find(tukangBaksoIdlePos, x => x.questID == "story0-4").idlePos);
        }
        else if (questID == "story0-10") {
            // story0-10 ends the tutorial. It unhooks the quest listeners, returns the gerobak to
            // normal hours with its own NPC, and shows the chapter-1 objects.
            tukangBakso.gameObject.SetActive(false);

            SceneInstance<QuestManager>.Instance.OnQuestStart.RemoveListener(OnQuestStartCallback);
            SceneInstance<QuestManager>.Instance.OnQuestFinish.RemoveListener(OnQuestFinishCallback);

            SceneInstance<GameManager>.Instance.gerobak.isAvailableAllTheTime = false;
            SceneInstance<GameManager>.Instance.gerobak.isOpen = true;
            SceneInstance<GameManager>.Instance.gerobak.isWorkTime = true;
            SceneInstance<GameManager>.Instance.gerobak.tukangBakso.gameObject.SetActive(true);

            tukangBakso.gameObject.SetActive(false);

            SceneInstance<GameManager>.Instance.isInTutorial = false;
            ch1Stuff.SetActive(true);
        }
    }

    public void OnQuestStartCallback(string questID) {
        // Quests 4-10 have no objective of their own. Each start adds one progress, claims the
        // quest and plays its ending cutscene.
        if (questID == "story0-4" || 
        questID == "story0-5" || 
        questID == "story0-6" || 
        questID == "story0-7" || 
        questID == "story0-8" || 
        questID == "story0-9" || 
        questID == "story0-10") 
        {
            SceneInstance<QuestManager>.Instance.AddQuestProgress(questID, 1);
            SceneInstance<QuestManager>.Instance.ClaimCompletedQuest(questID);
            StartEndingCutscene(questID);
        }
    }

    public void OnQuestFinishCallback(string questID) {
        // Finishing story0-3 closes the gerobak, swaps the gerobak NPC back to the quest NPC, and
        // hides the progress canvas.
        if (questID == "story0-3") {
            SceneInstance<GameManager>.Instance.gerobak.isOpen = false;
            SceneInstance<GameManager>.Instance.gerobak.tukangBakso.gameObject.SetActive(false);
            tukangBakso.gameObject.SetActive(true);
            canvasQuest3.gameObject.SetActive(false);
        }
    }

    public override void StartStartingCutscene(string cutsceneID)
    {
        base.StartStartingCutscene(cutsceneID);

        MultiNPCCutsceneStuff cutscene = GetMultiNPCCutsceneStuff(startingQuestMultiNPCCutscenes, cutsceneID);
        if (cutscene != null) {
            StartMultiNPCCutscenes(cutscene, cutsceneID);
        }
    }

    /// <summary>
    /// With an ending cutscene, the post-quest state waits until its dialogues finish. Without one,
    /// it is applied immediately.
    /// </summary>
    public override void StartEndingCutscene(string cutsceneID)
    {
        base.StartEndingCutscene(cutsceneID);

        MultiNPCCutsceneStuff cutscene = GetMultiNPCCutsceneStuff(finishQuestMultiNPCCutscenes, cutsceneID);
        if (cutscene != null) {
            StartMultiNPCCutscenes(cutscene, cutsceneID);
        }
        else {
            SetStateAfterQuestComplete(cutsceneID);
        }
    }

    private void StartMultiNPCCutscenes(MultiNPCCutsceneStuff currCutscene, string questIDToComplete = "---") {
        // Registers this instance so StoryReferenceManager.SkipDialogue forwards skips here.
        SceneInstance<StoryReferenceManager>.Instance.currStoryRunning = this;
        
        currentMultiNPCCutsceneToComplete = currCutscene;
        currentCutsceneQuestIDToComplete = questIDToComplete;

        foreach (MultiNPCCutscenePos NPCPos in currCutscene.NPCPositions) {
            // Quest canvases and interaction triggers are turned off so the player can't start
            // another quest while the cutscene runs.
            NPCPos.NPC.questScript.SetQuestCanvas(false);
            NPCPos.NPC.questScript.interactionTrigger.gameObject.SetActive(false);
            
            NPCPos.NPC.gameObject.SetActive(true);
        }

        SceneInstance<GameManager>.Instance.playerScript.PlayerInteractScript.ClearTriggerEvent();
        SceneInstance<GameManager>.Instance.playerScript.SetPlayerCanMove(false, true);

        // All placement and setup happen inside the transition callback, with the given fade
        // durations around it.
        Singleton<UIUtilityManager>.Instance.FadeTransition(
            () => {
                SceneInstance<GameManager>.Instance.playerScript.inventoryScript.SetActiveHotbar(false);

                SceneInstance<StoryReferenceManager>.Instance.pcSkipHint.SetActive(true);
                SceneInstance<StoryReferenceManager>.Instance.crosshair.SetActive(false);

                isDialogueSkippable = true;

                SceneInstance<GameManager>.Instance.playerScript.PlayerInteractScript.ClearTriggerEvent();
                SceneInstance<GameManager>.Instance.playerScript.TeleportPlayer(currCutscene.playerCutscenePos);
                
                foreach (MultiNPCCutscenePos NPCPos in currCutscene.NPCPositions) {
                    NPCPos.NPC.transform.position = NPCPos.cutscenePos.position;
                    NPCPos.NPC.transform.rotation = NPCPos.cutscenePos.rotation;
                }

                // Only the story0-2 starting cutscene hands out the stock items and hooks
                // stock-added events for progress; Contains comes from System.Linq.
                if (currCutscene.questID == "story0-2" && startingQuestMultiNPCCutscenes.Contains(currCutscene)) {
                    foreach (GameObject item in stockBahans) {
                        item.transform.SetParent(SceneInstance<GameManager>.Instance.pickableItemsParent);
                        item.SetActive(true);
                    }

                    SceneInstance<GameManager>.Instance.gerobak.onStockAdded.AddListener(OnStockAddedCallback);
                }
                else if (currCutscene.questID == "story0-3" && startingQuestMultiNPCCutscenes.Contains(currCutscene)) {
                    foreach (GameObject item in kursis) {
                        item.transform.SetParent(SceneInstance<GameManager>.Instance.pickableItemsParent);
                        item.SetActive(true);
                    }

                    SceneInstance<GameManager>.Instance.npcSpawner.onCustomerPay.AddListener(OnCustomerPayedCallback);
                }
                else if (currCutscene.questID == "story0-10" && finishQuestMultiNPCCutscenes.Contains(currCutscene)) {
                    foreach (GameObject item in story07Items) {
                        item.transform.SetParent(SceneInstance<GameManager>.Instance.pickableItemsParent);
                        item.SetActive(true);
                    }

                    SceneInstance<GameManager>.Instance.Money += moneyToGiveQ7;
                }

                // Reset before the first dialogue, since the same index field is shared by every
                // cutscene.
                currCutsceneDialogueIdx = 0;
                SetMultiNPCCutsceneDialogues(currCutscene, questIDToComplete);
            },
            endCutsceneFadeToBlackDuration : currCutscene.beginCutsceneFadeToBlackDur,
            endCutsceneFadeInDuration : currCutscene.beginCutsceneFadeInDur);
    }

    /// <summary>
    /// Lines with no talking NPC go to the shared dialogue queue, otherwise to that NPC. A duration
    /// of -1 waits for a skip; any other value schedules the next line after that many seconds.
    /// </summary>
    private void SetMultiNPCCutsceneDialogues(MultiNPCCutsceneStuff currCutscene, string questIDToComplete) {
        // The cutscene's dialogues array must be non-empty, or index 0 throws
        // IndexOutOfRangeException.
        MultiNPCCutsceneDialogue currDialogue = currCutscene.dialogues[currCutsceneDialogueIdx];

        if (currDialogue.talkingNPC == null) {
            SceneInstance<DialogueSceneInstance>.Instance.AddQueueDialogue(currDialogue.dialogueData);
        }
        else {
            currDialogue.talkingNPC.SetDialogueText(currDialogue.dialogueData);
        }

        if (currDialogue.duration != -1) {
            // The delayed call is tied to this gameObject so SkipDialogue can cancel it.
            LeanTween.delayedCall(this.gameObject, currDialogue.duration, () => {
                GoToMultiNPCNextDialogue(currCutscene, questIDToComplete);
            });
        }
    }

    public override void SkipDialogue() {
        base.SkipDialogue();

        if (isDialogueSkippable) {
            // Cancels the pending timed advance so a skip doesn't move forward twice.
            LeanTween.cancel(this.gameObject);

            if (currentMultiNPCCutsceneToComplete != null) {
                GoToMultiNPCNextDialogue(currentMultiNPCCutsceneToComplete, currentCutsceneQuestIDToComplete);
            }
        }
    }

    /// <summary>
    /// Advances the index, then shows the next line or finishes the cutscene.
    /// DialogueSceneInstance.NextDialogue is called in both cases.
    /// </summary>
    private void GoToMultiNPCNextDialogue(MultiNPCCutsceneStuff currCutscene, string questIDToComplete) {
        currCutsceneDialogueIdx++;
        if (currCutsceneDialogueIdx < currCutscene.dialogues.Length) {
            SetMultiNPCCutsceneDialogues(currCutscene, questIDToComplete);
        }
        else {
            FinishedMultiNPCCutsceneDialogues(currCutscene, questIDToComplete);
        }

        SceneInstance<DialogueSceneInstance>.Instance.NextDialogue();
    }

    private void FinishedMultiNPCCutsceneDialogues(MultiNPCCutsceneStuff currCutscene, string questIDToComplete) {
        // Shared state is cleared before the fade so skips during the fade-out don't advance a
        // finished cutscene.
        SceneInstance<StoryReferenceManager>.Instance.currStoryRunning = null;

        currentMultiNPCCutsceneToComplete = null;
        currentCutsceneQuestIDToComplete = "";
        isDialogueSkippable = false;

        Singleton<UIUtilityManager>.Instance.FadeTransition(
            () => {
                SceneInstance<GameManager>.Instance.playerScript.inventoryScript.SetActiveHotbar(true);

                SceneInstance<StoryReferenceManager>.Instance.pcSkipHint.SetActive(false);
                SceneInstance<StoryReferenceManager>.Instance.crosshair.SetActive(true);

                SceneInstance<GameManager>.Instance.playerScript.PlayerInteractScript.ClearTriggerEvent();
                SceneInstance<GameManager>.Instance.playerScript.SetPlayerCanMove(false, true);
                SceneInstance<GameManager>.Instance.playerScript.TeleportPlayer(currCutscene.playerDonePos);
                SceneInstance<GameManager>.Instance.playerScript.SetPlayerCanMove(true);

                foreach (MultiNPCCutscenePos NPCPos in currCutscene.NPCPositions) {
                    NPCPos.NPC.transform.position = NPCPos.donePos.position;
                    NPCPos.NPC.transform.rotation = NPCPos.donePos.rotation;

                    // Only starting cutscenes give quest NPCs their canvas and trigger back;
                    // ending cutscenes leave them off.
                    if (startingQuestMultiNPCCutscenes.Contains(currCutscene) && NPCPos.isQuestNPC) {
                        NPCPos.NPC.questScript.SetQuestCanvas(true);
                        NPCPos.NPC.questScript.interactionTrigger.gameObject.SetActive(true);
                    }
                }

                // Runs the post-quest state with the quest ID stored when the cutscene began.
                if (finishQuestMultiNPCCutscenes.Contains(currCutscene)) {
                    SetStateAfterQuestComplete(questIDToComplete);
                }

                if (currCutscene.questID == "story0-3" && startingQuestMultiNPCCutscenes.Contains(currCutscene)) {
                    // The story0-3 starting cutscene opens the gerobak with its own NPC, hides the
                    // quest NPC, and shows the progress canvas.
                    SceneInstance<GameManager>.Instance.gerobak.isOpen = true;
                    SceneInstance<GameManager>.Instance.gerobak.isWorkTime = true;
                    SceneInstance<GameManager>.Instance.gerobak.tukangBakso.gameObject.SetActive(true);
                
                    tukangBakso.gameObject.SetActive(false);

                    canvasQuest3.gameObject.SetActive(true);
                    canvasQuest3.SetQuestOnProgress("story0-3");
                }

                // Chains the tutorial: finishing quest N's ending starts quest N+1 up to
                // story0-10. With OnQuestStartCallback, each started quest then completes and
                // plays its own ending.
                if (questIDToComplete == "story0-4") {
                    SceneInstance<QuestManager>.Instance.StartQuest("story0-5");
                }
                else if (questIDToComplete == "story0-5") {
                    SceneInstance<QuestManager>.Instance.StartQuest("story0-6");
                }
                else if (questIDToComplete == "story0-6") {
                    SceneInstance<QuestManager>.Instance.StartQuest("story0-7");
                }
                else if (questIDToComplete == "story0-7") {
                    SceneInstance<QuestManager>.Instance.StartQuest("story0-8");
                }
                else if (questIDToComplete == "story0-8") {
                    SceneInstance<QuestManager>.Instance.StartQuest("story0-9");
                }
                else if (questIDToComplete == "story0-9") {
                    SceneInstance<QuestManager>.Instance.StartQuest("story0-10");
                }
            },
            () => {},
            -1f,
            currCutscene.endCutsceneFadeToBlackDur,
            -1f,
            currCutscene.endCutsceneFadeInDur,
            LeanTweenType.easeInSine,
            LeanTweenType.easeInCubic,
            true);
    }
    
    /// <summary>
    /// Linear search returning the first cutscene whose questID matches, or null when none does.
    /// </summary>
    MultiNPCCutsceneStuff GetMultiNPCCutsceneStuff(MultiNPCCutsceneStuff[] cutscenes, string cutsceneID) {
        foreach (MultiNPCCutsceneStuff cutscene in cutscenes) {
            if (cutscene.questID == cutsceneID) {
                return cutscene;
            }
        }

        return null;
    }

    public void OnStockAddedCallback(StockType type, float amount) {
        // Each stock-added event counts as one progress, whatever its type or amount.
        SceneInstance<QuestManager>.Instance.AddQuestProgress("story0-2",1);
    }

    public void OnCustomerPayedCallback(CustomerNPCScript.CustomerPayAndRatingPayload payload) {
        // Each paying customer counts as one progress toward story0-3.
        SceneInstance<QuestManager>.Instance.AddQuestProgress("story0-3",1);
    }
}
