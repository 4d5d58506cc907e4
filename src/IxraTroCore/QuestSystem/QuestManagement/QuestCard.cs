/*
 * A quest log card that displays one quest's NPC icon, description, objective icon, progress text
 * and day/night availability. AssignCard copies the display settings from the QuestNPC and
 * QuestData and keeps the journal; UpdateStatus then switches the card among Active, Upcoming,
 * Inactive and Invisible, fetching the description and progress from the scene QuestManager by
 * questID. AssignCard has to run before UpdateStatus, because the status logic relies on the ID
 * and flags it sets.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QuestCard : MonoBehaviour
{
    public Image npcIcon;
    public TextMeshProUGUILanguage questDescription;
    public Image objectiveImage;
    public TextMeshProUGUILanguage questProgress;
    public Image dayNight;
    public GameObject inactivePanel;
    [Header("Runtime Variable")]
    public string questID;
    public QuestCardStatus CurrentStatus = QuestCardStatus.Invisible;
    public bool firstQuestLine;
    private QuestJournal journal;
    private bool hideProgress;
    private bool showObjectiveIcon;
    private bool alwaysInvisible;

    public void AssignCard(QuestNPC questNPC, QuestData questData, QuestJournal questJournal)
    {

        // The sprite is set only when both the icon asset and its sprite exist; the color changes
        // to white only when showNPCIconOnNextQuest is set, and otherwise the existing color is
        // kept.
        if (questNPC.iconNPC != null && questNPC.iconNPC.iconNPC != null)
        {

            npcIcon.sprite = questNPC.iconNPC.iconNPC;
            if (questNPC.showNPCIconOnNextQuest)
            {

                npcIcon.color = Color.white;
            }

        }
        hideProgress = questNPC.hideProgress;
        if (!questNPC.hideProgress)
        {
            if (questNPC.IconQuest != null)
            {
                showObjectiveIcon = true;
                objectiveImage.sprite = questNPC.IconQuest;

            }
            else
            {
                showObjectiveIcon = false;
            }
            // Both language entries get the same text, for example "3/10" for progress 3 of a
            // maximum of 10.
            string[] states = { $"{questData.CurrentProgress}/{questNPC.MaxProgress}", $"{questData.CurrentProgress}/{questNPC.MaxProgress}" };
            questProgress.SetStringText(states);

        }

        // The enum value is used directly as an index, so the journal's sprite array has to follow
        // the order of availableTime's values.
        dayNight.sprite = questJournal.dayNightSprite[(int)questNPC.availableTime];

        questID = questData.QuestID;
        journal = questJournal;
        alwaysInvisible = !questNPC.showQuestOnQuestLog;
    }

    public void UpdateStatus(QuestCardStatus newStatus)
    {
        // Quests hidden from the log can still appear as Upcoming placeholders, but every other
        // status is turned into Invisible.
        if (alwaysInvisible && newStatus != QuestCardStatus.Upcoming)
        {
            newStatus = QuestCardStatus.Invisible;
        }

        switch (newStatus)
        {
            case QuestCardStatus.Active:
                gameObject.SetActive(true);
                inactivePanel.SetActive(false);
                // The description is loaded only when the card comes from a state that showed
                // nothing or "???"; moving between Active and Inactive keeps the text already
                // shown.
                if (CurrentStatus == QuestCardStatus.Invisible || CurrentStatus == QuestCardStatus.Upcoming)
                {
                    questDescription.SetStringText(SceneInstance<QuestManager>.Instance.GetQuestNPC(questID).QuestDescriptions);
                }
                // With progress hidden, the objective image and progress text keep whatever
                // visibility they had before, and Upcoming turns both off.
                if (!hideProgress)
                {
                    UpdateProgress();
                }

                break;
            case QuestCardStatus.Upcoming:
                gameObject.SetActive(true);
                inactivePanel.SetActive(false);
                questDescription.SetStringText(new string[] { "???", "???" });
                objectiveImage.gameObject.SetActive(false);
                questProgress.gameObject.SetActive(false);
                break;
            case QuestCardStatus.Inactive:
                gameObject.SetActive(true);
                inactivePanel.SetActive(true);
                if (CurrentStatus == QuestCardStatus.Invisible || CurrentStatus == QuestCardStatus.Upcoming)
                {
                    questDescription.SetStringText(SceneInstance<QuestManager>.Instance.GetQuestNPC(questID).QuestDescriptions);
                }

                // The objective icon needs both visible progress and a sprite that was assigned in
                // AssignCard.
                objectiveImage.gameObject.SetActive(!hideProgress && showObjectiveIcon);
                questProgress.gameObject.SetActive(!hideProgress);
                break;
            case QuestCardStatus.Invisible:
                gameObject.SetActive(false);
                break;
        }

        // The stored status is the one after the invisibility override, which the next call uses
        // to decide whether to reload the description.
        CurrentStatus = newStatus;
    }

    public void dayNightButton()
    {
        journal.ShowPopup();
    }

    private void UpdateProgress()
    {
        var questData = SceneInstance<QuestManager>.Instance.GetQuestData(questID);
        // A negative progress means the quest has not started, so both the counter and the icon
        // are hidden.
        if (questData.CurrentProgress >= 0)
        {
            var questNPC = SceneInstance<QuestManager>.Instance.GetQuestNPC(questID);
            string[] states = { $"{questData.CurrentProgress}/{questNPC.MaxProgress}", $"{questData.CurrentProgress}/{questNPC.MaxProgress}" };
            questProgress.SetStringText(states);
            questProgress.gameObject.SetActive(true);
            objectiveImage.gameObject.SetActive(showObjectiveIcon);
        }
        else
        {
            questProgress.gameObject.SetActive(false);
            objectiveImage.gameObject.SetActive(false);
        }
    }
}
