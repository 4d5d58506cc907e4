/*
 * Charges the player a price in one currency when the trigger runs, then retires the trigger.
 * DisplayMoney works out the price from a fixed cost plus an optional percentage of the current
 * balance, writes it to the pay label and shows the unpaid canvas. Execute checks that stored
 * price against the balance and either calls Pay or queues a refusal popup. Pay deducts the price,
 * fires onPaid, switches the canvas to its paid state and deactivates the object.
 */
using UnityEngine;
using UnityEngine.Events;
using TMPro;
using UnityEngine.UI;

public class OnTriggerPayMoney : TriggerEventBaseClass
{
    [SerializeField] string[] popupText =
    {
        "THUG :\"GET OUT OF HERE IF YOU DON'T HAVE ANY MONEY!\"",
        "PREMAN :\"PERGI DARI SINI KALAU GK ADA DUIT!\""
    };

    [Space]
    public MoneyType type;
    public float moneyCost;

    [SerializeField] bool alsoUsePercentage;
    [SerializeField] float moneyCostPercent;
    [SerializeField] bool canGoNegative;

    [Header("Popup Text")]
    public NPCIconData npcIcon;

    [Header("Canvas")]
    [SerializeField] GameObject[] _progressText;
    [SerializeField] TextMeshProUGUILanguage _payText;
    [SerializeField] GameObject _progressParent;
    public Image moneyIcon;

    [Space]
    public UnityEvent onPaid = new UnityEvent();

    /// <summary>
    /// Price last computed by DisplayMoney. Execute and Pay both use this stored value instead of
    /// reading the balance again at payment time.
    /// </summary>
    float _money;

    void Start()
    {
        DisplayMoney();
    }

    /// <summary>
    /// The price is recomputed on every enable because a percentage price depends on the balance at
    /// that moment. On first activation both OnEnable and Start run.
    /// </summary>
    void OnEnable()
    {
        DisplayMoney();
    }

    private void DisplayMoney()
    {
        if (SceneInstance<GameManager>.Instance != null)
        {
            // Example: moneyCost 50, Gold 400 and moneyCostPercent 25 give 50 + 100 = 150.
            // Mathf.Abs turns a negative total into a positive price. Without a GameManager the
            // previous price is kept, which is 0 at first.
            _money = Mathf.Abs(moneyCost + (alsoUsePercentage ? (((float)(type == MoneyType.Money ? SceneInstance<GameManager>.Instance.Money : (type == MoneyType.SpecialToken ? SceneInstance<GameManager>.Instance.SpecialToken : SceneInstance<GameManager>.Instance.Gold)) * moneyCostPercent / 100f)) : 0));
        }

        if (type == MoneyType.Money)
        {
            _payText.SetStringText(new string[]{ "Lp" + TextFormat.CurrencyDigit(_money), "Lp" + TextFormat.CurrencyDigit(_money) });
        }
        else if (type == MoneyType.SpecialToken)
        {
            _payText.SetStringText(new string[] { "Sp" + TextFormat.CurrencyDigit(_money), "Sp" + TextFormat.CurrencyDigit(_money) });
        }
        else if (type == MoneyType.Gold)
        {
            _payText.SetStringText(new string[] { TextFormat.CurrencyDigit(_money) + " Gold", TextFormat.CurrencyDigit(_money) + " Gold" });
        }
        
        if (SceneInstance<GameManager>.Instance != null)
            moneyIcon.sprite = SceneInstance<GameManager>.Instance.GetCurrencyImage(type);

        foreach (GameObject text in _progressText)
        {
            text.SetActive(false);
        }
        _progressParent.SetActive(true);
    }

    public override void Execute()
    {
        base.Execute();

        if (SceneInstance<GameManager>.Instance.Money >= _money && type == MoneyType.Money)
        {
            Pay();
        }
        else if (SceneInstance<GameManager>.Instance.SpecialToken >= _money && type == MoneyType.SpecialToken)
        {
            Pay();
        }
        else if (SceneInstance<GameManager>.Instance.Gold >= _money && type == MoneyType.Gold)
        {
            Pay();
        }
        else if (canGoNegative)
        {
            Pay();
        }
        else
        {
            PopupTextData data = new PopupTextData(popupText, npcIcon.iconNPC);
            Singleton<PopupTextManager>.Instance.AddTextToQueue(data);

            Singleton<AudioManager>.Instance.PlaySFX("duck");
        }
    }

    void Pay()
    {
        SceneInstance<GameManager>.Instance.ReduceCurrencyBasedOnType(type, _money);

        Singleton<AudioManager>.Instance.PlaySFX("cash");

        onPaid?.Invoke();

        foreach (GameObject text in _progressText)
        {
            text.SetActive(true);
        }
        _progressParent.SetActive(false);

        DisableAndClearTriggerInteract();
    }

    public void DisableAndClearTriggerInteract()
    {
        // Once deactivated, the trigger recomputes its price through OnEnable if it is enabled
        // again.
        gameObject.SetActive(false);
        SceneInstance<GameManager>.Instance.playerScript.PlayerInteractScript.ClearTriggerEvent(this);
    }
}
