/*
 * Asset holding one casino reward: its item data, optional sprite and win chance.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Reward Data", menuName = "IxraTro Studio/Reward Data")]
public class RewardData : ScriptableObject
{
    public CasinoItemData casinoItemData;
    [HideInInspector]
    public RewardEnum rewardEnum;
    [Header("Leave null for pickablescript UiPicture use")]
    public Sprite spriteReward;
    [Header("Pastikan total reward chance itu 100%")]
    public float winningChanceValue;
    /// <summary>
    /// Editor validation sets rewardEnum from the concrete type of casinoItemData. Object data maps
    /// to Item, and money data maps by currency. Any other data, or a currency not listed, keeps
    /// the previous value.
    /// </summary>
    void OnValidate()
    {
        if(casinoItemData as CasinoObjectData != null)
        {
            rewardEnum = RewardEnum.Item;
        }
        else if(casinoItemData is CasinoMoneyData moneyData)
        {
            switch(moneyData.CurrencyType)
            {
                case (MoneyType.Normal):
                    rewardEnum = RewardEnum.Lp;
                    break;
                case (MoneyType.SpecialToken):
                    rewardEnum = RewardEnum.Sp;
                    break;
                case (MoneyType.Gold):
                    rewardEnum = RewardEnum.Gold;
                    break;
            }
        }
    }
}
