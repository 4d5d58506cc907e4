/*
 * Runs a world item the player can buy once. Initialize copies the price and description from
 * ShopItemUnlockableData, hides the sold-out marker, fills missing interaction names, and, for
 * time-limited items, subscribes CheckTime to the day-night clock. CheckTime turns the collider
 * and price canvas on inside the availability window and off outside it. Interact refuses purchase
 * during the tutorial. BuyItem checks the balance for the item's currency, consumes the item,
 * deducts the price and switches to the sold-out state, which CheckTime then leaves alone.
 * Initialize must be called before use, since it sets the price and the collider.
 */
using UnityEngine;
using UnityEngine.Events;

public class GenericBuyableIUnlockableItemInteractables : InteractableRaycastBaseClass
{

    [Header("Data")]
    [ExposedObjectReferenceAttribute]
    public ShopItemUnlockableData shopItemUnlockData;

    [Header("Canvas")]
    public GenericBuyableItemCanvas canvas;
    public TextMeshProUGUILanguage textDescription;

    [Header("Sold Out")]
    public GameObject soldOutObj;
    public GameObject[] deactivateObj;

    [Header("Time related")]
    public Collider coll;
    /// <summary>
    /// When this is true, no clock listener is added and the collider is changed only by
    /// SetSoldOut.
    /// </summary>
    public bool isAvailableAllTheTime = true;
    /// <summary>
    /// If the start is below the stop, the item is available from start up to but not including
    /// stop. Otherwise the window wraps: with start 20 and stop 4, times 22 and 2 are available and
    /// 10 is not. Equal values make the item available at all times.
    /// </summary>
    public float timeStartAvailable;
    public float timeStopAvailable;

    [SerializeField] string[] textNoMoney = new string[] {"ALIEN:\"LOL, YOU GOT NO MONEY!\"", "ALIEN: \"DIH? KISMIN BANGET\"" };
    public string[] popUpTextTut = new string[] { "Please finish the tutorial first", "Selesaikan tutorial dulu ya" };

    [Header("Popup")]
    public NPCIconData dataIcon;
    //Initialized harus di manggil buat set price nya
    public void Initialize()
    {
        //------SET price----------
        if (canvas != null)
        {
            canvas.SetPrice(shopItemUnlockData.Price, shopItemUnlockData.MoneyType);
        }
        //------Description------
        if(textDescription)
        {
            textDescription.stringText = shopItemUnlockData.itemDescriptions;
        }

        // CheckTime and SetSoldOut both use coll, so it falls back to the collider on this object
        // when unset.
        if (!coll)
            coll = GetComponent<Collider>();
        //------Time Related-------
        if (!isAvailableAllTheTime && GameManager.Instance)
        {
            // The subscription needs a GameManager instance. Without one, the availability window
            // is never applied.
            GameManager.Instance.dayNightManager.timeChanged.AddListener(CheckTime);
        }
        //-------Set Sold Out is False---------
        soldOutObj.SetActive(false);

        // The item names fill the interaction labels only when they are empty, so names set on
        // this object take priority. Entry 0 goes to the En label and entry 1 to the Id label.
        if(shopItemUnlockData)
        {
            if (string.IsNullOrEmpty(interactionNameEn))
                interactionNameEn = shopItemUnlockData.itemNames[0];
            if (string.IsNullOrEmpty(interactionNameId))
                interactionNameId = shopItemUnlockData.itemNames[1];
        }    
    }

    private void OnEnable()
    {
        // Pairing this with OnDisable ties the clock listener to whether the object is active.
        if(!isAvailableAllTheTime && GameManager.Instance)
        {
            GameManager.Instance.dayNightManager.timeChanged.AddListener(CheckTime);
        }
    }

    private void OnDisable()
    {
        if (!isAvailableAllTheTime && GameManager.Instance)
        {
            GameManager.Instance.dayNightManager.timeChanged.RemoveListener(CheckTime);
        }
    }

    private void CheckTime(int hour, int minute, float timeOfDay)
    {
        //--------Check time available-----
        if (!isAvailableAllTheTime && !soldOutObj.activeSelf)
        {
            //Kalo start time nya lebih kecil dari stop time nya
            if(timeStartAvailable < timeStopAvailable)
            {
                if (timeOfDay >= timeStartAvailable && timeOfDay < timeStopAvailable)
                {
                    // The collider and canvas are changed only when the state actually flips, not
                    // on every time tick.
                    if (!coll.enabled)
                    {
                        coll.enabled = true;
                        if (canvas != null) canvas.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (coll.enabled)
                    {
                        coll.enabled = false;
                        if (canvas != null) canvas.gameObject.SetActive(false);
                    }
                }
            }
            else  //Kalo start time nya lebih besar dari stop time nya
            {
                if(timeOfDay >= timeStartAvailable || timeOfDay < timeStopAvailable)
                {
                    if (!coll.enabled)
                    {
                        coll.enabled = true;
                        if (canvas != null) canvas.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (coll.enabled)
                    {
                        coll.enabled = false;
                        if (canvas != null) canvas.gameObject.SetActive(false);
                    }
                }
            }
            
        }
    }


    public override void Interact()
    {
        base.Interact();
        if (!SceneInstance<GameManager>.Instance.isInTutorial)
            BuyItem();
        else
        {
            // During the tutorial, no purchase is attempted. A popup is queued instead.
            var popUpTextData = new PopupTextData(popUpTextTut, null, 1.0f);
            Singleton<PopupTextManager>.Instance.AddTextToQueue(popUpTextData, "Left Popup Text", PopupTextManager.BackgroundTemplate.None);
        }
        
    }

    public virtual void BuyItem()
    {
        // CheckPurchase receives the player's current balance in the item's own currency type.
        if (shopItemUnlockData.CheckPurchase(out int index, SceneInstance<GameManager>.Instance.GetCurrencyBasedOnType(shopItemUnlockData.MoneyType)))
        {
            // The order on success is: consume the item, deduct the price, show the sold-out
            // state, then play the cash sound.
            shopItemUnlockData.UseItem();
            SceneInstance<GameManager>.Instance.ReduceCurrencyBasedOnType(shopItemUnlockData.MoneyType, shopItemUnlockData.Price);
            SetSoldOut();
            Singleton<AudioManager>.Instance.PlaySFX("cash");
        }
        else
        {
            Singleton<AudioManager>.Instance.PlaySFX("duck");

            // With dataIcon set, the popup carries that NPC icon and an empty template name.
            // Without it, the popup uses the left popup template and no icon.
            if (dataIcon != null)
            {
                var popUpTextData = new PopupTextData(textNoMoney, dataIcon.iconNPC);
                Singleton<PopupTextManager>.Instance.AddTextToQueue(popUpTextData, "", PopupTextManager.BackgroundTemplate.None);
            }
            else
            {
                var popUpTextData = new PopupTextData(textNoMoney, null);
                Singleton<PopupTextManager>.Instance.AddTextToQueue(popUpTextData, "Left Popup Text", PopupTextManager.BackgroundTemplate.None);
            }
        }
    }

    //Set Ini ke sold out display
    public void SetSoldOut()
    {
        // Shows the marker, hides every object in deactivateObj, and turns off the collider and
        // price canvas, so the item cannot be interacted with again.
        soldOutObj.SetActive(true);
        if(deactivateObj.Length > 0)
        {
            foreach(var obj in deactivateObj)
            {
                obj.SetActive(false);
            }   
        }
        coll.enabled = false;
        if (canvas != null) canvas.gameObject.SetActive(false);
    }
}
