/*
 * Pays the player for a recycled item and queues an NPC popup that announces the payment. With an
 * item, the payout is its price scaled by recycleMoneyReturnPercent, paid in the item's currency
 * type; without one, a flat amount goes into Money.
 */
using UnityEngine;

public class RecycleSceneInstance : SceneInstance<RecycleSceneInstance>
{
    [Header("Tempat Sampah dan Recycle")]
    public float becomeTrashDuration;
    public float sellDuration;
    /// <summary>
    /// Read as a 0–100 percentage, since RecycleItem divides it by 100.
    /// </summary>
    public float recycleMoneyReturnPercent;

    public NPCIconData dataIcon;

    public void RecycleItem(ShopItemObject shopItem = null)
    {
        if (shopItem != null)
        {
            // For example, a Price of 2000 at 25 percent pays 2000 * 0.25 = 500.
            var sellPrice = shopItem.Price * (recycleMoneyReturnPercent / 100);
            SceneInstance<GameManager>.Instance.AddCurrencyBasedOnType(shopItem.MoneyType, sellPrice);
            // The array holds the same message in English and Indonesian.
            PopupTextData popupdata = new(
                new string[2] {
                    "I'll buy this for " + SceneInstance<GameManager>.Instance.GetCurrencyPopUpText(shopItem.MoneyType) + TextFormat.CurrencyDigit(sellPrice),
                    "Aku beli ini sebesar " + SceneInstance<GameManager>.Instance.GetCurrencyPopUpText(shopItem.MoneyType) + TextFormat.CurrencyDigit(sellPrice)
                   }, dataIcon.iconNPC, 4f);
            PopupTextManager.Instance.AddTextToQueue(popupdata, default, PopupTextManager.BackgroundTemplate.None);
        }
        else
        {
            // This fixed amount is added directly to Money rather than through
            // AddCurrencyBasedOnType, and matches the sum named in the popup text.
            SceneInstance<GameManager>.Instance.Money += 1000;
            PopupTextData popupdata = new(
               new string[2] {
                    "This doesn't seem to have any value, but I'll give you Lp1.000!",
                    "Ini kayaknya tidak berharga, tapi aku kasih kamu Lp1.000!"
               }, dataIcon.iconNPC, 4f);
            PopupTextManager.Instance.AddTextToQueue(popupdata, default, PopupTextManager.BackgroundTemplate.None);
        }
    }
}
