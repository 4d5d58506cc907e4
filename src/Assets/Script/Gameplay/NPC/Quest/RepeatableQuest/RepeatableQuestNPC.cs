/*
 * An NPC picks one entry from its quest list, asks the player to hand over some number of one
 * item, and pays a reward once enough have been delivered. RequestRandomItem or SetRequestedItem
 * set the active index and progress, then SetInteraction rebuilds the give-item target, request
 * text, progress counter and icon, and switches between request mode and claim mode. GivenItem
 * counts each delivery and flips to claim mode when the count reaches the requested amount.
 * ClaimReward grants Lp (Money), Sp (SpecialToken), Gold or a spawned prefab, queues a popup and a
 * sound, then starts a new random request. The index and count are public so a save system can
 * read and restore them.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;
using UnityEngine.UI;

public class RepeatableQuestNPC : MonoBehaviour
{
    /// <summary>
    /// Pool of possible requests. It must hold at least one entry, because every method indexes it
    /// with currRequestedIdx.
    /// </summary>
    public RandomRepeatableQuest[] repeatableQuestItems;

    /// <summary>
    /// Index into repeatableQuestItems for the active request. SetRequestedItem can set any value,
    /// so a restored index must be within the array.
    /// </summary>
    public int currRequestedIdx;
    /// <summary>
    /// Items delivered so far. GivenItem stops counting at requestedAmount, but SetRequestedItem
    /// can restore any value, and a value at or above the quota opens claim mode.
    /// </summary>
    public int currGivenItemAmount;

    public Transform itemRewardSpawnPoint;
    public TextMeshProUGUILanguage textRequestItem;
    public GameObject textClaimReward;
    public TextMeshProUGUILanguage questDescText;
    public TMPro.TextMeshProUGUI questProgressText;
    public Image questItemIcon;
    public GenericGiveItemScript giveItem;
    public GameObject triggerClaimReward;

    /// <summary>
    /// Index 0 pairs with the itemNameEn texts and index 1 with itemNameId in SetStringText.
    /// %reward% is replaced by the reward label built in SetInteraction.
    /// </summary>
    [Header("UI")]
    public string[] requestItemText = new string[2] {
        "HERE'S YOUR REWARD %reward%",
        "NI HADIAH LU %reward%"
    };

    public string[] POP_UP_TEXT_PROGRESS = new string[2]
{
        "NICE, MORE",
        "MANTAB, LANJUT"
};

    /// <summary>
    /// Shown unchanged for item rewards; it has no %reward% placeholder.
    /// </summary>
    public string[] POP_UP_TEXT_CLAIM_REWARD_ITEM = new string[2]
    {
        "HERE'S YOUR REWARD ITEM",
        "NI HADIAH LU"
    };

    /// <summary>
    /// %reward% becomes the currency prefix plus the amount. For example, Gold with rewardValue 50
    /// gives "HERE'S YOUR REWARD Gold 50".
    /// </summary>
    [Header("Banyak money nya masukin %reward%")]
    public string[] POP_UP_TEXT_CLAIM_REWARD_MONEY = new string[2]
{
        "HERE'S YOUR REWARD %reward%",
        "NI HADIAH LU %reward%"
};

    [Header("Pop Up")]
    public NPCIconData npcIcon;

    void Start()
    {
        RequestRandomItem();
    }

    public void RequestRandomItem()
    {
        // The int overload of Random.Range excludes the maximum, so three quests yield index 0, 1
        // or 2. A claim can draw the same quest again.
        currRequestedIdx = UnityEngine.Random.Range(0, repeatableQuestItems.Length);
        // Progress starts over for every new request.
        currGivenItemAmount = 0;
        SetInteraction();
    }

    public void SetRequestedItem(int currRequestedIdx, int currGivenItemAmount)
    {
        this.currRequestedIdx = currRequestedIdx;
        this.currGivenItemAmount = currGivenItemAmount;
        SetInteraction();
    }

    private void SetInteraction()
    {
        // Selects claim mode once the quota is met. With requestedAmount 5 and 5 given, giving is
        // disabled and the claim trigger is shown. A requestedAmount of 0 opens claim mode at
        // once.
        bool isMaxProgress = currGivenItemAmount >= repeatableQuestItems[currRequestedIdx].requestedAmount;
        giveItem.isInteractable = !isMaxProgress;
        // The give interaction accepts only the single item the current quest asks for.
        giveItem.buildItems = new BuildSystem.BuildItem[] { repeatableQuestItems[currRequestedIdx].requestedItem };

        // The request text names the reward by type. Currency types get a prefix and the amount.
        // Item rewards read the names from the prefab's PickablesScript, so that component must be
        // on objectPrefab.
        if (repeatableQuestItems[currRequestedIdx].rewardEnum == RewardEnum.Lp)
        {
            textRequestItem.SetStringText(
                requestItemText[0].Replace("%reward%", "Lp " + repeatableQuestItems[currRequestedIdx].rewardValue.ToString()),
                requestItemText[1].Replace("%reward%", "Lp " + repeatableQuestItems[currRequestedIdx].rewardValue.ToString())
                );
        }
        else if (repeatableQuestItems[currRequestedIdx].rewardEnum == RewardEnum.Sp)
        {
            textRequestItem.SetStringText(
                requestItemText[0].Replace("%reward%", "Sp " + repeatableQuestItems[currRequestedIdx].rewardValue.ToString()),
                requestItemText[1].Replace("%reward%", "Sp " + repeatableQuestItems[currRequestedIdx].rewardValue.ToString())
                );
        }
        else if (repeatableQuestItems[currRequestedIdx].rewardEnum == RewardEnum.Gold)
        {
            textRequestItem.SetStringText(
                requestItemText[0].Replace("%reward%", "Gold " + repeatableQuestItems[currRequestedIdx].rewardValue.ToString()),
                requestItemText[1].Replace("%reward%", "Gold " + repeatableQuestItems[currRequestedIdx].rewardValue.ToString())
                );
        }
        else if (repeatableQuestItems[currRequestedIdx].rewardEnum == RewardEnum.Item)
        {
            textRequestItem.SetStringText(
                requestItemText[0].Replace("%reward%", repeatableQuestItems[currRequestedIdx].objectPrefab.GetComponent<PickablesScript>().itemToPlace.itemNameEn),
                requestItemText[1].Replace("%reward%", repeatableQuestItems[currRequestedIdx].objectPrefab.GetComponent<PickablesScript>().itemToPlace.itemNameId)
                );
        }

        // The request text and the claim text and trigger are mutually exclusive, and
        // isMaxProgress decides which set is visible.
        textRequestItem.gameObject.SetActive(!isMaxProgress);
        textClaimReward.SetActive(isMaxProgress);
        triggerClaimReward.SetActive(isMaxProgress);
        GameManager.Instance.playerScript.PlayerInteractScript.ClearTriggerEvent(null);

        questDescText.SetStringText(
            repeatableQuestItems[currRequestedIdx].requestedItem.itemNameEn,
            repeatableQuestItems[currRequestedIdx].requestedItem.itemNameId
            );
        // Shown as "given / required", for example "2 / 5".
        questProgressText.text =  currGivenItemAmount.ToString() + " / " + repeatableQuestItems[currRequestedIdx].requestedAmount.ToString();
        questItemIcon.sprite = repeatableQuestItems[currRequestedIdx].requestedItem.UiPicture;
    }

    public void ClaimReward()
    {
        // Calls made before the quota is met do nothing, and nothing is granted or reset.
        if (currGivenItemAmount >= repeatableQuestItems[currRequestedIdx].requestedAmount)
        {
            if (repeatableQuestItems[currRequestedIdx].rewardEnum == RewardEnum.Lp)
            {
                // Lp rewards are added to GameManager.Money.
                GameManager.Instance.Money += repeatableQuestItems[currRequestedIdx].rewardValue;
                PopupTextData data = new PopupTextData(
                    new string[2] {
                            POP_UP_TEXT_CLAIM_REWARD_MONEY[0].Replace(
                                "%reward%",
                                "Lp " + repeatableQuestItems[currRequestedIdx].rewardValue.ToString()
                                ),
                            POP_UP_TEXT_CLAIM_REWARD_MONEY[1].Replace(
                                "%reward%",
                                "Lp " + repeatableQuestItems[currRequestedIdx].rewardValue.ToString()
                                )
                    }
                    , npcIcon.iconNPC
                    );
                PopupTextManager.Instance.AddTextToQueue(data);

                AudioManager.Instance.PlaySFX("receiveMoney");
            }
            else if (repeatableQuestItems[currRequestedIdx].rewardEnum == RewardEnum.Sp)
            {
                GameManager.Instance.SpecialToken += repeatableQuestItems[currRequestedIdx].rewardValue;

                PopupTextData data = new PopupTextData(
                    new string[2] {
                            POP_UP_TEXT_CLAIM_REWARD_MONEY[0].Replace(
                                "%reward%",
                                 "Sp " + repeatableQuestItems[currRequestedIdx].rewardValue.ToString()
                                ),
                            POP_UP_TEXT_CLAIM_REWARD_MONEY[1].Replace(
                                "%reward%",
                                "Sp " + repeatableQuestItems[currRequestedIdx].rewardValue.ToString()
                                )
                    }
                    , npcIcon.iconNPC
                    );
                PopupTextManager.Instance.AddTextToQueue(data);

                AudioManager.Instance.PlaySFX("receiveMoney");
            }
            else if (repeatableQuestItems[currRequestedIdx].rewardEnum == RewardEnum.Gold)
            {
                GameManager.Instance.Gold += repeatableQuestItems[currRequestedIdx].rewardValue;
                PopupTextData data = new PopupTextData(
                    new string[2] {
                            POP_UP_TEXT_CLAIM_REWARD_MONEY[0].Replace(
                                "%reward%",
                                "Gold " + repeatableQuestItems[currRequestedIdx].rewardValue.ToString()
                                ),
                            POP_UP_TEXT_CLAIM_REWARD_MONEY[1].Replace(
                                "%reward%",
                                "Gold " + repeatableQuestItems[currRequestedIdx].rewardValue.ToString()
                                )
                    }
                    , npcIcon.iconNPC
                    );
                PopupTextManager.Instance.AddTextToQueue(data);

                AudioManager.Instance.PlaySFX("receiveMoney");
            }
            else if (repeatableQuestItems[currRequestedIdx].rewardEnum == RewardEnum.Item)
            {
                // The reward prefab appears at the spawn point's position and rotation, then moves
                // under the shared pickable-items parent.
                GameObject spawnedItem = Instantiate(
                    repeatableQuestItems[currRequestedIdx].objectPrefab,
                    itemRewardSpawnPoint.position,
                    itemRewardSpawnPoint.rotation
                    );
                spawnedItem.transform.parent = GameManager.Instance.pickableItemsParent;

                PopupTextData data = new PopupTextData(
                    POP_UP_TEXT_CLAIM_REWARD_ITEM
                    , npcIcon.iconNPC
                    );
                PopupTextManager.Instance.AddTextToQueue(data);

                AudioManager.Instance.PlaySFX("drama2");
            }

            // Starts the next request, which resets progress to zero and rebuilds the UI through
            // SetInteraction.
            RequestRandomItem();
        }
    }

    public void GivenItem(GameObject item)
    {
        // Deliveries past the quota are ignored. In that case the held object is not released
        // either.
        if (currGivenItemAmount < repeatableQuestItems[currRequestedIdx].requestedAmount)
        {
            currGivenItemAmount++;
            questProgressText.text = currGivenItemAmount.ToString() + " / " + repeatableQuestItems[currRequestedIdx].requestedAmount.ToString();
            // The player's held object is released only after a delivery has been counted.
            GameManager.Instance.playerScript.ReleaseHeldObj("");

            // Switches to claim mode in place, with the same toggles SetInteraction applies when
            // isMaxProgress is true.
            if (currGivenItemAmount >= repeatableQuestItems[currRequestedIdx].requestedAmount)
            {
                giveItem.isInteractable = false;
                textRequestItem.gameObject.SetActive(false);
                textClaimReward.SetActive(true);
                triggerClaimReward.SetActive(true);
            }
        }
    }
}

/// <summary>
/// Serializable so each quest entry can be edited inline in the NPC's Inspector array.
/// </summary>
[System.Serializable]
public class RandomRepeatableQuest
{
    [Header("Jangan lupa di prefab pickables nya kasi entity enum Giveable Item")]
    public BuildSystem.BuildItem requestedItem;
    /// <summary>
    /// The number of requestedItem the player must deliver. GivenItem and SetInteraction compare
    /// against this field.
    /// </summary>
    public int requestedAmount;
    public int requestedAmountMobile;
    [Header("Reward")]
    public RewardEnum rewardEnum;
    /// <summary>
    /// Used only for Item rewards, both for the request text names and as the object spawned on
    /// claim.
    /// </summary>
    public GameObject objectPrefab;
    /// <summary>
    /// The amount added to Money, SpecialToken or Gold, and also shown in the request and popup
    /// texts.
    /// </summary>
    public int rewardValue;
    public int rewardValueMobile;
}
