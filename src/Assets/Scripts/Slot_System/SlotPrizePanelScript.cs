using System;
using UnityEngine;
using UnityEngine.UI;

public class SlotPrizePanelScript : MonoBehaviour
{
    public AnimationOpenClose popUpPanel;
    public AnimationOpenClose bgPopUpPanel;
    public PrizeDisplay topPrize;
    public Transform otherPrizeParent;
    [Space]
    public GameObject prizeDisplayPrefab;

    /// <summary>
    /// Use this to instantiate Prize Display. [0] Top Reward Prize Display, [1.., ...] Other Rewards Prize Display
    /// </summary>
    /// <param name="rewardList"></param>
    public void Instantiate(SlotReward[] rewardList)
    {
        // Array.Sort reorders the caller's array in place. Ascending spawnRate puts the rarest
        // reward in topPrize, and at least one reward is required.
        Array.Sort(rewardList, (x, y) => x.spawnRate.CompareTo(y.spawnRate));
        topPrize.AssignReward(rewardList[0]);
        // Each remaining reward gets its own spawned display, starting from index 1.
        for (int i = 1; i < rewardList.Length; i++)
        {
            PrizeDisplay prizeDisplay = Instantiate(prizeDisplayPrefab, otherPrizeParent.position, otherPrizeParent.rotation, otherPrizeParent).GetComponent<PrizeDisplay>();
            prizeDisplay.AssignReward(rewardList[i]);
        }
    }

    /// <summary>
    /// If <c>true</c> will play popUp. (set scale only)
    /// </summary>
    /// <param name="isOpen"></param>
    public void OpenPanel(bool isOpen)
    {
        if (isOpen)
        {
            popUpPanel.ButtonAnimationOpen();
            bgPopUpPanel.ButtonAnimationOpen();
        }
        else
        {
            popUpPanel.ButtonAnimationClose();
            bgPopUpPanel.ButtonAnimationClose();
        }
    }
}
