/*
 * World object the player interacts with to buy a ShopItemObject. A successful buy deducts the
 * price and spawns the prefab at a random spawn point, under the scene's pickables parent. Start
 * shows the price on the optional canvas and fills any empty interaction names from the prefab's
 * PickablesScript. When the item is not available all the time, it follows the day-night time
 * events and toggles its collider and canvas to open or close. During the tutorial, interacting
 * only shows a popup.
 */
using UnityEngine;
using UnityEngine.Events;

public class GenericBuyableItemInteractables : InteractableRaycastBaseClass
{
    [Header("Pastiin prefab yg mau di spawn ada pickables script dan ada shop item nya")]
    [ExposedObjectReference] public ShopItemObject shopItem;
    public GenericBuyableItemCanvas canvas;
    public GenericBuyableItemSpawnPointsScript spawnPointsManager;
    [Header("Time related")]
    public Collider coll;
    /// <summary>
    /// The availability window uses the same units as the timeOfDay passed to CheckTime. If start
    /// is greater than or equal to stop, the window wraps, and equal values keep it open all the
    /// time.
    /// </summary>
    public float timeStartAvailable;
    public float timeStopAvailable;
    [SerializeField] protected string[] TEXT_NO_MONEY =
    {
        "ALIEN:\"LOL, YOU GOT NO MONEY!\"",
        "ALIEN: \"DIH? KISMIN BANGET\""
    };

    private string[] popUpTextTut =
    {
        "Please finish the tutorial first",
        "Selesaikan tutorial dulu ya"
    };

    public NPCIconData iconData;

    public bool isAvailableAllTheTime = true;

    
    private void Start()
    {
        if (canvas != null)
        {
            canvas.SetPrice(shopItem.Price,shopItem.MoneyType);
        }

        // Falls back to a collider on this object, because CheckTime uses coll without a null
        // check.
        if (coll == null)
        {
            coll = GetComponent<Collider>();
        }

        if (!isAvailableAllTheTime)
        {
            if (SceneInstance<GameManager>.Instance)
            {
                SceneInstance<GameManager>.Instance.dayNightManager.timeChanged.AddListener(CheckTime);
            }
        }
        if (shopItem)
        {
            // Fills only names left empty in the inspector, for example "Buy " plus the prefab's
            // itemNameEn. ItemPrefab itself must be assigned.
            if (string.IsNullOrEmpty(interactionNameEn))
            {
                PickablesScript pickablesScript = shopItem.ItemPrefab.GetComponent<PickablesScript>();
                if (pickablesScript)
                {
                    interactionNameEn = "Buy "+pickablesScript.itemToPlace.itemNameEn;
                }
            }
            if (string.IsNullOrEmpty(interactionNameId))
            {
                if (shopItem.ItemPrefab.GetComponent<PickablesScript>())
                {
                    interactionNameId = "Beli "+shopItem.ItemPrefab.GetComponent<PickablesScript>().itemToPlace.itemNameId;
                }
            }
        }
    }
    /// <summary>
    /// Registration is tied to enable state, so disabled objects get no time events. Nothing
    /// registers when the item is available all the time.
    /// </summary>
    private void OnEnable()
    {
        if (!isAvailableAllTheTime)
        {
            if (SceneInstance<GameManager>.Instance)
            {
                SceneInstance<GameManager>.Instance.dayNightManager.timeChanged.AddListener(CheckTime);
            }
        }
    }

    private void OnDisable()
    {
        if (!isAvailableAllTheTime)
        {
            if (SceneInstance<GameManager>.Instance)
            {
                SceneInstance<GameManager>.Instance.dayNightManager.timeChanged.RemoveListener(CheckTime);
            }
        }
    }

    private void CheckTime(int hour, int minute, float timeOfDay)
    {
        if (!isAvailableAllTheTime)
        {
            // Example: start 8 and stop 18 open the window for 8 <= t < 18. The enabled checks
            // mean the collider and canvas change only when the state flips.
            if (timeStartAvailable < timeStopAvailable)
            {
                if (timeOfDay >= timeStartAvailable && timeOfDay < timeStopAvailable)
                {
                    if (coll.enabled == false)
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
            else
            {
                // Wrapping window, for example start 20 and stop 4: open when t >= 20 or t < 4,
                // closed from 4 up to 20.
                if (timeOfDay >= timeStartAvailable || timeOfDay < timeStopAvailable)
                {
                    if (coll.enabled == false)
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
        // During the tutorial a popup is queued and nothing is bought.
        if(!SceneInstance<GameManager>.Instance.isInTutorial){
            BuyItem();
        }
        else
        {
            PopupTextData popupText = new PopupTextData(popUpTextTut,null,1);
            Singleton<PopupTextManager>.Instance.AddTextToQueue(popupText);
        }
    }

    public virtual void BuyItem()
    {
        // CheckPurchase compares the price with the balance of the item's currency type, and its
        // out value is discarded. Payment is taken before spawning. The spawn manager must already
        // have run its Start so that it has points.
        if (shopItem.CheckPurchase(out _,SceneInstance<GameManager>.Instance.GetCurrencyBasedOnType(shopItem.MoneyType)))
        {
            SceneInstance<GameManager>.Instance.ReduceCurrencyBasedOnType(shopItem.MoneyType,shopItem.Price);
            var point = spawnPointsManager.GetRandomSpawnPoint();
            var iTem = Instantiate(shopItem.ItemPrefab,point.position,point.rotation);
            iTem.transform.parent = SceneInstance<GameManager>.Instance.pickableItemsParent;
            Singleton<AudioManager>.Instance.PlaySFX("cash");
            
        }
        else
        {
            // On failure nothing is charged or spawned. A sound plays and the no-money text is
            // queued with the NPC icon, so iconData must be set.
            Singleton<AudioManager>.Instance.PlaySFX("duck");
            PopupTextData popupTextData = new PopupTextData(TEXT_NO_MONEY,iconData.iconNPC);
            Singleton<PopupTextManager>.Instance.AddTextToQueue(popupTextData, "");
        }
    }
}
