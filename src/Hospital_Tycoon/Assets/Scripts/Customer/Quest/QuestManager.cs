/*
 * Tracks player progress for inspector-configured quests by pairing each runtime QuestData record
 * with the QuestNPC definition that shares its QuestID. LoadQuestData must run first: it restores
 * saved records and seeds a record at progress -1 for every configured quest that has no save.
 * StartQuest, AddQuestProgress and ClaimCompletedQuest move a quest through started, complete and
 * claimed, raising the matching UnityEvent at each step. The QuestNPC supplies the limit, texts,
 * icons, sound flags and NextQuestID chain, and most lookup helpers return a default when no
 * definition matches.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using System;
using System.Linq;

public class QuestManager : SceneInstance<QuestManager>
{
    /// <summary>
    /// Runtime progress records; ID lookups use the first record whose QuestID matches.
    /// </summary>
    public List<QuestData> QuestDatas = new List<QuestData>();
    public const string QUEST_SATPAM_1_ID = "Satpam1";
    public const string QUEST_SATPAM_2_ID = "Satpam2";

    [Header("Events")]
    public UnityEvent<string> OnQuestStart;
    public UnityEvent<string> OnAddProgress;
    public UnityEvent<string> OnQuestFinish;
    public UnityEvent<string> OnQuestClaimed;

    /// <summary>
    /// The _questNPCs definitions below are set in the inspector, and completion checks need a
    /// definition for the quest being checked.
    /// </summary>
    [Header("Quest 2.0")]
    [SerializeField] private QuestNPC[] _questNPCs;

    /// <summary>
    /// Saved records are added before defaults so a saved quest keeps its progress. For example,
    /// with Satpam1 saved and both Satpam1 and Satpam2 configured, only Satpam2 gets a new record
    /// at -1. The list is appended to, not cleared.
    /// </summary>
    public void LoadQuestData(List<OfflineDataManager.Quest_Data> savedQuestDatas)
    {
        foreach (var questData in savedQuestDatas)
        {
            QuestDatas.Add(new QuestData(questData.questID, questData.currProgress, questData.isClaimed));
        }
        //Add quest data yg belum ke add
        foreach (var questNPC in _questNPCs)
        {
            if (QuestDatas.FirstOrDefault(x => x.QuestID == questNPC.QuestID) == null)
            {
                QuestDatas.Add(new QuestData(questNPC.QuestID, -1, false));
            }
        }
    }

    /// <summary>
    /// Needs a QuestData with this id, because GetQuestData returns null otherwise. A quest that is
    /// already started is left unchanged, so repeated calls add no progress and replay neither the
    /// event nor the sound.
    /// </summary>
    public void StartQuest(string id)
    {
        var isQuestStarted = IsQuestStarted(id);
        if (!isQuestStarted)
        {
            GetQuestData(id).AddProgress(1);

            OnQuestStart?.Invoke(id);

            if (IsQuestPlayStartSFX(id))
                Singleton<AudioManager>.Instance.PlaySFX("questInteract");
        }
    }

    /// <summary>
    /// Progress is added only to a quest that is started, unfinished and unclaimed. On the step
    /// that reaches MaxProgress, OnQuestFinish fires before OnAddProgress, and later calls are
    /// ignored.
    /// </summary>
    public void AddQuestProgress(string id, int val = 1)
    {
        var isQuestStarted = IsQuestStarted(id);
        var isQuestComplete = IsQuestComplete(id);
        var isCompletedQuestClaimed = IsCompletedQuestClaimed(id);

        if (isQuestStarted && !isQuestComplete && !isCompletedQuestClaimed)
        {
            var questData = GetQuestData(id);

            questData.AddProgress(val);
            if (IsQuestComplete(questData))
            {
                OnQuestFinish?.Invoke(id);
            }

            OnAddProgress?.Invoke(id);

            //Kirim NPC pop up text di sini
            var questIcon = GetQuestNPCIcon(questData);
            Sprite spriteNPC = null;
            if (questIcon != null)
                spriteNPC = questIcon.iconNPC;
            // The NPC popup is queued only when its first line is non-empty, and it uses a null
            // sprite when the definition has no NPC icon data.
            var questPopUpText = GetQuestPopUpText(questData);
            if (questPopUpText[0] != "")
                Singleton<PopupTextManager>.Instance.AddTextToQueue(new PopupTextData(questPopUpText, spriteNPC), "", PopupTextManager.BackgroundTemplate.None);
        }

    }

    public bool IsQuestComplete(string id) => IsQuestComplete(GetQuestData(id));

    public bool IsQuestStarted(string id) => GetQuestData(id).IsQuestStarted();

    public void ClaimCompletedQuest(string id)
    {
        GetQuestData(id).isClaimed = true;

        if (IsQuestPlayFinishSFX(id))
            Singleton<AudioManager>.Instance.PlaySFX("questFinish");

        OnQuestClaimed?.Invoke(id);
    }

    public bool IsCompletedQuestClaimed(string id) => GetQuestData(id).IsCompletedQuestClaimed();

    public QuestData GetQuestData(string id)
    {
        return QuestDatas.Find(x => id == x.QuestID);
    }

    /// <summary>
    /// Follows the NextQuestID chain past claimed quests. If A is claimed and its next quest B is
    /// not, B's record is returned. The result is null when a claimed quest has no NextQuestID.
    /// </summary>
    public QuestData GetQuestDataOngoingProgress(string id)
    {
        QuestData result = null;

        var completedQuestClaimed = IsCompletedQuestClaimed(id);
        var nextQuestID = GetQuestNext(id);
        if (!completedQuestClaimed)
            result = GetQuestData(id);
        else if (!string.IsNullOrEmpty(nextQuestID))
            result = GetQuestDataOngoingProgress(GetQuestNext(id));

        return result;
    }

    /// <summary>
    /// A quest is complete once its progress reaches the definition's MaxProgress: with MaxProgress
    /// 3, progress 3 or 4 counts and 2 does not. A QuestNPC must exist for data.QuestID, because
    /// the lookup result is used directly.
    /// </summary>
    public bool IsQuestComplete(QuestData data)
    {
        var maxProgress = Array.Find(_questNPCs, x => data.QuestID == x.QuestID).MaxProgress;
        return data.CurrentProgress >= maxProgress;
    }

    /// <summary>
    /// -1 marks a quest with no matching definition.
    /// </summary>
    public float GetMaxProgress(QuestData data)
    {
        var currMaxProgress = -1f;
        var questNPC = Array.Find(_questNPCs, x => data.QuestID == x.QuestID);
        if (questNPC != null)
        {
            currMaxProgress = questNPC.MaxProgress;
        }
        return currMaxProgress;
    }

    public Sprite GetQuestIcon(string id)
    {
        Sprite sprite = null;
        var questNPC = Array.Find(_questNPCs, x => id == x.QuestID);
        if (questNPC != null)
        {
            sprite = questNPC.IconQuest;
        }
        return sprite;
    }

    public string[] GetQuestPopUpText(QuestData data)
    {
        string[] popUp = null;
        var questNPC = Array.Find(_questNPCs, x => data.QuestID == x.QuestID);
        if (questNPC != null)
        {
            popUp = questNPC.QuestPopUpText;
        }
        return popUp;
    }

    public NPCIconData GetQuestNPCIcon(QuestData data)
    {
        NPCIconData iconNPC = null;
        var questNPC = Array.Find(_questNPCs, x => data.QuestID == x.QuestID);
        if (questNPC != null)
        {
            iconNPC = questNPC.iconNPC;
        }
        return iconNPC;
    }

    public string[] GetQuestDescriptions(string id)
    {
        string[] descriptions = null;
        var questNPC = Array.Find(_questNPCs, x => id == x.QuestID);
        if (questNPC != null)
        {
            descriptions = questNPC.QuestDescriptions;
        }
        return descriptions;
    }

    public string GetQuestNext(string id)
    {
        var nextQuestID = "";
        var questNPC = Array.Find(_questNPCs, x => id == x.QuestID);
        if (questNPC != null)
        {
            nextQuestID = questNPC.NextQuestID;
        }
        return nextQuestID;
    }

    public QuestNPC GetQuestNPC(string id)
    {
        return Array.Find(_questNPCs, x => id == x.QuestID);
    }

    public bool IsHideQuestProgress(string id)
    {
        bool isHideQuestProgress = false;
        var questNPC = Array.Find(_questNPCs, x => id == x.QuestID);
        if (questNPC != null)
        {
            isHideQuestProgress = questNPC.hideProgress;
        }

        return isHideQuestProgress;
    }

    public bool IsQuestPlayStartSFX(string id)
    {
        var result = false;
        var questNPC = Array.Find(_questNPCs, x => id == x.QuestID);
        if (questNPC != null)
        {
            result = questNPC.isPlayStartQuestSFX;
        }

        return result;
    }

    public bool IsQuestPlayFinishSFX(string id)
    {
        var result = false;
        var questNPC = Array.Find(_questNPCs, x => id == x.QuestID);
        if (questNPC != null)
        {
            result = questNPC.isPlayFinishQuestSFX;
        }

        return result;
    }
}

/// <summary>
/// Inspector definition of one quest, matched to runtime progress by QuestID. NextQuestID names the
/// quest that GetQuestDataOngoingProgress moves on to after this one is claimed.
/// </summary>
[Serializable]
public class QuestNPC
{
    public string QuestID;
    public int MaxProgress;
    public Sprite IconQuest;
    public string[] QuestPopUpText;
    public NPCIconData iconNPC;
    public string[] QuestDescriptions;
    
    public bool hideProgress;

    [Header("Info buat quest log")]
    public QuestAvailableTime availableTime;
    [Space]
    public string NextQuestID;
    [Space]
    public bool isPlayStartQuestSFX = true;
    public bool isPlayFinishQuestSFX = true;
    public bool showQuestOnQuestLog = true;
    public bool showNPCIconOnNextQuest = true;
}
