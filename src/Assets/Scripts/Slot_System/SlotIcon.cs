/*
 * Shows one slot reward on an icon: AssignReward stores the reward in itemData and, based on its
 * rewardEnum, shows either a sprite for objects or a formatted currency string for Lp, Sp and
 * Gold. Other code reads itemData back to learn which reward an icon holds, so every branch sets
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SlotIcon : MonoBehaviour
{
    public Image image;
    public TextMeshProUGUI currencyText;
    public SlotReward itemData;
    public Color moneyTextColor;

    public void AssignReward(SlotReward data)
    {
        switch (data.rewardEnum)
        {
            case RewardEnum.Object:
                {
                    itemData = data;
                    image.gameObject.SetActive(true);
                    currencyText.gameObject.SetActive(false);
                    // A reward without its own sprite falls back to the UiPicture of the
                    // PickablesScript on its objectPrefab, so such a reward needs that component
                    // on the prefab.
                    if (data.spriteReward == null)
                    {
                        image.sprite = data.objectPrefab.GetComponent<PickablesScript>().itemToPlace.UiPicture;
                    }
                    else
                    {
                        image.sprite = data.spriteReward;
                    }
                    break;
                }
            case RewardEnum.Lp:
                {
                    itemData = data;
                    image.gameObject.SetActive(false);
                    currencyText.gameObject.SetActive(true);
                    // Lp and Sp put their prefix before the amount, while Gold appends it. Only
                    // this Lp branch sets the text colour, so Sp and Gold keep whatever colour the
                    // text already has.
                    currencyText.text = "Lp" + TextFormat.CurrencyDigit(data.currenctValue);
                    currencyText.color = moneyTextColor;
                    break;
                }
            case RewardEnum.Sp:
                {
                    itemData = data;
                    image.gameObject.SetActive(false);
                    currencyText.gameObject.SetActive(true);
                    currencyText.text = "Sp" + TextFormat.CurrencyDigit(data.currenctValue);
                    break;
                }
            case RewardEnum.Gold:
                {
                    itemData = data;
                    image.gameObject.SetActive(false);
                    currencyText.gameObject.SetActive(true);
                    currencyText.text = TextFormat.CurrencyDigit(data.currenctValue) + "Gold";
                    break;
                }
            // Any other reward kind shows the text object but leaves its string as the previous
            // assignment set it.
            default:
                {
                    itemData = data;
                    image.gameObject.SetActive(false);
                    currencyText.gameObject.SetActive(true);
                    break;
                }
        }

    }
}
