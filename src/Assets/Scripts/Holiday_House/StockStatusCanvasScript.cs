/*
 * Shows a warning image for each stock that falls short of what the chosen menu needs, and shows
 * the gas image when gas is out.
 */
using UnityEngine;

public class StockStatusCanvasScript : MonoBehaviour
{
    public GameObject[] stockImages;
    public GameObject gasImage;

    public void SetStockStatus(BaksoStock[] stocks, MenuMakananData currChosenMenu, bool isGasOut)
    {
        for (int i = 0; i < stocks.Length; i++)
        {
            // An image is shown when the current amount is below the menu's need for that type, so
            // 2 in stock against a need of 3 shows it; stockImages must have at least as many
            // entries as stocks.
            stockImages[i].SetActive(!(stocks[i].currStockAmount >= currChosenMenu.GetStockAmount(stocks[i].type)));
        }
        gasImage.SetActive(isGasOut);
    }
}
