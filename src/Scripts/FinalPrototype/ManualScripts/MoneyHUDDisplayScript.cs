/*
 * Shows the player's money, special tokens or gold on the HUD, with one currency visible at a
 * time. Start subscribes to GameManager's change events and fills all three texts once, since
 * events report only later changes. AnimOpen chooses which currency to show, refreshes all values
 * and plays the open animation.
 */
using UnityEngine;
using TMPro;

public class MoneyHUDDisplayScript : MonoBehaviour
{
    public GameObject moneyDisplay;
    public TextMeshProUGUI moneyText;

    public GameObject tokenDisplay;
    public TextMeshProUGUI tokenText;

    public GameObject goldDisplay;
    public TextMeshProUGUI goldText;

    public AnimationOpenClose anim;

    private void Start()
    {
        SceneInstance<GameManager>.Instance.OnMoneyChange.AddListener(SetMoneyText);
        SceneInstance<GameManager>.Instance.OnSpecialTokenChange.AddListener(SetSpecialPointText);
        SceneInstance<GameManager>.Instance.OnGoldChange.AddListener(SetGoldText);

        // Seeds the texts with the current values. Without this they would stay empty until the
        // first change event.
        SetMoneyText(SceneInstance<GameManager>.Instance.Money);
        SetSpecialPointText(SceneInstance<GameManager>.Instance.SpecialToken);
        SetGoldText(SceneInstance<GameManager>.Instance.Gold);
    }

    public void AnimOpen(MoneyType type = MoneyType.Normal)
    {
        SetDisplay(type);
        // All three texts are refreshed even though only one is shown, so switching the display
        // later never shows a stale value.
        SetMoneyText(SceneInstance<GameManager>.Instance.Money);
        SetSpecialPointText(SceneInstance<GameManager>.Instance.SpecialToken);
        SetGoldText(SceneInstance<GameManager>.Instance.Gold);

        anim.AnimationOpen();
    }

    public void AnimClose()
    {
        anim.AnimationClose();
    }

    public void SetDisplay(MoneyType type)
    {
        // Exactly one of the three displays matches the given type. The other two are hidden.
        moneyDisplay.SetActive(type == MoneyType.Normal);
        tokenDisplay.SetActive(type == MoneyType.SpecialToken);
        goldDisplay.SetActive(type == MoneyType.Gold);
    }

    void SetMoneyText(float val)
    {
        // Normal money gets an "Lp" prefix, tokens get "Sp" and gold has none.
        // TextFormat.CurrencyDigit does the digit formatting.
        moneyText.text = "Lp" + TextFormat.CurrencyDigit(val);
    }

    void SetSpecialPointText(int val)
    {
        tokenText.text = "Sp" + TextFormat.CurrencyDigit(val);
    }

    void SetGoldText(int val)
    {
        goldText.text = TextFormat.CurrencyDigit(val);
    }
}
