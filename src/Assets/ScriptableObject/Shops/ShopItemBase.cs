/*
 * Abstract asset base for a shop item that holds its ID, currency type and base price, exposes a
 * computed Price, and validates a purchase attempt. CheckPurchase reads the buyer's money from its
 * first argument and compares it with Price through CheckPurchasedMoney. Subclasses supply
 * IsEquipped and may override UseItem and OnPurchased.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "Shop Item", menuName = "IxraTro Studio/Shop Item Base")]
public abstract class ShopItemBase :ScriptableObject
{
    [Header("Mandatory")]
    [SerializeField]protected string _itemID = "";
    [SerializeField]protected MoneyType _moneyType;
    [SerializeField]protected float _price;
    
    [Header("Do not fill if there are no differences between PC vs Mobile")]
    public PricePlatform Prices;
    [Serializable]
    public class PricePlatform
    {
        public float priceMobile;
        public float pricePC;
    }
    public abstract bool IsEquipped();
    public virtual string ItemID => _itemID;
    public  MoneyType MoneyType => _moneyType;
    public virtual float Price
    {
        get
        {
            float finalPrice = _price;
            
            if (Prices.priceMobile != 0)
            {
                finalPrice = Prices.pricePC;
            }
            else
            {
                // The base price is scaled by the GameManager multiplier, so 100 with 0.8 gives
                // 80. A GameManager scene instance must exist whenever Price is read.
                finalPrice = _price*SceneInstance<GameManager>.Instance.moneyPercentagePC;
            }
            
            return finalPrice;
        }
    }
    
    public virtual void UseItem()
    {
        
    }

    private bool CheckPurchasedMoney(float val)
    {
        double finalPrice = Price;
            
        if (Prices.priceMobile != 0)
        {
            finalPrice = Prices.pricePC;
        }

        return val >= finalPrice;
    }

    /// <summary>
    /// Returns code -99 for a null argument array, -3 when the money is short, and 1 otherwise. An
    /// empty array skips the money check and succeeds.
    /// </summary>
    public virtual bool CheckPurchase(out int code, params object[] parameter)
    {
        if (parameter == null)
        {
            code = -99;
            return false;
        }
        

        if (parameter.Length >= 1)
        {
            // The first argument must be a boxed float, because unboxing a boxed int or double
            // here throws InvalidCastException.
            float money = (float)parameter[0];
            if (!CheckPurchasedMoney(money))
            {
                code = -3;
                return false;
            }
        }
        

        code = 1;
        return true;
    }

    public virtual void OnPurchased()
    {
    }
}
