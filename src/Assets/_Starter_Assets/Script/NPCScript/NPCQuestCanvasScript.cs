/*
 * Drives the quest bubble above an NPC. It shows a marker while a quest is available, or else a
 * description bubble with icon, localized text and one of a progress count, an image-only progress
 * view or a completed state. SetQuestOnProgress remembers the quest id and subscribes
 * UpdateProgress and QuestFinished to the QuestManager events. Those handlers ignore events for
 * any other id. Update keeps the canvas facing the player through the base class.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class NPCQuestCanvasScript : NPCCanvasScript
{
    public GameObject availableQuestMarker;
    public GameObject questDescriptionBubble;
    public GameObject onProgress;
    public GameObject onProgressImageOnly;
    public TextMeshProUGUILanguage descText;
    public Image[] icon;
    public TextMeshProUGUI progressText;
    public GameObject completed;

    /// <summary>
    /// Id of the quest currently shown; the event handlers compare against it, so progress or
    /// finish events from other quests change nothing here.
    /// </summary>
    private string _questID;

    private void Update()
    {
        UpdateLookAtPlayer();
    }

    public void SetQuestAvailable()
    {
        availableQuestMarker.SetActive(true);
        questDescriptionBubble.SetActive(false);
    }

    public void SetQuestOnProgress(string id)
    {
        availableQuestMarker.SetActive(false);
        questDescriptionBubble.SetActive(true);
        onProgress.SetActive(!SceneInstance<QuestManager>.Instance.IsHideQuestProgress(id));
        onProgressImageOnly.SetActive(SceneInstance<QuestManager>.Instance.IsHideQuestProgress(id));
        completed.SetActive(false);
        _questID = id;
        descText.stringText = SceneInstance<QuestManager>.Instance.GetQuestDescriptions(id);
        // Picks the description entry by casting the current language value to an index into the
        // array returned by GetQuestDescriptions.
        descText.text = descText.stringText[(int)Singleton<OfflineDataManager>.Instance.LanguageUsed];
        foreach (var i in icon)
        {
            i.sprite = SceneInstance<QuestManager>.Instance.GetQuestIcon(id);
        }
        if (!SceneInstance<QuestManager>.Instance.IsQuestComplete(id))
        {
            UpdateProgress(id);
            onProgress.SetActive(!SceneInstance<QuestManager>.Instance.IsHideQuestProgress(id));
            onProgressImageOnly.SetActive(SceneInstance<QuestManager>.Instance.IsHideQuestProgress(id));
            completed.SetActive(false);
        }
        else
        {
            QuestFinished(_questID);
        }
        // Removing before adding keeps a single subscription when this method is called more than
        // once for the same canvas, so one event does not run a handler twice.
        SceneInstance<QuestManager>.Instance.OnAddProgress.RemoveListener(UpdateProgress);
        SceneInstance<QuestManager>.Instance.OnAddProgress.AddListener(UpdateProgress);
        SceneInstance<QuestManager>.Instance.OnQuestFinish.RemoveListener(QuestFinished);
        SceneInstance<QuestManager>.Instance.OnQuestFinish.AddListener(QuestFinished);
    }

    private void UpdateProgress(string id)
    {
        if(id == _questID)
        {
            QuestData data = SceneInstance<QuestManager>.Instance.GetQuestData(id);
            // For example, current progress 2 with a maximum of 5 shows "2/5".
            progressText.text = data.CurrentProgress.ToString() + "/" + SceneInstance<QuestManager>.Instance.GetMaxProgress(data).ToString();
        }
    }

    private void QuestFinished(string id)
    {
        if(id == _questID)
        {
            onProgress.SetActive(false);
            onProgressImageOnly.SetActive(false);
            completed.SetActive(true);
        }
    }
}
