/*
 * Drives the gacha screen. It builds a preview card for every prize in every GachaData tier and
 * sells keys for special tokens up to a hard cap. Spending a key rolls a tier weighted by
 * ChancePC, then picks a prize within that tier uniformly. A roll runs as a LeanTween sequence
 * that hides the buttons, shows the reward card, spawns the prize through GachaData.GetReward and
 * then restores the screen. isPlaying blocks new rolls until Return's final fade, and chosenGacha
 * carries the roll from PlayGacha into those callbacks.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GachaSystem : MonoBehaviour
{
    [Header("Price")]
    [SerializeField] private int SpecialTokenPrice = 10;

    [Header("UI")]
    [SerializeField] private GachaData[] gachaDatas;
    [SerializeField] private Transform _spawnGachaParent;
    [SerializeField] private GachaUIPrefab _gachaPrefab;

    [Header("UI Item Background")]
    [SerializeField] private Sprite commonBackground;
    [SerializeField] private Sprite uncommonBackground;
    [SerializeField] private Sprite rareBackground;
    [SerializeField] private Sprite epicBackground;
    [SerializeField] private Sprite legendaryBackground;

    [Header("Animation")]
    [SerializeField] private RectTransform blocker;
    [SerializeField] private GameObject[] buttons;
    [SerializeField] private GachaUIPrefab reward;

    [Header("Special Keys")]
    [SerializeField] private TextMeshProUGUI _gachaKeyText;

    [Header("Ads")]
    [SerializeField] private GameObject _adsButton;

    bool isPlaying;
    GachaData chosenGacha; PickablesScript chosenItem;
    /// <summary>
    /// Each message holds one entry per language and is passed whole to PopupTextData.
    /// </summary>
    private static readonly string[] TEXT_NO_MONEY = { "NOT ENOUGH SPECIAL TOKEN", "TOKEN TIDAK CUKUP" };
    private static readonly string[] TEXT_NO_GACHA = { "NOT ENOUGH KEY", "KUNCI TIDAK CUKUP" };
    private static readonly string[] TEXT_PICKUP = { "TAKE YOUR ITEM AT \"Si Lambat\"", "AMBIL BARANGMU DI \"Si Lambat\"" };
    private static readonly string[] TEXT_GACHA_KEY_FULL = { "MAXIMUM AMOUNT OF KEY HAS BEEN REACHED", "JUMLAH KEY MENCAPAI MAKSIMUM" };

    void Start()
    {
        // Both start hidden. PlayGacha shows the reward card and PlayAnimation shows the blocker.
        blocker.gameObject.SetActive(false);
        reward.gameObject.SetActive(false);

        GameManager.WaitUntilInitialize(Initialize);
    }

    public void CheckAds()
    {

    }

    void Initialize()
    {
        SetGachaKeyText(SceneInstance<GameManager>.Instance.GachaKey);

        CheckAds();

        // Adds one card per prefab in each tier, so a tier with three prefabs adds three cards,
        // each with its tier's background.
        foreach (GachaData data in gachaDatas)
        {
            foreach (PickablesScript item in data.PickupablePrefabs)
            {
                GachaUIPrefab ui = Instantiate(_gachaPrefab, _spawnGachaParent);
                ui.SetGachaUI(GetBackground(data.RewardType), item.itemToPlace.UiPicture, data.RewardType);
            }
        }

        
    }

    private IEnumerator WaitInitialize()
    {
        yield return new WaitUntil(() => SceneInstance<GameManager>.Instance.IsFinishLoading);
        Initialize();
    }

    private void SetGachaKeyText(int val)
    {
        _gachaKeyText.text = val.ToString();
    }

    public void PurchaseTicket()
    {
        // The key cap is checked before the token balance, so a full key count is rejected even
        // when tokens suffice.
        if(SceneInstance<GameManager>.Instance.GachaKey >= SceneInstance<GameManager>.Instance.hardLimitGachaKey)
        {
            PopupTextData data1 = new PopupTextData(TEXT_GACHA_KEY_FULL, null);
            Singleton<PopupTextManager>.Instance.AddTextToQueue(data1, "Left Popup Text", PopupTextManager.BackgroundTemplate.None);
            Singleton<AudioManager>.Instance.PlaySFX("duck");
            return;
        }
        if (SceneInstance<GameManager>.Instance.SpecialToken >= SpecialTokenPrice)
        {
            // Example: with a price of 10 and 25 tokens, keys go up by one and tokens drop to 15.
            SetGachaKeyText(++SceneInstance<GameManager>.Instance.GachaKey);
            SceneInstance<GameManager>.Instance.SpecialToken -= SpecialTokenPrice;
            Singleton<AudioManager>.Instance.PlaySFX("cash");
        }
        else
        {
            PopupTextData data1 = new PopupTextData(TEXT_NO_MONEY, null);
            Singleton<PopupTextManager>.Instance.AddTextToQueue(data1, "Left Popup Text", PopupTextManager.BackgroundTemplate.None);
            Singleton<AudioManager>.Instance.PlaySFX("duck");
        }
    }

    public void FreeTickets()
    {

    }

    public void TryGacha()
    {
        // Any rejected attempt, whether a roll is running or no keys remain, shows the no-key
        // popup.
        if(!isPlaying && SceneInstance<GameManager>.Instance.GachaKey > 0)
        {
            isPlaying = true;
            PlayAnimation();
            SetGachaKeyText(--SceneInstance<GameManager>.Instance.GachaKey);
            Singleton<AudioManager>.Instance.PlaySFX("CasinoMedium");
        }
        else
        {
            PopupTextData data = new PopupTextData(TEXT_NO_GACHA, null);
            Singleton<PopupTextManager>.Instance.AddTextToQueue(data, "Left Popup Text", PopupTextManager.BackgroundTemplate.None);
            Singleton<AudioManager>.Instance.PlaySFX("duck");
        }
    }

    /// <summary>
    /// Timeline: the buttons shrink over 1 s while the blocker fades in over 3.5 s. Then the reward
    /// card scales to full size over 3 s, and the prize spawns 2.5 s in. After that the pickup
    /// popup shows, and Return waits 2 s before undoing the screen.
    /// </summary>
    private void PlayAnimation()
    {
        blocker.gameObject.SetActive(true);
        Singleton<AudioManager>.Instance.PlaySFX("drumRoll");

        // The roll runs before the tweens start, so chosenGacha is already set when the delayed
        // GetReward callback reads it.
        int idx = PlayGacha();

        LeanTween.alpha(blocker, 1, 3.5f).setOnComplete(() =>
        {
            LeanTween.delayedCall(2.5f, () => chosenGacha.GetReward(idx));
            LeanTween.scale(reward.gameObject, Vector3.one, 3f).setEase(LeanTweenType.easeInOutBack).setOnComplete(() =>
            {
                PopupTextData data = new PopupTextData(TEXT_PICKUP, null);
                Singleton<PopupTextManager>.Instance.AddTextToQueue(data, "Left Popup Text", PopupTextManager.BackgroundTemplate.None);
                Return();
            });
        });
        
        foreach(GameObject obj in buttons)
        {
            LeanTween.scale(obj, Vector3.zero, 1f).setEase(LeanTweenType.easeInCubic);
        }
    }

    private int PlayGacha()
    {
        // Tiers take cumulative ranges over a 0–99 roll, using only ChancePC. With ChancePC values
        // of 60, 30 and 10, a roll of 75 falls in [60, 90) and picks the second tier.
        int roll = Random.Range(0, 100);
        float startRoll = 0;
        int idx = 0;

        foreach (GachaData data in gachaDatas)
        {
            if (roll >= startRoll && roll < startRoll + data.ChancePC)
            {
                chosenGacha = data;
                idx = Random.Range(0, chosenGacha.PickupablePrefabs.Length);
                chosenItem = chosenGacha.PickupablePrefabs[idx];
                reward.SetGachaUI(GetBackground(data.RewardType), chosenItem.itemToPlace.UiPicture, data.RewardType);
                break;
            }

            startRoll += data.ChancePC;
        }

        // If the chances total less than the roll, no tier matches. In that case chosenGacha and
        // the reward card keep their previous values and idx stays 0.
        reward.gameObject.SetActive(true);

        return idx;
    }

    private void Return()
    {
        LeanTween.delayedCall(2f, () =>
        {
            LeanTween.scale(reward.gameObject, Vector3.zero, 0.5f).setEase(LeanTweenType.easeInCubic).setOnComplete(() =>
            {
                reward.gameObject.SetActive(false);
            });

            foreach (GameObject obj in buttons)
            {
                LeanTween.scale(obj, Vector3.one, 0.5f).setEase(LeanTweenType.easeInCubic);
            }

            LeanTween.alpha(blocker, 0, 0.75f).setOnComplete(() =>
            {
                blocker.gameObject.SetActive(false);
                // isPlaying is cleared only after the blocker has faded, so TryGacha cannot start
                // a roll during any part of the animation.
                isPlaying = false;
                CheckAds();
            });
        });
    }

    /// <summary>
    /// High maps to rare, Medium to uncommon, Minimum to common, Epic to epic, and any other value
    /// to legendary.
    /// </summary>
    private Sprite GetBackground(RewardType type)
    {
        if (type == RewardType.High)
        {
            return rareBackground;
        }
        else if(type == RewardType.Medium)
        {
            return uncommonBackground;
        }
        else if(type == RewardType.Minimum)
        {
            return commonBackground;
        }
        else if(type == RewardType.Epic)
        {
            return epicBackground;
        }
        else
        {
            return legendaryBackground;
        }
    }
}
