/*
 * Holds the catalogue of menu assets and the player's owned menus, and builds a tablet card for
 * each owned menu. Card buttons switch the menu on or off by writing to the shared player entry. A
 * repeating coroutine picks a trending menu and multiplier, which GetMenuMakananPrice applies.
 * Each pick is broadcast to the trending news UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Linq;

public class MenuMakananInstance : SceneInstance<MenuMakananInstance>
{
    [Header("Menu Makanan Data")]
    [ExposedObjectReference] public MenuMakananData[] menuMakananData;

    [Header("UI Tablet")]
    public UIMenuMakananPrefab UImenuMakananPrefab;
    public UIStockMakananPrefab UIStockMakanan;
    public Transform menuSpawnParent;

    /// <summary>
    /// The menu with this ID is always switched on, and its on/off buttons are hidden.
    /// </summary>
    private static readonly string DATA_DEFAULT = "menu-1";

    [Header("Save Menu Makanan Player")]
    public List<MenuMakananPlayer> menuMakananPlayers = new List<MenuMakananPlayer>();

    /// <summary>
    /// Returns the first asset whose menuID matches, or null when none does.
    /// </summary>
    public MenuMakananData GetMenuMakananID(string id)
    {
        return System.Array.Find(menuMakananData, x => x.menuID == id);
    }

    public bool IsMenuMakananAvailable(string id)
    {
        // A menu the player doesn't own counts as unavailable.
        bool val = false;

        var result = menuMakananPlayers.Find(x => x.menuID == id);
        if (result != null)
            val = result.isUsed;

        return val;
    }

    public void AddMenuMakananPlayer(string id)
    {
        // New menus start switched off, except the default ID, which CreateUIMenuMakanan forces
        // on.
        MenuMakananPlayer tmp = new MenuMakananPlayer();
        tmp.menuID = id;
        tmp.isUsed = false;

        AddMenuMakananPlayer(tmp);
    }

    public void AddMenuMakananPlayer(MenuMakananPlayer menuPlayer)
    {
        if (menuPlayer == null)
            return;

        // IDs are not checked for duplicates. Adding the same ID twice gives two entries and two
        // cards.
        menuMakananPlayers.Add(menuPlayer);
        CreateUIMenuMakanan(menuPlayer);
    }

    void CreateUIMenuMakanan(MenuMakananPlayer menu)
    {
        var data = GetMenuMakananID(menu.menuID);
        // Without a matching asset no card is built, but the entry stays in the list.
        if (data)
        {
            var tmpUI = Instantiate(UImenuMakananPrefab, menuSpawnParent);
            tmpUI.currencyText.text = TextFormat.CurrencyDigit(data.moneyAmount);
            tmpUI.currencyImage.sprite = SceneInstance<GameManager>.Instance.GetCurrencyImage(data.payCustomerMoneyType);
            tmpUI.mangkokImage.sprite = data.mangkokImage;
            tmpUI.menuNameText.stringText = data.menuName;
            foreach(var item in data.menuMakananStock)
            {
                // Adds one stock row per requirement, for example two rows for a menu that needs
                // two stock types.
                var tmpItem = Instantiate(UIStockMakanan, tmpUI.stockMakananParent);
                tmpItem.stockImage.sprite = SceneInstance<GameManager>.Instance.gerobak.GetStockImage(item.stockType);
                tmpItem.stockText.text = TextFormat.CurrencyDigit(item.stockAmount);
            }

            if (data.menuID == DATA_DEFAULT)
            {
                menu.isUsed = true;
                tmpUI.TurnMenu(true);
                tmpUI.offMenuButton.gameObject.SetActive(false);
                tmpUI.onMenuButton.gameObject.SetActive(false);
            }
            else
            {
                tmpUI.TurnMenu(menu.isUsed);

                // The lambdas capture the same MenuMakananPlayer object that is stored in
                // menuMakananPlayers, so a click changes the list entry itself.
                tmpUI.onMenuButton.onClick.AddListener(()=> {
                    menu.isUsed = true;
                });

                tmpUI.offMenuButton.onClick.AddListener(()=> {
                    menu.isUsed = false;
                });
            }

        }
    }

    #region Trending Data
    [Header("Current Trending Values")]
    public UIMenuTrending UIMenuTrendingScript;
    /// <summary>
    /// Both fields are unset until the first RandomizeTrendingFood call. Until then, prices have no
    /// multiplier.
    /// </summary>
    string currentTrendingMakanan;
    float currentTrendingMpy;
    /// <summary>
    /// The value is in seconds, 660 s being 11 minutes. WaitForSeconds uses scaled time, so the
    /// wait stops while timeScale is 0.
    /// </summary>
    public float durationMenuChange = 660; //11 Menit
    [HideInInspector] public UnityEvent<string[], float, Sprite> onMenuTrendingChange;

    public float GetMenuMakananPrice(string id)
    {
        float val = GetMenuMakananID(id).moneyAmount;
        // Only the current trending ID gets the multiplier. For example, 8000 at 1.75 gives 14000.
        // Any other menu returns its base amount.
        if (string.Equals(currentTrendingMakanan, id))
            val *= currentTrendingMpy;

        return val;
    }

    void Start()
    {
        // The UI listener is attached before the first pick, so the trending panel receives even
        // the initial choice.
        onMenuTrendingChange.AddListener(UIMenuTrendingScript.ChangeTrending);
        GameManager.WaitUntilInitialize(() =>
        {
            // The repeating timer starts and an immediate pick is made, so a trending menu exists
            // from the start.
            StartCoroutine(CoroutineTrendingFood());
            RandomizeTrendingFood();
        });
    }

    IEnumerator WaitInitialize()
    {
        yield return new WaitUntil(() => SceneInstance<GameManager>.Instance.IsFinishLoading);
        StartCoroutine(CoroutineTrendingFood());
        RandomizeTrendingFood();
    }

    IEnumerator CoroutineTrendingFood()
    {
        // After each wait it picks again and starts a new instance of itself, so it repeats every
        // durationMenuChange seconds.
        yield return new WaitForSeconds(durationMenuChange);
        RandomizeTrendingFood();
        StartCoroutine(CoroutineTrendingFood());
    }

    void RandomizeTrendingFood()
    {
        // Only assets with canTrending are candidates. Random.Range with int arguments excludes
        // the upper bound, so indexes stay within 0..Length-1.
        var dataAvailable = menuMakananData.Where(x => x.canTrending).ToArray();
        var tmp = dataAvailable[UnityEngine.Random.Range(0, dataAvailable.Length)];

        currentTrendingMakanan = tmp.menuID;
        // The multiplier is chosen independently of the menu, from that menu's own moneyMpy array.
        currentTrendingMpy = tmp.moneyMpy[UnityEngine.Random.Range(0, tmp.moneyMpy.Length)];
        onMenuTrendingChange?.Invoke(tmp.menuName, currentTrendingMpy, tmp.mangkokImage);
    }
    #endregion
}

[System.Serializable]
public class MenuMakananPlayer
{
    public bool isUsed;
    /// <summary>
    /// Defaults to the same ID as DATA_DEFAULT.
    /// </summary>
    public string menuID = "menu-1";

    public MenuMakananPlayer() { }

    public MenuMakananPlayer(string menuID, bool isUsed)
    {
        this.menuID = menuID;
        this.isUsed = isUsed;
    }
}
