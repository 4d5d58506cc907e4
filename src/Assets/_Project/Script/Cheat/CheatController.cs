/*
 * Debug helpers that push fixed values into the scene's QuestManager or GameManager through
 * SceneInstance. Each method takes effect immediately with no checks of its own. Progress methods
 * and claim methods come in pairs over the same quest IDs, so a progress method is run before its
 * matching claim method. The currency and rating helpers write straight to GameManager properties.
 */
using UnityEngine;

public class CheatController : MonoBehaviour
{
    public GameObject cheatButtons;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Adds 1 to both "Satpam" quests and 10 to each of the five "Musisi" quests. ClaimmAllNPC
    /// claims these same seven IDs, so run this first.
    /// </summary>
    public void AddNPCKaryawanProgress()
    {
        SceneInstance<QuestManager>.Instance.AddQuestProgress("Satpam1",1);
        SceneInstance<QuestManager>.Instance.AddQuestProgress("Satpam2",1);
        
        
        SceneInstance<QuestManager>.Instance.AddQuestProgress("Musisi1",10);
        SceneInstance<QuestManager>.Instance.AddQuestProgress("Musisi2", 10);
        SceneInstance<QuestManager>.Instance.AddQuestProgress("Musisi3", 10);
        SceneInstance<QuestManager>.Instance.AddQuestProgress("Musisi4", 10);
        SceneInstance<QuestManager>.Instance.AddQuestProgress("Musisi5", 10);



    }

    public void ClaimmAllNPC()
    {
        SceneInstance<QuestManager>.Instance.ClaimCompletedQuest("Satpam1");
        SceneInstance<QuestManager>.Instance.ClaimCompletedQuest("Satpam2");


        SceneInstance<QuestManager>.Instance.ClaimCompletedQuest("Musisi1");
        SceneInstance<QuestManager>.Instance.ClaimCompletedQuest("Musisi2");
        SceneInstance<QuestManager>.Instance.ClaimCompletedQuest("Musisi3");
        SceneInstance<QuestManager>.Instance.ClaimCompletedQuest("Musisi4");
        SceneInstance<QuestManager>.Instance.ClaimCompletedQuest("Musisi5");
    }


    public void CheatTime()
    {
        // Moves the day-night clock forward by one unit of timeOfDay; dayNightManager defines what
        // that unit means.
        SceneInstance<GameManager>.Instance.dayNightManager.timeOfDay += 1;
    }

    public void CheatMoney()
    {
        // Adds to all three currencies at once; ResetMoney below zeroes the same three properties.
        SceneInstance<GameManager>.Instance.Money += 100000000;
        SceneInstance<GameManager>.Instance.SpecialToken += 1000;
        SceneInstance<GameManager>.Instance.Gold += 100;
    }
    public void ResetMoney()
    {
        SceneInstance<GameManager>.Instance.Money = 0;
        SceneInstance<GameManager>.Instance.SpecialToken = 0;
        SceneInstance<GameManager>.Instance.Gold = 0;
    }

    public void CheatAddQuestProgress()
    {
        // Adds 1 to each quest from story0-1 through story0-10. FinishQuest1 claims the same ten.
        SceneInstance<QuestManager>.Instance.AddQuestProgress("story0-1", 1);
        SceneInstance<QuestManager>.Instance.AddQuestProgress("story0-2", 1);
        SceneInstance<QuestManager>.Instance.AddQuestProgress("story0-3", 1);
        SceneInstance<QuestManager>.Instance.AddQuestProgress("story0-4", 1);
        SceneInstance<QuestManager>.Instance.AddQuestProgress("story0-5", 1);
        SceneInstance<QuestManager>.Instance.AddQuestProgress("story0-6", 1);
        SceneInstance<QuestManager>.Instance.AddQuestProgress("story0-7", 1);
        SceneInstance<QuestManager>.Instance.AddQuestProgress("story0-8", 1);
        SceneInstance<QuestManager>.Instance.AddQuestProgress("story0-9", 1);
        SceneInstance<QuestManager>.Instance.AddQuestProgress("story0-10", 1);

        
    }

    public void FinishQuest1()
    {
        SceneInstance<QuestManager>.Instance.ClaimCompletedQuest("story0-1");
        SceneInstance<QuestManager>.Instance.ClaimCompletedQuest("story0-2");
        SceneInstance<QuestManager>.Instance.ClaimCompletedQuest("story0-3");
        SceneInstance<QuestManager>.Instance.ClaimCompletedQuest("story0-4");
        SceneInstance<QuestManager>.Instance.ClaimCompletedQuest("story0-5");
        SceneInstance<QuestManager>.Instance.ClaimCompletedQuest("story0-6");

        SceneInstance<QuestManager>.Instance.ClaimCompletedQuest("story0-7");
        SceneInstance<QuestManager>.Instance.ClaimCompletedQuest("story0-8");
        SceneInstance<QuestManager>.Instance.ClaimCompletedQuest("story0-9");
        SceneInstance<QuestManager>.Instance.ClaimCompletedQuest("story0-10");

    }

    /// <summary>
    /// val is added straight to Rating, so a negative value lowers it.
    /// </summary>
    public void AddRating(int val)
    {
        SceneInstance<GameManager>.Instance.Rating += val;
    }
}
