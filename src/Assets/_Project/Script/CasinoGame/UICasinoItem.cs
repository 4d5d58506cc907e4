/*
 * Drives one pickable casino item. It shows either a money face or a PC image depending on
 * CasinoType, starts hidden behind backsideItem, and reveals itself when chosen. Initialize must
 * run first, because it caches the Image that EnableButtons toggles and clears every money tier.
 * SetMoneyImage only turns tiers on, so that reset is what keeps an item from showing tiers left
 * over from an earlier setup. OnChoose fires before the reveal.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UICasinoItem : MonoBehaviour
{
    [SerializeField] private Image backgroundImage;
    [SerializeField] private GameObject backsideItem;
    [SerializeField] private GameObject _sparkle;

    [Header("Money")]
    [SerializeField] GameObject moneyItemParent;
    [SerializeField] GameObject smallMoneyParent;
    [SerializeField] GameObject mediumMoneyParent;
    [SerializeField] GameObject highMoneyParent;
    [SerializeField] TextMeshProUGUI moneyText;
    [SerializeField] GameObject loseMoneyParent;

    [Header("Currency")]
    public Image[] currencyImage;
    public Sprite currencyTypeSpecialToken;
    public Sprite currencyTypeGold;

    [Header("PC")]
    [SerializeField] GameObject pcItemParent;
    [SerializeField] Image pcImage;


    public UnityAction OnChoose;
    public UnityAction OnFinish;


    private Image _imageBtn;


    public void Initialize()
    {
        _imageBtn = GetComponent<Image>();
        // The Image on this object serves as the click target, so with it disabled the item stops
        // taking clicks until EnableButtons(true).
        _imageBtn.enabled = false;

        smallMoneyParent.SetActive(false);
        mediumMoneyParent.SetActive(false);
        highMoneyParent.SetActive(false);
        loseMoneyParent.SetActive(false);

    }

    public void SetCasinoType(CasinoType casinoType)
    {
        bool isMoney = (casinoType == CasinoType.Money);

        moneyItemParent.SetActive(isMoney);
        pcItemParent.SetActive(!isMoney);
    }

    public void SetBackgroundImage(Sprite img) => backgroundImage.sprite = img;

    public void SetSparkle(bool state)
    {
        _sparkle.SetActive(state);
    }

    public void HideItem(bool state = true)
    {
        backsideItem.SetActive(state);
    }

    public void ChooseThisCasinoItem()
    {
        OnChoose?.Invoke();
        HideItem(false);
    }

    public void EnableButtons(bool state)
    {
        _imageBtn.enabled = state;
    }

    public void SetMoneyImage(RewardType type, MoneyType moneyType = MoneyType.Normal)
    {


        // Normal leaves the currency sprites as they are; the other two types swap the sprite of
        // every currencyImage.
        if(moneyType == MoneyType.SpecialToken)
        {
            foreach(Image item in currencyImage)
            {
                item.sprite = currencyTypeSpecialToken;
            }
        }
        else if (moneyType == MoneyType.Gold)
        {
            foreach (Image item in currencyImage)
            {
                item.sprite = currencyTypeGold;
            }
        }

        

        // Tiers stack. High shows small, medium and high; Medium shows small and medium; any other
        // non-Dangerous type shows only small. Dangerous shows only the lose object.
        if (type != RewardType.Dangerous)
        {
            smallMoneyParent.SetActive(true);
            if (type == RewardType.High)
            {
                mediumMoneyParent.SetActive(true);
                highMoneyParent.SetActive(true);
            }
            else if (type == RewardType.Medium)
            {
                mediumMoneyParent.SetActive(true);
            }
            loseMoneyParent.SetActive(false);
        }
            
        else
            loseMoneyParent.SetActive(true);
    }

    public void SetMoneyText(float val, MoneyType moneyType = MoneyType.Normal)
    {
        // Normal uses the "Lp" prefix. Gold uses "Gold " with a space as a prefix, unlike
        // SlotIcon's suffix form.
        if(moneyType == MoneyType.Normal)
        {
            moneyText.text = "Lp" + TextFormat.CurrencyDigit(val);
        }
        else if(moneyType == MoneyType.SpecialToken)
        {
            moneyText.text = "Sp" + TextFormat.CurrencyDigit(val);
        }
        else if (moneyType == MoneyType.Gold)
        {
            moneyText.text = "Gold " + TextFormat.CurrencyDigit(val);
        }

    }

    public void SetPCImage(Sprite img)
    {
        pcImage.sprite = img;
    }
}
