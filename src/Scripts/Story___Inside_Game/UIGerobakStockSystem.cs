/*
 * Builds one stock row per gerobak stock when the scene starts, runs the shared restock buttons
 * that buy stock, and draws gas in two fill-bar tiers. Each row and CheckRestockButtonShow
 * subscribe to their stock's change event, so later stock changes update the text and the button
 * visibility without polling. The gerobak's onStockHabis event can also show the buttons.
 * RestockBahan charges the price keyed by the amount, then adds that amount to every stock. Gas
 * bars follow the gerobak's current and max gas events.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UIGerobakStockSystem : MonoBehaviour
{
    public UIStockGerobakPrefab stockGerobakPrefab;
    public Transform parentSpawnStock;

    [Header("Restock Button")]
    public GameObject restockSmallParent;
    public GameObject restockBigParent;
    public GameObject restockAdsParent;
    public TextMeshProUGUI refillTextSmall;
    public TextMeshProUGUI refillTextBig;
    public AdType adType;
    /// <summary>
    /// Price per restock amount. RestockBahan and the two labels index this with 25 and 100, so any
    /// other key throws KeyNotFoundException.
    /// </summary>
    private Dictionary<int, float> _refillStockPrice = new Dictionary<int, float>(){
        {25, 150000f},
        {100, 600000f}
    };

    [Header("Gas")]
    public Image fillBarBGTier1;
    public Image fillBarTier1;
    public Image fillBarTier2;

    // Start is called before the first frame update
    void Start()
    {
        BaksoStock[] stocks =  SceneInstance<GameManager>.Instance.gerobak.baksoStocks;

        // Starts true and turns false if any single stock is at or above its max, even when other
        // stocks are not full.
        bool isShowRestockButton = true;

        foreach (BaksoStock stock in stocks) {
            UIStockGerobakPrefab item = Instantiate(stockGerobakPrefab, parentSpawnStock);
            // The per-row restock button stays hidden; restocking goes through the shared small
            // and big buttons instead.
            item.restockButton.SetActive(false);
            item.stockImage.sprite = SceneInstance<GameManager>.Instance.gerobak.GetStockImage(stock.type);
            item.SetCurrentStock(stock.currStockAmount, stock.maxStock);
            stock.OnCurrentStockChange.AddListener(item.SetCurrentStock);
            // Each stock re-checks the shared buttons using only its own values, so the stock that
            // changed last decides whether they show.
            stock.OnCurrentStockChange.AddListener(CheckRestockButtonShow);

            if (stock.currStockAmount >= stock.maxStock) {
                isShowRestockButton = false;
            }
        }

        SceneInstance<GameManager>.Instance.gerobak.onStockHabis += ShowRestockButton;

        SceneInstance<GameManager>.Instance.gerobak.onCurrentGasChange.AddListener(UpdateGas);
        // Called once right away so the bars show the current value before the first change event
        // arrives.
        UpdateGas(SceneInstance<GameManager>.Instance.gerobak.currGasAmount);
        SceneInstance<GameManager>.Instance.gerobak.onMaxGasChange.AddListener(UpdateGasMax);
        UpdateGasMax(SceneInstance<GameManager>.Instance.gerobak.maxGasAmount);

        refillTextSmall.text = "Lp" + TextFormat.CurrencyDigit(_refillStockPrice[25]);
        refillTextBig.text = "Lp" + TextFormat.CurrencyDigit(_refillStockPrice[100]);
        restockSmallParent.SetActive(isShowRestockButton);
        restockBigParent.SetActive(isShowRestockButton);
        // The ad restock option is hidden here and nothing in this class shows it again.
        restockAdsParent.SetActive(false);
    }

    /// <summary>
    /// val is both the price key and the amount added. For example, val 25 costs 150000 and adds 25
    /// to every stock. The amount is added without checking maxStock here.
    /// </summary>
    public void RestockBahan(int val) {
        if (SceneInstance<GameManager>.Instance.Money >= _refillStockPrice[val]) {
            Singleton<AudioManager>.Instance.PlaySFX("cash");
            SceneInstance<GameManager>.Instance.Money -= _refillStockPrice[val];

            foreach (var item in SceneInstance<GameManager>.Instance.gerobak.baksoStocks)
            {
                item.currStockAmount += val;
                // Called once per stock, after that stock's amount has already been raised.
                SceneInstance<GameManager>.Instance.gerobak.StockMasukSuccess(item);
            }
        } 
        else {
            Singleton<AudioManager>.Instance.PlaySFX("duck");
            PopupTextData textData = new PopupTextData(TEXT_NO_MONEY, null);
            Singleton<PopupTextManager>.Instance.AddTextToQueue(textData, "Left Popup Text", PopupTextManager.BackgroundTemplate.None);
        }
    }

    private static readonly string[] TEXT_NO_MONEY = {"Not enough money", "Duit tidak cukup"};

    public void CheckRestockButtonShow(float curr, float max) {
        // While the tutorial runs the buttons stay hidden whatever the stock level.
        if (curr >= max || SceneInstance<GameManager>.Instance.isInTutorial) {
            restockSmallParent.SetActive(false);
            restockBigParent.SetActive(false);
        }
        else {
            restockSmallParent.SetActive(true);
            restockBigParent.SetActive(true);
        }
    }

    /// <summary>
    /// Subscribed to the gerobak's onStockHabis; shows both buttons unless the tutorial is running.
    /// </summary>
    private void ShowRestockButton() {
        if (SceneInstance<GameManager>.Instance.isInTutorial) {
            restockSmallParent.SetActive(false);
            restockBigParent.SetActive(false);
        }
        else {
            restockSmallParent.SetActive(true);
            restockBigParent.SetActive(true);
        }
    }

    /// <summary>
    /// Tier 1 covers 0-500 and tier 2 covers the next 500. For example, curr 750 gives tier1 1 and
    /// tier2 (750-500)/500 = 0.5, while curr 300 gives tier1 0.6 and tier2 0.
    /// </summary>
    public void UpdateGas(float curr) {
        if (curr > 500f) {
            fillBarTier2.fillAmount = (curr - 500f) / 500f;
            fillBarTier1.fillAmount = 1f;
        }
        else {
            fillBarTier2.fillAmount = 0f;
            fillBarTier1.fillAmount = curr / 500f;
        }
    }
    
    public void UpdateGasMax(float max) {
        // The tier-1 background length follows max gas, e.g. max 250 fills half of it.
        fillBarBGTier1.fillAmount = max / 500f;
    }
}
