/*
 * Copies each NPC's request index and progress into OfflineDataManager and back, matching by
 * position in the NPCs array. Saving replaces the stored list. Loading restores NPC i from entry i
 * and gives NPCs past the end of the list a fresh random request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RepeatableQuestNPCSystem : MonoBehaviour
{
    public RepeatableQuestNPC[] NPCs;

    public void SaveRepeatableQuests()
    {
        List<OfflineDataManager.RepeatableQuestData> currList = new List<OfflineDataManager.RepeatableQuestData>();
        // The saved order follows the NPCs array order, so reordering that array pairs restored
        // data with different NPCs.
        for (int i = 0; i < NPCs.Length; i++)
        {
            currList.Add(new OfflineDataManager.RepeatableQuestData(NPCs[i].currRequestedIdx, NPCs[i].currGivenItemAmount));
        }

        OfflineDataManager.Instance.repeatableQuestList = currList;
    }

    public void LoadRepeatableQuests()
    {
        // With no data manager, the NPCs keep whatever request their Start picked.
        if (OfflineDataManager.Instance == null) return;

        var repeatableQuestList = OfflineDataManager.Instance.repeatableQuestList;
        for (int i = 0; i < NPCs.Length; i++)
        {
            // With three NPCs and two saved entries, NPC 2 gets a random request.
            if (i < repeatableQuestList.Count)
            {
                NPCs[i].SetRequestedItem(repeatableQuestList[i].requestedIdx, repeatableQuestList[i].currGivenItemAmount);
            }
            else
            {
                NPCs[i].RequestRandomItem();
            }
        }
    }
}
