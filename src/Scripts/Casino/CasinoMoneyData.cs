/*
 * Casino prize asset whose GetReward adds MoneyReward in CurrencyType through the GameManager,
 * which must exist; Lp, Money and Coin all resolve to Normal.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Casino Money Data", menuName = "IxraTro Studio/Casino Money Data")]
public class CasinoMoneyData : CasinoItemData
{
    public float MoneyReward;
    public MoneyType CurrencyType;

    public override void GetReward()
    {
        base.GetReward();
        SceneInstance<GameManager>.Instance.AddCurrencyBasedOnType(CurrencyType, MoneyReward);
    }

    public override CasinoType GetCasinoType()
    {
        return CasinoType.Money;
    }
}
