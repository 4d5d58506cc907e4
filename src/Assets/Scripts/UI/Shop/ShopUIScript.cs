/*
 * Builds and runs the tabbed shop UI. Initialize creates one entry per ShopStock in each
 * container, wires the purchase and tab buttons, and subscribes to tablet, time and sleep events.
 * A purchase charges the item's currency, spawns its prefabs at the game manager's pickup spawn
 * points and lowers that stock by one. Stock rises by RESTOCK_VALUE at midnight and whenever the
 * player sleeps, capped by ShopStock. Saved amounts are matched by item ID, applied at the end of
 * Initialize and read back through GetStockAmount.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ShopUIScript : MonoBehaviour
{
    #region Dependancy

    public ShopUIContainer[] shopUIContainer;
    #endregion

    #region Tools

    #region Prefab

    [Header("Tools")] 
    public UIShopPrefab shopPrefab;

    #endregion

    #endregion

    #region Top Menu

    [Header("Top Menu")]
    public GameObject focusObject;

    #endregion

    #region Data Object

    [Header("Shop Tier")]
    public Sprite lowTierSprite;

    public Sprite mediumTierSprite;
    public Sprite highTier;

    #endregion

    #region Restock Timer

    /// <summary>
    /// Added to every stock at 00:00 game time and when the player sleeps. For example, a stock of
    /// 5 plus 7 gives 12, which ShopStock caps to 10.
    /// </summary>
    [Header("Restock Time")]
    private const int RESTOCK_VALUE = 7;

    private const int HOUR_RESTOCK = 0;
    private const int MINUTE_RESTOCK = 0;

    /// <summary>
    /// Latch that makes the midnight restock run once, even if several time events report 00:00.
    /// </summary>
    private bool hasRestocked = false;

    #endregion

    #region Ads Button

    [Header("Ads")] public GameObject adsButton;

    private const int ADS_RESTOCK_VALUE = 10;

    #endregion
   

    

    public string[] TEXT_NO_MONEY =
    {
        "Not enough money",
        "Duit tidak cukup"
    };


    /// <summary>
    /// Flat list of every stock across all containers, filled by Initialize. GetStockAmount and
    /// SetShopStockAmount depend on it.
    /// </summary>
    private List<ShopStock> listStocks;

    /// <summary>
    /// Must be called before any other method here, because listStocks is created only in this
    /// method.
    /// </summary>
    public void Initialize(List<OfflineDataManager.SaveShopStock> saveShopStockList)
    {
        listStocks = new List<ShopStock>();
        int indexPool = 0;//for listener only
        foreach (var container in shopUIContainer)
        {
            foreach (var stock in container.shopStocks)
            {
                listStocks.Add(stock);
                
                var item = stock.shopData;


                var tempContainer = Instantiate(shopPrefab,container.spawnParent);
                tempContainer.currencyImage.sprite = SceneInstance<GameManager>.Instance.GetCurrencyImage(item.MoneyType);
                tempContainer.currencyText.text =
                    SceneInstance<GameManager>.Instance.GetCurrencyPopUpText(item.MoneyType);
                tempContainer.priceText.text = TextFormat.CurrencyDigit(item.Price);
                tempContainer.discountParent.SetActive(false);
                tempContainer.promoImage.gameObject.SetActive(false);
                
                // Each item type gets its own layout. UI-data items and plain object items get
                // purchase handlers, while unlockable entries receive only icon and tier art here.
                if (item is ShopItemObjectUIData objectItemData)
                {
                    tempContainer.buttonShop.onClick.AddListener((() => Purchase(stock)));
                    tempContainer.shopDescription.stringText = objectItemData.ItemDescriptions;
                    // A bundle has no single icon, so the static image is hidden and iconPrefab is
                    // spawned in its place.
                    if (objectItemData.ItemPrefab.Length > 1)
                    {
                          tempContainer.shopImage.gameObject.SetActive(false);
                        Instantiate(objectItemData.iconPrefab,tempContainer.shopImageParent);
                    }
                    else
                    {
                        tempContainer.shopImage.sprite = objectItemData.Icon;
                    }
                    tempContainer.shopName.stringText = objectItemData.ItemNames;
                    tempContainer.backgroundImage.sprite = GetBackgroundTier(objectItemData.itemTier);
                    // Only tiers other than None and Medium keep the particle effect.
                    if (objectItemData.itemTier == RewardType.None ||
                        objectItemData.itemTier == RewardType.Medium)
                    {
                        tempContainer.particleEffect.SetActive(false);
                    }
                }else if (item is ShopItemUnlockableData unlockItemData)
                {
                    tempContainer.shopImage.sprite = unlockItemData.iconSprite;
                    tempContainer.backgroundImage.sprite = GetBackgroundTier(unlockItemData.itemTier);
                    if (unlockItemData.itemTier == RewardType.None ||
                        unlockItemData.itemTier == RewardType.Medium)
                    {
                        tempContainer.particleEffect.SetActive(false);
                    }
                }
                else if (item is ShopItemObject shopItemObject)
                {
                    // Plain ShopItemObject entries use the low-tier background without particles.
                    // Their image and names come from the prefab's PickablesScript when it has
                    // one.
                    tempContainer.buttonShop.onClick.AddListener((() => PurchaseClassic(stock)));
                    var catItem = shopItemObject.ItemPrefab.GetComponent<PickablesScript>();
                    
                    if(catItem)
                    {
                        tempContainer.shopImage.sprite = catItem.itemToPlace.UiPicture;
                        tempContainer.shopName.stringText = new[]
                        {catItem.itemToPlace.itemNameEn, catItem.itemToPlace.itemNameId};
                    }

                    tempContainer.backgroundImage.sprite = lowTierSprite;
                    tempContainer.particleEffect.SetActive(false);
                }
                // The entry shows the serialized amount now and follows later changes, including
                // the saved amounts applied at the end.
                tempContainer.SetStockAmount(stock.stockAmount);
                stock.onStockChange?.AddListener(tempContainer.SetStockAmount);
            }


            // Copies the counter so that each tab lambda keeps its own index. Capturing indexPool
            // directly would give every button the final count.
            int tabIndex = indexPool;
            container.button.onClick.AddListener(()=>ChangeTab(container.button.transform,tabIndex));
            indexPool++;

        }


        // Ad availability is checked again each time the tablet opens, not only once here.
        SceneInstance<GameManager>.Instance.playerScript.tabletMenu.OnOpenTablet.AddListener((() =>
        {
            adsButton.SetActive(Singleton<UnityAdsManager>.Instance.IsAdvertisementReady(AdType.RestockOnline, true));
        }));
        adsButton.SetActive(Singleton<UnityAdsManager>.Instance.IsAdvertisementReady(AdType.RestockOnline, true));
        SceneInstance<GameManager>.Instance.dayNightManager.timeChanged?.AddListener(UpdateStock);
        SceneInstance<GameManager>.Instance.playerScript.onPlayerSleep.AddListener((() =>
        {
            ChangeShopStockAmount(RESTOCK_VALUE);
        }));


        // Runs last so the saved amounts overwrite the serialized ones and fire onStockChange into
        // the entries wired above.
        SetShopStockAmount(saveShopStockList);
    }

    /// <summary>
    /// Handles ShopItemObjectUIData entries only, because of the cast. Every prefab of the item is
    /// spawned, so a bundle of three prefabs yields three objects for one price.
    /// </summary>
    public void Purchase(ShopStock stock)
    {
        var item = (ShopItemObjectUIData) stock.shopData;

        if (item.CheckPurchase(out _, SceneInstance<GameManager>.Instance.GetCurrencyBasedOnType(item.MoneyType)))
        {
            SceneInstance<GameManager>.Instance.ReduceCurrencyBasedOnType(item.MoneyType, item.Price);
            
            foreach (var prefab in item.ItemPrefab)
            {
                // Instantiating under a spawn point places the object there, and reparenting to
                // pickableItemsParent keeps that world position.
                var itiem = Instantiate(prefab, SceneInstance<GameManager>.Instance.pickupSpawn.GetRandomSpawnPoint());
                itiem.transform.parent = SceneInstance<GameManager>.Instance.pickableItemsParent;
            }

            // Stock is lowered after payment, and the setter notifies the UI entry.
            stock.stockAmount--;
            Singleton<AudioManager>.Instance.PlaySFX("cash");
        }
        else
        {
            Singleton<AudioManager>.Instance.PlaySFX("duck");
            PopupTextData popupTextData = new PopupTextData(TEXT_NO_MONEY,null);
            Singleton<PopupTextManager>.Instance.AddTextToQueue(popupTextData);
        }
    }
    /// <summary>
    /// Same flow as Purchase, for ShopItemObject entries, which spawn a single prefab.
    /// </summary>
    public void PurchaseClassic(ShopStock stock)
    {
        var item = (ShopItemObject) stock.shopData;

        if (item.CheckPurchase(out _, SceneInstance<GameManager>.Instance.GetCurrencyBasedOnType(item.MoneyType)))
        {
            SceneInstance<GameManager>.Instance.ReduceCurrencyBasedOnType(item.MoneyType, item.Price);
            
            var itiem = Instantiate(item.ItemPrefab, SceneInstance<GameManager>.Instance.pickupSpawn.GetRandomSpawnPoint());
            itiem.transform.parent = SceneInstance<GameManager>.Instance.pickableItemsParent;
            

            stock.stockAmount--;
            Singleton<AudioManager>.Instance.PlaySFX("cash");
        }
        else
        {
            Singleton<AudioManager>.Instance.PlaySFX("duck");
            PopupTextData popupTextData = new PopupTextData(TEXT_NO_MONEY,null);
            Singleton<PopupTextManager>.Instance.AddTextToQueue(popupTextData);
        }
    }

    /// <summary>
    /// Moves the focus marker to the tab button along x only, then shows only the scroll container
    /// at index and hides the rest.
    /// </summary>
    public void ChangeTab(Transform trans, int index)
    {
        focusObject.transform.position =
            new Vector3(trans.position.x, focusObject.transform.position.y, focusObject.transform.position.z);

        foreach (var container in shopUIContainer)
        {
            container.scrollContainer.SetActive(false);
        }

        shopUIContainer[index].scrollContainer.SetActive(true);
    }

    public void RestockAds()
    {
        
    }

    /// <summary>
    /// Adds val to every stock, and the ShopStock setter caps the result.
    /// </summary>
    private void ChangeShopStockAmount(int val)
    {
        foreach (var container in shopUIContainer)
        {
            foreach (var stock in container.shopStocks)
            {
                stock.stockAmount += val;
            }
        }
    }
    

    /// <summary>
    /// Matches saved entries to stocks by ItemID. Unknown IDs are skipped, and when IDs repeat only
    /// the first matching stock is set.
    /// </summary>
    private void SetShopStockAmount(List<OfflineDataManager.SaveShopStock> saveStocks)
    {
        
        for (int i = 0; i < saveStocks.Count; i++)
        {
            var stock = listStocks.Find(x => x.shopData.ItemID == saveStocks[i].itemID);
            if (stock != null)
                stock.stockAmount = saveStocks[i].stockAmount;
        }
    }

    /// <summary>
    /// Produces one save entry per stock in listStocks order, so Initialize must have run first.
    /// </summary>
    public List<OfflineDataManager.SaveShopStock> GetStockAmount()
    {
        List<OfflineDataManager.SaveShopStock> returnValue = new List<OfflineDataManager.SaveShopStock>();

        for (int i = 0; i < listStocks.Count; i++)
        {
            returnValue.Add(new OfflineDataManager.SaveShopStock(listStocks[i].shopData.ItemID,listStocks[i].stockAmount));
        }
        return returnValue;
    }
    
    private void UpdateStock(int hour, int minute, float timeOfDay)
    {
        // The restock fires on the first 00:00 event, and any other time clears the latch for the
        // next midnight.
        if (hour == HOUR_RESTOCK && minute == MINUTE_RESTOCK)
        {
            if (!hasRestocked)
            {
                ChangeShopStockAmount(RESTOCK_VALUE);

                hasRestocked = true;
            }
        }
        else
        {
            hasRestocked = false;
        }
    }

    /// <summary>
    /// Maps None, Medium and High to their sprites; any other RewardType returns null.
    /// </summary>
    private Sprite GetBackgroundTier(RewardType type)
    {
        Sprite returnVal = null;
        switch (type)
        {
            case RewardType.None:
                returnVal =  lowTierSprite;
                break;
            case RewardType.Medium:
                returnVal =  mediumTierSprite;
                break;
            case RewardType.High:
                returnVal =  highTier;
                break;
        }

        return returnVal;
    }
}

/// <summary>
/// One shop tab: its stocks, the scroll view shown for it, the parent for its entries and its tab
/// button.
/// </summary>
[Serializable]
public class ShopUIContainer
{
    public ShopStock[] shopStocks;
    public GameObject scrollContainer;
    public Transform spawnParent;
    public ButtonWithSound button;
}

/// <summary>
/// Live stock count for one shop item, with change notifications for the UI.
/// </summary>
[Serializable]
public class ShopStock
{
    public ShopItemBase shopData;

    public const int MAXIMUM_ONLINE_STOCK = 10;
    
    [SerializeField] private int _stockAmount;
    [HideInInspector] public UnityEventInt onStockChange = new UnityEventInt();

    public int stockAmount
    {
        get => _stockAmount;
        // Only an upper cap of MAXIMUM_ONLINE_STOCK is applied. Capping assigns through the
        // property again, so listeners get the capped value from that inner call and again from
        // this one.
        set
        {
            _stockAmount = value;
            if (_stockAmount > MAXIMUM_ONLINE_STOCK)
            {
                stockAmount = MAXIMUM_ONLINE_STOCK;

            }
            onStockChange?.Invoke(_stockAmount);
        }
    }
}
