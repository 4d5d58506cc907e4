/*
 * Base for a story's scene controller that tracks which quest the story is on. InitializeStory
 * sets currQuestID from its first argument, and the starting cutscene sets it to the cutscene ID.
 * The ending cutscene sets it to what QuestManager.GetQuestNext returns for that ID, and leaves it
 * unchanged when there is no QuestManager.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class BaseStorySceneInstance : MonoBehaviour
{
    [Header("Story")]
    public string storyID;
    public string currQuestID;
    public bool isDialogueSkippable;

    [Header("Quest Executions")]
    public List<QuestExecutions> questExecutions = new List<QuestExecutions>();

    // param[0] is the story's current quest ID ("" when the story is finished)
    public virtual void InitializeStory(params object[] param)
    {
        // A null or empty param gives an empty ID, but a first argument that is not a string gives
        // null.
        currQuestID = param != null && param.Length > 0 ? param[0] as string : "";
    }

    public virtual void StartStartingCutscene(string cutsceneID)
    {
        currQuestID = cutsceneID;
    }

    public virtual void StartEndingCutscene(string cutsceneID)
    {
        if (SceneInstance<QuestManager>.Instance != null)
        {
            currQuestID = SceneInstance<QuestManager>.Instance.GetQuestNext(cutsceneID);
        }
    }

    public virtual void SkipDialogue()
    {
    }
}
