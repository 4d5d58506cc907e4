/*
 * Fills one gacha reward card with a background, the reward image and a rarity label, and turns on
 * the particle effects for that rarity tier. SetGachaUI can be called again on the same card for
 * each reveal, so it first switches every effect off and then enables only the effects for the new
 * tier.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GachaUIPrefab : MonoBehaviour
{
    [SerializeField] private Image _BG;
    [SerializeField] private Image gachaImage;
    [SerializeField] private GameObject particleEffectLegendary;
    [SerializeField] private GameObject particleEffectEpic;
    [SerializeField] private GameObject particleEffectRare;
    [SerializeField] private GameObject particleEffectFront;
    [SerializeField] private GameObject particleEffectFrontLegendary;

    [SerializeField] private TextMeshProUGUI textRarity;
    public void SetGachaUI(Sprite BG, Sprite image, RewardType type)
    {
        // Every effect is cleared first so that a card reused after a Legendary or Epic reveal
        // does not keep that tier's particles on a lower tier.
        particleEffectLegendary.SetActive(false);
        particleEffectEpic.SetActive(false);
        particleEffectRare.SetActive(false);
        particleEffectFront.SetActive(false);
        particleEffectFrontLegendary.SetActive(false);

        _BG.sprite = BG;
        gachaImage.sprite = image;
        // Legendary uses its own front effect, while Epic and High share particleEffectFront. High
        // is labelled "RARE", and Medium and Low get a label but no particles.
        if(type == RewardType.Legendary)
        {
            textRarity.text = "LEGENDARY";
            particleEffectLegendary.SetActive(true);
            particleEffectFrontLegendary.SetActive(true);
        }
        else if(type == RewardType.Epic)
        {
            textRarity.text = "EPIC";
            particleEffectFront.SetActive(true);
            particleEffectEpic.SetActive(true);
        }
        else if(type == RewardType.High)
        {
            textRarity.text = "RARE";
            particleEffectFront.SetActive(true);
            particleEffectRare.SetActive(true);
        }
        else if(type == RewardType.Medium)
        {
            textRarity.text = "UNCOMMON";
        }
        else if(type == RewardType.Low)
        {
            textRarity.text = "COMMON";
        }
    }
}
