using UnityEngine;
using UnityEngine.Events;

public class UpgradeItemSystem : MonoBehaviour
{
    public UpgradeItemEvent[] upgradeItemList;
    int index;

    /// <summary>
    /// Upgradein item yg diset di editor
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="active"></param>
    /// <returns>gameobject item terupgrade</returns>
    public GameObject UpgradeItem(string itemId, bool active)
    {
        GameObject itemUpgrade = null;
        index = 0;
        foreach (UpgradeItemEvent itemEvent in upgradeItemList)
        {
            if (itemEvent.itemID == itemId)
            {
                itemEvent.onItemUpgraded?.Invoke();
                if (upgradeItemList[index].itemUpgradeObject != null)
                {
                    itemUpgrade = upgradeItemList[index].itemUpgradeObject;
                    itemUpgrade.SetActive(active);
                }
                break;
            }
            else
                index++;
        }
        return itemUpgrade;
    }

    /// <summary>
    /// Upgrade item yg ada di array nya nanti di hide yg object setelah nya jd keactive
    /// </summary>
    /// <param name="itemId"></param>
    public void UpgradeItemSequence(string itemId)
    {
        index = 0;
        int nextIndex = 0;
        //Deactive all object
        foreach (UpgradeItemEvent itemEvent in upgradeItemList)
        {
            if (itemEvent.itemUpgradeObject != null)
                itemEvent.itemUpgradeObject.SetActive(false);
        }
        foreach (UpgradeItemEvent itemEvent in upgradeItemList)
        {
            if (itemEvent.itemID == itemId)
            {
                //Active item berikut sequencenya
                nextIndex = index + 1;
                if ((nextIndex < upgradeItemList.Length) && (upgradeItemList[nextIndex].itemUpgradeObject != null))
                {
                    upgradeItemList[nextIndex].itemUpgradeObject.SetActive(true);
                }
                break;
            }
            else
                index++;
        }
    }
}
