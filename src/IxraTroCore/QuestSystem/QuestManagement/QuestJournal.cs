/*
 * Builds the quest journal list. Start creates one card per quest, marks which quests begin a
 * chain of NextQuestID links, and re-sorts the cards on quest start, progress and claim events.
 * SortCard sorts the cards into active, upcoming, claimed and hidden groups and reorders them as
 * siblings, with dividers between the groups. The popup methods open or close the background and
 * the panel together.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class QuestJournal : MonoBehaviour
{
    public AnimationOpenClose popUpPanel;
    public AnimationOpenClose bgPopUpPanel;
    public GameObject questCardPrefab;
    public GameObject[] questCardDevider;
    public Transform questCardParent;
    public ScrollRect scroll;
    public Sprite[] dayNightSprite;

    [Header("Runtime Variable")]
    public List<QuestCard> questCardList;


    void Start()
    {
        // 1. Daftar card name
        var cardNameDB = new Dictionary<string, string>(); // original -> ujung chain

        foreach (var data in SceneInstance<QuestManager>.Instance.QuestDatas)
        {
            var questNPC = SceneInstance<QuestManager>.Instance.GetQuestNPC(data.QuestID);

            // 2. Instantiate card langsung
            var card = Instantiate(questCardPrefab, questCardParent.position,
                                   questCardPrefab.transform.rotation, questCardParent)
                         .GetComponent<QuestCard>();
            questCardList.Add(card);

            // 3. Chain update untuk first-quest detection
            if (cardNameDB.ContainsValue(questNPC.QuestID))
            {
                if (cardNameDB.ContainsKey(questNPC.NextQuestID))
                {
                    string key = cardNameDB.FirstOrDefault(x => x.Value == questNPC.QuestID).Key;
                    cardNameDB[key] = cardNameDB[questNPC.NextQuestID];
                    cardNameDB.Remove(questNPC.NextQuestID);
                }
                else
                {
                    string key = cardNameDB.FirstOrDefault(x => x.Value == questNPC.QuestID).Key;
                    cardNameDB[key] = questNPC.NextQuestID;
                }
            }
            else if (!cardNameDB.ContainsKey(questNPC.QuestID))
            {
                if (cardNameDB.ContainsKey(questNPC.NextQuestID))
                {
                    cardNameDB.Add(questNPC.QuestID, cardNameDB[questNPC.NextQuestID]);
                    cardNameDB.Remove(questNPC.NextQuestID);
                }
                else
                {
                    cardNameDB.Add(questNPC.QuestID, questNPC.NextQuestID);
                }
            }

            card.AssignCard(questNPC, data, this);
        }

        // 4. Set firstQuestLine flag
        foreach (var card in questCardList)
        {
            // Only chain heads count as first in their line, so they can show as upcoming before
            // anything earlier is claimed.
            card.firstQuestLine = cardNameDB.ContainsKey(card.questID);
        }

        // 5. Sort card
        SortCard();
        SceneInstance<QuestManager>.Instance.OnQuestStart.AddListener((x) =>
        {

            SortCard();
        });
        SceneInstance<QuestManager>.Instance.OnAddProgress.AddListener((x) =>
        {

            SortCard();
        });
        SceneInstance<QuestManager>.Instance.OnQuestClaimed.AddListener((x) =>
        {

            SortCard();
        });
    }

    /// <summary>
    /// On first activation Unity calls OnEnable before Start, so this sort sees only cards already
    /// in the list. Start sorts again afterwards.
    /// </summary>
    private void OnEnable()
    {
        ClosePopup();
        SortCard();
    }

    public void SortCard()
    {
        var activeCards = new List<QuestCard>();
        var upcomingCards = new List<QuestCard>();
        var inactiveCards = new List<QuestCard>();
        var invisibleCards = new List<QuestCard>();
        int order = 0;

        foreach (var card in questCardList)
        {
            var data = SceneInstance<QuestManager>.Instance.GetQuestData(card.questID);
            // Claimed beats firstQuestLine, and a card with negative progress that is not claimed
            // is upcoming only if it heads a chain.
            if (data.CurrentProgress >= 0 && !data.isClaimed)
            {
                card.UpdateStatus(QuestCardStatus.Active);
                activeCards.Add(card);
            }
            else if (data.isClaimed)
            {
                card.UpdateStatus(QuestCardStatus.Inactive);
                inactiveCards.Add(card);
            }
            else if (card.firstQuestLine == true)
            {
                card.UpdateStatus(QuestCardStatus.Upcoming);
                upcomingCards.Add(card);
            }
            else
            {
                card.UpdateStatus(QuestCardStatus.Invisible);
                invisibleCards.Add(card);
            }
        }

        // Promotes at most one hidden card per claimed quest: the one that is its NextQuestID. The
        // break after Remove is required, because continuing a foreach over a modified List throws
        // InvalidOperationException.
        foreach(var card in inactiveCards)
        {
            foreach (var invisible in invisibleCards)
            {
                if (SceneInstance<QuestManager>.Instance.GetQuestNPC(card.questID).NextQuestID == invisible.questID)
                {
                    invisible.UpdateStatus(QuestCardStatus.Upcoming);
                    upcomingCards.Add(invisible);
                    invisibleCards.Remove(invisible);
                    break;
                }

                
            }

        }



        // Order is active cards, divider 0, upcoming cards, divider 1, claimed cards, then hidden
        // cards. For example, 2 active, 1 upcoming and 3 claimed give indices 0-1, 2, 3, 4 and
        // 5-7. questCardDevider needs at least two entries.
        foreach (var c in activeCards)
        {
            c.transform.SetSiblingIndex(order++);
        }

        if (activeCards.Count > 0)
        {
            questCardDevider[0].SetActive(true);
            questCardDevider[0].transform.SetSiblingIndex(order++);
        }
        else
        {
            questCardDevider[0].SetActive(false);
        }

        foreach (var c in upcomingCards)
        {
            c.transform.SetSiblingIndex(order++);
        }

        if (upcomingCards.Count > 0)
        {
            questCardDevider[1].SetActive(true);
            questCardDevider[1].transform.SetSiblingIndex(order++);
        }
        else
        {
            questCardDevider[1].SetActive(false);
        }

        foreach (var c in inactiveCards)
            c.transform.SetSiblingIndex(order++);

        foreach (var c in invisibleCards)
            c.transform.SetSiblingIndex(order++);
    }

    public void ShowPopup()
    {

        bgPopUpPanel.ButtonAnimationOpen();
        popUpPanel.ButtonAnimationOpen();
    }

    public void ClosePopup()
    {

        bgPopUpPanel.ButtonAnimationClose();
        popUpPanel.ButtonAnimationClose();
    }
}
