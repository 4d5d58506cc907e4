/*
 * Stock row that shows current over max as formatted numbers and turns the text red once current
 * reaches or passes max, white otherwise.
 */
using UnityEngine;
using TMPro;

public class UIStockGerobakPrefab : UIStockMakananPrefab
{
    public GameObject restockButton;

    public void SetCurrentStock(float val, float maxVal) {
        stockText.text = TextFormat.CurrencyDigit(val) + " / " + TextFormat.CurrencyDigit(maxVal);

        if (val >= maxVal) {
            stockText.color = new Color32(255, 43, 43, 255);
        }
        else {
            stockText.color = Color.white;
        }
    }
}
