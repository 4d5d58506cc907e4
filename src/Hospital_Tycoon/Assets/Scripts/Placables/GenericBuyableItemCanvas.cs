/*
 * Shows an item's price on a canvas. SetPrice picks a text prefix and a panel sprite from the
 * currency type and formats the amount with TextFormat.CurrencyDigit.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GenericBuyableItemCanvas : MonoBehaviour
{
    public TextMeshProUGUI priceText;

    public Image panelPrice;

    [Header("Panels")]
    public Sprite lpSprite;
    public Sprite spSprite;
    public Sprite goldSprite;
    public Sprite gemSprite;

    /// <summary>
    /// A MoneyType with no branch here leaves the previous text and sprite unchanged. Coin and
    /// SpecialToken prefixes have no space before the amount, while Gold and Gem prefixes do.
    /// </summary>
    public void SetPrice(float price, MoneyType type)
    {
        if (type == MoneyType.Coin)
        {
            priceText.text = $"Lp" + TextFormat.CurrencyDigit(price);
            panelPrice.sprite = lpSprite;
        }
        else if (type == MoneyType.SpecialToken)
        {
            priceText.text = $"Sp" + TextFormat.CurrencyDigit(price);
            panelPrice.sprite = spSprite;
        }
        else if (type == MoneyType.Gold)
        {
            priceText.text = $"Gold " + TextFormat.CurrencyDigit(price);
            panelPrice.sprite = goldSprite;
        }
        else if (type == MoneyType.Gem)
        {
            priceText.text = $"Gem " + TextFormat.CurrencyDigit(price);
            panelPrice.sprite = gemSprite;
        }
    }
}
