/*
 * Holds references to one shop card's UI pieces, grouped by area, and updates its stock display.
 * SetStockAmount formats the count, colors it by whether it has reached the online maximum, and
 * toggles the buy button and the out-of-stock panel.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIShopPrefab : MonoBehaviour
{
    #region Button

    public ButtonWithSound buttonShop;

    #endregion

    #region Background

    public Image backgroundImage;

    #endregion

    #region Top

    [Header("Top")] 
    public TextMeshProUGUILanguage shopName;

    public TextMeshProUGUILanguage shopDescription;

    #endregion

    #region Mid

    [Header("Mid")] 
    public Image shopImage;

    public Transform shopImageParent;

    #endregion

    #region Bottom

    [Header("Bottom")] 
    public TextMeshProUGUI currencyText;

    public TextMeshProUGUI priceText;
    public Image currencyImage;

    #endregion

    #region Effect

    [Header("Effect")] 
    public Image promoImage;

    public GameObject particleEffect;


    #endregion

    #region Discount

    [Header("Discount")]
    public GameObject discountParent;
    

    public TextMeshProUGUILanguage discountText;
    public TextMeshProUGUI originalText;

    #endregion

    #region Stock

    [Header("Stock")]
    public TextMeshProUGUI stockText;

    public GameObject outOfStockPanel;
    /// <summary>
    /// Color of the stock text below ShopStock.MAXIMUM_ONLINE_STOCK, while maxStock is used at or
    /// above that limit.
    /// </summary>
    public Color readyStock;
    public Color maxStock;
    #endregion

    public void SetStockAmount(int stockAmount)
    {
        stockText.text = TextFormat.CurrencyDigit( stockAmount);
        if (stockAmount >= ShopStock.MAXIMUM_ONLINE_STOCK)
        {
            stockText.color = maxStock;
        }
        else
        {
            stockText.color = readyStock;
        }

        // Zero or negative stock disables the button component and shows the out-of-stock panel.
        // Any positive count re-enables them, so the method can be called again whenever stock
        // changes.
        if (stockAmount > 0)
        {
            buttonShop.enabled = true;
            outOfStockPanel.SetActive(false);
            return;
        }
        
        buttonShop.enabled = false;
        outOfStockPanel.SetActive(true);
    }
}
