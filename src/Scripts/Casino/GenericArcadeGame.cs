/*
 * Base behaviour for a paid arcade game. PlayButton checks and deducts the chosen currency and
 * then calls StartGame; subclasses override StartGame, EndGame, WatchAds and Instantiate to supply
 * the game itself. isPlaying guards against a second start and is read by the trigger that opens
 * the machine. GetReward plays a sound chosen by reward tier, then either spawns an item or adds
 * to normal money.
 */
using TMPro;
using UnityEngine;

public class GenericArcadeGame : MonoBehaviour
{
    public GenericBuyableItemSpawnPointsScript spawnPoints;
    
    [Header("Price")]
    public MoneyType priceType;
    public int casinoPriceMobile = 2000000;
    public int casinoPricePC = 2000000;
    /// <summary>
    /// Start always sets this from casinoPricePC.
    /// </summary>
    protected int spinPrice;

    [Header("UI")]
    public Canvas canvas;
    public GameObject playButton;
    public GameObject adsButton;
    public TextMeshProUGUI casinoPriceText;
    public MoneyHUDDisplayScript moneyDisplay;

    [Header("Ads")]
    public bool hasAds = true;
    protected bool haveWatchAds;
    /// <summary>
    /// Counts ads watched, checked against MAX_COUNTER by ShouldHideAds.
    /// </summary>
    int counterAds;
    const int MAX_COUNTER = 20;
    public AdType adType;

    public string[] popupTextNoMoney = new string[]{"Not enough money", "Duit tidak cukup"};
    [Header("Popup Text")]
    string[] _popupTextSuccess;
    public string[] popupTextSuccessObject = new string[]{"Claim your item at \"Si Lambat\"", "Silahkan ambil barangmu di \"Si Lambat\""};

    [Header("Leave null if game have no pity")]
    public PitySystem pitySystem;
    public bool isPlaying;

    void Start()
    {
        counterAds = 0;
        haveWatchAds = false;
        spinPrice = casinoPricePC;
        SetCasinoPriceText();
        canvas.worldCamera = Camera.main;
        moneyDisplay.SetDisplay(priceType);
        // The subclass setup hook runs last, after the price text, camera and money display are
        // set.
        Instantiate();
    }

    protected virtual void OnEnable()
    {

    }

    protected virtual void Instantiate()
    {
        
    }

    public void PlayButton()
    {
        // While a round is running, presses are ignored, so no second payment is taken.
        if(isPlaying) return;
        // The check uses greater-or-equal, so a balance exactly equal to spinPrice can still play
        // and is left at zero.
        if(SceneInstance<GameManager>.Instance.GetCurrencyBasedOnType(priceType) >= spinPrice)
        {
            SceneInstance<GameManager>.Instance.ReduceCurrencyBasedOnType(priceType, spinPrice);
            Singleton<AudioManager>.Instance.PlaySFX("cash");
        }
        else
        {
            Singleton<AudioManager>.Instance.PlaySFX("duck");
            PopupTextData popupTextData = new PopupTextData(popupTextNoMoney, null);
            Singleton<PopupTextManager>.Instance.AddTextToQueue(popupTextData, "Left Popup Text");
            // Returning here keeps StartGame from running when the player cannot pay.
            return;
        }
        StartGame();
    }

    protected virtual void StartGame()
    {
        isPlaying = true;
    }

    protected virtual void EndGame()
    {
        isPlaying = false;
    }

    protected virtual void Update()
    {

    }

    #region Ads
    public void AdsButton()
    {
        WatchAds();
    }

    protected virtual void WatchAds()
    {

    }
    #endregion

    #region Utilities
    protected void SetCasinoPriceText(bool isFree = false)
    {
        // Normal money shows the "Lp" prefix and every other currency shows "Sp". When isFree is
        // true the amount shows "0" without changing spinPrice.
        casinoPriceText.text = (priceType == MoneyType.Normal ? "Lp" : "Sp") + (isFree ? "0" : TextFormat.CurrencyDigit(spinPrice));
    }

    protected virtual void AfterWatchAds()
    {
        // Each watched ad adds one; once the count reaches 20, ShouldHideAds returns true.
        counterAds++;
        haveWatchAds = true;
        adsButton.SetActive(false);
        Singleton<AudioManager>.Instance.PlaySFX("CasinoMedium");
    }

    protected bool ShouldHideAds()
    {
        return counterAds >= MAX_COUNTER;
    }

    protected void GetReward(SlotReward reward, Transform spawnPoint = null)
    {
        switch(reward.rewardType)
        {
            case RewardType.Low:
                Singleton<AudioManager>.Instance.PlaySFX("fart");
                break;
            case RewardType.Medium:
                Singleton<AudioManager>.Instance.PlaySFX("CasinoMedium");
                break;
            case RewardType.High:
                Singleton<AudioManager>.Instance.PlaySFX("Celebration");
                break;
            case RewardType.Epic:
                Singleton<AudioManager>.Instance.PlaySFX("basketcheer1");
                break;
            case RewardType.Legendary:
                Singleton<AudioManager>.Instance.PlaySFX("basketcheer3");
                break;
            default:
                Singleton<AudioManager>.Instance.PlaySFX("drama");
                break;
        }
        // Only Item and Lp rewards change game state here. Any other reward kind gets only the
        // sound played above.
        if(reward.rewardEnum == RewardEnum.Item)
        {
            // With no spawn point, the item appears at a random pickup spawn and is then moved
            // under the shared pickables parent.
            if(spawnPoint == null)
            {
                GameObject go = Instantiate(reward.objectPrefab, SceneInstance<GameManager>.Instance.pickupSpawn.GetRandomSpawnPoint());
                go.transform.parent = SceneInstance<GameManager>.Instance.pickableItemsParent;
            }
            else
            {
                GameObject go = Instantiate(reward.objectPrefab, spawnPoint.position, spawnPoint.rotation);
                go.transform.parent = SceneInstance<GameManager>.Instance.pickableItemsParent;
            }
        }
        else if(reward.rewardEnum == RewardEnum.Lp)
        {
            GameManager gameManager = SceneInstance<GameManager>.Instance;
            // An Lp reward adds currenctValue straight to the normal Money balance.
            gameManager.Money = gameManager.Money + reward.currenctValue;
        }
    }
    #endregion
}
