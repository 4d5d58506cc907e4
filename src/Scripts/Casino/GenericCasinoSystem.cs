/*
 * Runs a pick-a-card prize game: every data entry from the PC set becomes a card, and a round
 * charges the player, hides and shuffles the cards, and lets them pick one. Cards are built once
 * in Start, and each card's OnChoose event is wired to that entry's GetReward and then
 * FinishCasino. PlayCasino starts a short coroutine that takes the payment. If payment fails, the
 * round stops and the cards stay as they were. FinishCasino accepts only the first pick of a round
 * and then reveals every card with a brief scale pop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.Events;
using CodeStage.AntiCheat.ObscuredTypes;

public class GenericCasinoSystem : MonoBehaviour
{
    /// <summary>
    /// Cleared when a round's cards are ready and set by the first FinishCasino call, so any later
    /// pick in the same round is ignored.
    /// </summary>
    bool _isFinish = false;

    [Header("Casino")]
    public MoneyType paymentType;
    public int casinoPriceMobile = 2000000;
    public int casinoPricePC = 2000000;
    int _price;
    public CasinoItemData[] casinoDataMobile;
    public CasinoItemData[] casinoDataPC;
    /// <summary>
    /// Chosen in Start from the PC arrays, and both the price and the card layout read from it.
    /// </summary>
    CasinoItemData[] _chosenCasinoData;

    [Header("UI Casino")]
    public UICasinoItem casinoItemPrefabUI;
    public Transform casinoItemParentUI;
    public TextMeshProUGUI casinoPriceText;
    public GameObject coverWhenPlaying;

    [Header("UI Item Background")]
    [SerializeField] Sprite lowBackground;
    [SerializeField] Sprite mediumBackground;
    [SerializeField] Sprite highBackground;
    [SerializeField] Sprite epicBackground;
    [SerializeField] Sprite dangerBackground;

    string[] popupTextNoMoney = new string[]{"Not enough money", "Uang tidak cukup"};
    [Header("Popup Text")]
    string[] _popupTextSuccess;
    string[] popupTextSuccessObject = new string[]{"Claim your item at \"Si Lambat\"", "Silahkan ambil barangmu di \"Si Lambat\""};

    [Header("Ads")]
    public bool hasAds = true;
    public AdType adType;
    [SerializeField] GameObject _adsButton;
    bool _isFree;
    int _counter;
    const int MAX_COUNTER = 20;
    /// <summary>
    /// Filled once by CreateCasinoItems in the same order as _chosenCasinoData. Shuffle then
    /// reorders the array in place.
    /// </summary>
    UICasinoItem[] _casinoItems;
    const float HIDE_CASINO_DELAY = 0.15f;
    const float SHOW_OTHER_CASINO_ITEMS_WHEN_FINISH = 1f;

    // Start is called before the first frame update
    void Start()
    {
        // The price and data must be picked before the price text and cards are built from them.
        _chosenCasinoData = casinoDataPC;
        _price = casinoPricePC;
        SetCasinoPriceText();
        CreateCasinoItems();
        _isFree = false;
        _counter = 0;
    }

    public void ShowCasinoWindow()
    {
        _adsButton.SetActive(false);
    }

    void SetCasinoPriceText(bool isFree = false)
    {
        // The currency prefix follows paymentType, and the amount shows as 0 when the round is
        // free.
        casinoPriceText.text = (paymentType == MoneyType.Normal ? "Lp" : "Sp") + (isFree ? "0" : TextFormat.CurrencyDigit(_price));
    }

    public void PlayCasino()
    {
        if(_isFree)
        {
            SetCasinoPriceText();
        }
        // The cover stays up until the payment fails or the cards are revealed, so it must be
        // shown before the coroutine runs.
        coverWhenPlaying.SetActive(true);
        StartCoroutine(HideCasinoItems());
    }

    IEnumerator HideCasinoItems()
    {
        yield return new WaitForSeconds(0.1f);
        if(_isFree)
        {
            _isFree = false;
        }
        else
        {
            bool isSuccess = false;
            // Payment is taken only when the balance is at least the price. For example, with a
            // price of 2000000 and a balance of 1999999, no money is taken and the round is
            // refused.
            if(SceneInstance<GameManager>.Instance.GetCurrencyBasedOnType(paymentType) >= _price)
            {
                SceneInstance<GameManager>.Instance.ReduceCurrencyBasedOnType(paymentType, _price);
                isSuccess = true;
            }
            if(!isSuccess)
            {
                Singleton<AudioManager>.Instance.PlaySFX("duck");
                coverWhenPlaying.SetActive(false);
                PopupTextData popupTextData = new PopupTextData(popupTextNoMoney, null);
                Singleton<PopupTextManager>.Instance.AddTextToQueue(popupTextData, "Left Popup Text");
                // Stopping here leaves the cards face up and their buttons in their old state.
                yield break;
            }
            Singleton<AudioManager>.Instance.PlaySFX("cash");
        }

        //hide all cards
        foreach(UICasinoItem uiitem in _casinoItems)
        {
            uiitem.HideItem();
        }
        //shuffle
        Shuffle(_casinoItems);

        //enable buttons
        foreach(UICasinoItem uiitem in _casinoItems)
        {
            uiitem.EnableButtons(true);
        }
        //shuffle;
        Shuffle(_casinoItems);
        // The round accepts a pick only after the cards are hidden, shuffled and clickable.
        _isFinish = false;
    }

    public void FinishCasino()
    {
        if(_isFinish) return;
        _isFinish = true;
        foreach(UICasinoItem uiitem in _casinoItems)
        {
            uiitem.EnableButtons(false);
        }
        // The reveal waits 1 second after the pick. Each card then scales to 1.1 over 0.25 s and
        // back to 1 over 0.1 s, and the cover is removed.
        LeanTween.delayedCall(SHOW_OTHER_CASINO_ITEMS_WHEN_FINISH, () =>
        {
            foreach(UICasinoItem uiitem in _casinoItems)
            {
                uiitem.HideItem(false);
                LeanTween.scale(uiitem.gameObject, Vector3.one * 1.1f, 0.25f).setOnComplete(() =>
                {
                    LeanTween.scale(uiitem.gameObject, Vector3.one, 0.1f);
                });
            }
            Singleton<AudioManager>.Instance.PlaySFX("card2");
            coverWhenPlaying.SetActive(false);
        });
    }

    void Shuffle(UICasinoItem[] casinoItem)
    {
        for (int i = casinoItem.Length - 1; i > 0; i--)
        {
            // Fisher–Yates: r is drawn from 0..i inclusive, so each element can stay in place.
            // Setting the sibling index reorders the cards on screen along with the array.
            int r=UnityEngine.Random.Range(0,i + 1);
            var temp = casinoItem[i];
            casinoItem[i] = casinoItem[r];
            casinoItem[r] = temp;
            casinoItem[i].transform.SetSiblingIndex(r);
        }
    }

    void CreateCasinoItems()
    {
        _casinoItems = new UICasinoItem[_chosenCasinoData.Length];
        for(int i = 0; i < _chosenCasinoData.Length; i++)
        {
            UICasinoItem item = Instantiate(casinoItemPrefabUI, casinoItemParentUI);
            item.Initialize();
            item.SetCasinoType(_chosenCasinoData[i].GetCasinoType());
            // Any type other than Money is cast to CasinoObjectData. Such cards show the picture
            // from a PickablesScript on the spawned object, if the object has one.
            if(_chosenCasinoData[i].GetCasinoType() == CasinoType.Money)
            {
                CasinoMoneyData tempMoney = _chosenCasinoData[i] as CasinoMoneyData;
                item.SetMoneyText(tempMoney.MoneyReward, tempMoney.CurrencyType);
                item.SetMoneyImage(tempMoney.RewardType, tempMoney.CurrencyType);
            }
            else
            {
                CasinoObjectData tempObj = _chosenCasinoData[i] as CasinoObjectData;
                if(tempObj.ObjectToSpawn)
                {
                    PickablesScript pickScript = tempObj.ObjectToSpawn.GetComponent<PickablesScript>();
                    if(pickScript)
                    {
                        item.SetPCImage(pickScript.itemToPlace.UiPicture);
                    }
                }
                // Object prizes also queue a popup when chosen, and this handler is subscribed
                // before the reward and finish handlers.
                item.OnChoose += delegate
                {
                    _popupTextSuccess = popupTextSuccessObject;
                    PopupTextData popupTextData = new PopupTextData(_popupTextSuccess, null);
                    Singleton<PopupTextManager>.Instance.AddTextToQueue(popupTextData, "Left Popup Text");
                };
            }
            item.SetBackgroundImage(GetBackground(_chosenCasinoData[i].RewardType));
            item.SetSparkle(_chosenCasinoData[i].RewardType == RewardType.High);

            // Handlers run in the order they were added, so the reward is granted before
            // FinishCasino locks the round.
            item.OnChoose += _chosenCasinoData[i].GetReward;
            item.OnChoose += FinishCasino;

            _casinoItems[i] = item;
        }
    }

    Sprite GetBackground(RewardType type)
    {
        if(type == RewardType.High)
        {
            return highBackground;
        }
        else if(type == RewardType.Medium)
        {
            return mediumBackground;
        }
        else if(type == RewardType.Low)
        {
            return lowBackground;
        }
        else if(type == RewardType.Epic)
        {
            return epicBackground;
        }
        // Any reward type not listed above, including any added later, gets the danger background.
        return dangerBackground;
    }

    #region Ads
    bool ShouldHideAds()
    {
        // This becomes true once _counter reaches MAX_COUNTER, which is 20.
        return _counter >= MAX_COUNTER;
    }

    public void WatchAds()
    {

    }

    public void WatchAdsPlay()
    {

    }
    #endregion
}
