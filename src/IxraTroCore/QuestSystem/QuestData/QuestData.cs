/// <summary>
/// A serializable progress record for one quest, where a progress of -1 means the quest has not
/// started.
/// </summary>
[System.Serializable]
public class QuestData
{
    public string QuestID;
    public int CurrentProgress = -1;
    public bool isClaimed;

    public QuestData(string id, int prog, bool claimed)
    {
        QuestID = id; CurrentProgress = prog; isClaimed = claimed;
    }

    public void AddProgress(int val = 1) => CurrentProgress += val;
    public bool IsCompletedQuestClaimed() => isClaimed;
    /// <summary>
    /// A progress of zero already counts as started.
    /// </summary>
    public bool IsQuestStarted() => CurrentProgress >= 0;
}
