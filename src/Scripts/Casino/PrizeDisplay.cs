/*
 * Shows one prize entry: its icon, plus a two-language item name when the reward is an item.
 */
using UnityEngine;

public class PrizeDisplay : MonoBehaviour
{
    public SlotIcon slotIcon;
    public TextMeshProUGUILanguage prizeName;

    public void AssignReward(SlotReward data)
    {
        slotIcon.AssignReward(data);
        if(data.rewardEnum == RewardEnum.Item)
        {
            prizeName.gameObject.SetActive(true);
            // The English and the other-language names both come from the prefab's PickablesScript
            // item data.
            prizeName.SetStringText(new string[]{data.objectPrefab.GetComponent<PickablesScript>().itemToPlace.itemNameEn, data.objectPrefab.GetComponent<PickablesScript>().itemToPlace.itemNameId});
        }
        else
        {
            prizeName.gameObject.SetActive(false);
        }
    }
}
