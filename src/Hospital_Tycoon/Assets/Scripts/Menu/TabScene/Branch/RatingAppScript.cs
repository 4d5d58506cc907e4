/*
 * Builds a rating screen with three parts: a row of stars, a grid of customer icons, and a popup
 * that describes one customer. The stars compare the player's current rating with the highest
 * rating the player can reach. The customer icons are grouped by type, and each type is coloured
 * or greyed depending on whether the current rating meets that type's minimum. Start creates every
 * star, menu item and customer widget once from the spawner and menu data, and it wires each
 * customer button to fill and open the popup. It then subscribes CheckRating to the rating-change
 * event and calls it once, so the screen starts in sync. CheckRating and the popup read the
 * _listStar, _listCustomers and _listBakso lists that Start fills, so Start must run before
 * either.
 */
using TMPro;
using UnityEngine;

public class RatingAppScript : MonoBehaviour
{
    [Header("Rating")]
    public Transform starGroup;
    public UIStarParentScript starPrefab;
    /// <summary>
    /// Holds one star widget per rating point, with index 0 as the leftmost star. CheckRating
    /// indexes it by whole rating points.
    /// </summary>
    private System.Collections.Generic.List<UIStarParentScript> _listStar = new System.Collections.Generic.List<UIStarParentScript>();
    /// <summary>
    /// The popup writes _listCustomerStar at indexes 0 to maxRating - 1, so that array is expected
    /// to have at least maxRating entries.
    /// </summary>
    public int maxRating;
    public Sprite starFilling;
    public Sprite starFilled;

    [Header("Customer Unlocked")]
    public Transform customerGroup;
    public UICustomerGridParentScript customerPrefab;
    /// <summary>
    /// Pairs a customer type's unlock threshold with the grid widgets made for each of its prefab
    /// variants, so CheckRating can lock or unlock them together.
    /// </summary>
    [System.Serializable]
    private class CustomerType
    {
        public float minimalRating;
        public UICustomerGridParentScript[] customerGrid;
    }
    public Color customerLockedColor = new Color(115, 115, 115, 255);
    /// <summary>
    /// CheckRating indexes this array by a type's position in _listCustomers, so it needs one
    /// colour per spawner entry, in spawner order.
    /// </summary>
    public Color[] customerTypeColor;
    private System.Collections.Generic.List<CustomerType> _listCustomers = new System.Collections.Generic.List<CustomerType>();

    [Header("Popup")]
    public AnimationOpenClose darkBG;
    public AnimationOpenClose popupWindow;

    [Header("Popup Content")]
    public UnityEngine.UI.Image customerImage;
    public TextMeshProUGUILanguage customerTypeText;
    public TextMeshProUGUILanguage patienceAttributeText;
    public TextMeshProUGUILanguage eatSpeedAttributeText;
    public TextMeshProUGUILanguage drinkPayAttributeText;
    public UIBaksoParentScript baksoPrefab;
    public Transform baksoParent;
    /// <summary>
    /// Holds one widget per menu entry, all created in Start. GetUIBakso finds them by id, and the
    /// popup shows only the subset a customer orders.
    /// </summary>
    private System.Collections.Generic.List<UIBaksoParentScript> _listBakso = new System.Collections.Generic.List<UIBaksoParentScript>();
    public UnityEngine.UI.Image[] _listCustomerStar = new UnityEngine.UI.Image[0];

    [Header("Patience Customer Attributes")]
    public string[] patienceTextGood = new string[2];
    public string[] patienceTextNormal = new string[2];
    public string[] patienceTextBad = new string[2];
    /// <summary>
    /// A longer wait is better. A duration above 100 counts as good, 70 to 100 as normal, and below
    /// 70 as bad.
    /// </summary>
    const float PATIENCE_GOOD = 100;
    const float PATIENCE_NORMAL = 70;

    [Header("Speed Eating Customer Attributes")]
    public string[] speedEatingTextGood = new string[2];
    public string[] speedEatingTextNormal = new string[2];
    public string[] speedEatingTextBad = new string[2];
    /// <summary>
    /// The eating scale runs the other way: a duration above 50 is bad, 30 to 50 is normal, and
    /// below 30 is good.
    /// </summary>
    const float SPEED_EATING_BAD = 50;
    const float SPEED_EATING_NORMAL = 30;


    public void Start()
    {
        //Instantiate Star
        for (int i = 0; i < maxRating; i++)
        {
            _listStar.Add(Instantiate(starPrefab, starGroup));
        }
        foreach (var menu in MenuMakananInstance.Instance.menuMakananData)
        {
            var itemScript = Instantiate(baksoPrefab, baksoParent);
            itemScript.id = menu.menuID;
            itemScript.baksoImage.sprite = menu.mangkokImage;
            itemScript.baksoText.stringText = menu.menuName;
            _listBakso.Add(itemScript);
        }

        // Each spawner entry becomes one CustomerType, and each prefab variant inside that entry
        // gets its own icon in the grid.
        for (int custIdx = 0; custIdx < GameManager.Instance.npcSpawner.customerPrefabs.Length; custIdx++)
        {
            var customerPrefab = GameManager.Instance.npcSpawner.customerPrefabs[custIdx];
            CustomerType customerType = new CustomerType();
            customerType.minimalRating = customerPrefab.minRating;
            customerType.customerGrid = new UICustomerGridParentScript[customerPrefab.customerPrefab.Length];

            for (int i = 0; i < customerPrefab.customerPrefab.Length; i++)
            {
                // this.customerPrefab is the UI grid prefab. The local customerPrefab is the
                // spawner entry that supplies the data.
                customerType.customerGrid[i] = Instantiate(this.customerPrefab, customerGroup);
                var scriptCustomerNPC = customerPrefab.customerPrefab[i].GetComponent<CustomerNPCScript>();
                customerType.customerGrid[i].customerIcon.sprite = scriptCustomerNPC.customerIconForRatingApp;

                // The copy gives each listener its own index. A lambda that captured i directly
                // would share the single loop variable and see its final value.
                var tempIdx = i;

                customerType.customerGrid[tempIdx].customerBtn.onClick.AddListener(() =>
                {
                    customerTypeText.stringText = customerPrefab.customerTypeName;
                    customerImage.sprite = customerType.customerGrid[tempIdx].customerIcon.sprite;


                    SetCustomerPatience(customerPrefab.waitDuration);
                    SetCustomerEat(customerPrefab.eatDuration);
                    SetPayDrinkText(customerPrefab.payDrinkMultiplier);

                    // Every menu widget is hidden first, so items left visible by the previous
                    // customer do not stay on screen.
                    HideGameobjctListBakso();
                    foreach (var itemMenu in customerPrefab.menus)
                    {
                        var item = GetUIBakso(itemMenu.menuID);
                        item.SetActive(true);
                    }

                    // For example, a minRating of 2.5 fills stars 0 and 1, fills star 2 to 0.5
                    // with starFilling, and empties stars 3 onward. A minRating of 3 fills stars 0
                    // to 2.
                    var minRating = customerPrefab.minRating;
                    //Set UI star nya
                    //Get normal number
                    var minRatingFloor = Mathf.Floor(minRating);
                    int _cntr;
                    for (_cntr = 0; _cntr < minRatingFloor; _cntr++)
                    {
                        _listCustomerStar[_cntr].fillAmount = 1;
                        _listCustomerStar[_cntr].sprite = starFilled;
                    }
                    var minRatingFloatVal = minRating % 1;
                    // On a whole rating, _cntr is one past the last full star. Stepping it back
                    // makes the emptying loop start right after that star.
                    if (minRatingFloatVal == 0)
                        _cntr--;
                    else
                    {
                        _listCustomerStar[_cntr].fillAmount = minRatingFloatVal / 1;
                        _listCustomerStar[_cntr].sprite = starFilling;
                    }
                    //Yg ga di set di isi 0
                    for (int starIdx = _cntr + 1; starIdx < maxRating; starIdx++)
                    {
                        _listCustomerStar[starIdx].fillAmount = 0;
                    }

                    darkBG.ButtonAnimationOpen();
                    popupWindow.ButtonAnimationOpen();
                });
            }

            _listCustomers.Add(customerType);
        }

        // Every star starts locked, black and empty. CheckRating then unlocks only as many stars
        // as the reachable maximum needs.
        for (int i = 0; i < maxRating; i++)
        {
            _listStar[i].starFill.fillAmount = 0;
            _listStar[i].starBG.fillAmount = 1;
            _listStar[i].starBG.color = Color.black;
            _listStar[i].starLock.SetActive(true);
        }

        GameManager.Instance.onRatingChange.AddListener(CheckRating);
        // Calling CheckRating once after subscribing draws the current state without waiting for
        // the first change event.
        CheckRating(GameManager.Instance.Rating);
    }

    /// <summary>
    /// Reads GameManager.Instance.Rating rather than val. For example, with rating 2.5 and max 3.7:
    /// stars 0 and 1 are full, star 2 is half filled, star 3 shows a grey background filled to 0.7,
    /// and later stars are left in their earlier state.
    /// </summary>
    public void CheckRating(float val)
    {
        //Rating
        var ratingFloor = Mathf.Floor((float)GameManager.Instance.Rating);
        int i = 0;
        // A rating of zero skips this block, so i stays 0 and every star up to the maximum gets an
        // empty fill.
        if ((float)GameManager.Instance.Rating != 0)
        {
            for (; i < ratingFloor; i++)
            {
                _listStar[i].starFill.fillAmount = 1;
                _listStar[i].starFill.sprite = starFilled;
                _listStar[i].starBG.fillAmount = 1;
                _listStar[i].starBG.color = Color.grey;
                _listStar[i].starLock.SetActive(false);
            }
            var ratingRemain = (float)GameManager.Instance.Rating % 1;
            // For example, with rating 3 the loop ends with i at 3, and stepping back gives 2. At
            // j = 2 the test 2 >= 3 fails, so that star keeps its fill.
            if (ratingRemain == 0)
            {
                i--;
            }
            else
            {
                _listStar[i].starFill.fillAmount = ratingRemain / 1;
                _listStar[i].starFill.sprite = starFilling;
                _listStar[i].starLock.SetActive(false);
            }
        }

        var floorRating = Mathf.Floor(StatsSceneInstance.Instance.GetMaxRating());
        int j = i;
        for (; j < floorRating; j++)
        {
            // Only stars at or past the current rating are emptied. The partly filled star set
            // above keeps its fill.
            if (j >= (float)GameManager.Instance.Rating) _listStar[j].starFill.fillAmount = 0;
            _listStar[j].starBG.fillAmount = 1;
            _listStar[j].starBG.color = Color.grey;
            _listStar[j].starLock.SetActive(false);
        }

        var ratingPotential = StatsSceneInstance.Instance.GetMaxRating() % 1;
        // The fractional part of the maximum shows as a partly filled grey background on the star
        // just past the whole-number maximum.
        if (ratingPotential != 0)
        {
            _listStar[j].starBG.fillAmount = ratingPotential / 1;
            _listStar[j].starBG.color = Color.grey;
            _listStar[j].starLock.SetActive(false);
        }
        //-----------------------------

        int k = 0;
        // k counts customer types in _listCustomers order, matching the order of
        // customerTypeColor.
        foreach (var data in _listCustomers)
        {
            foreach (var grid in data.customerGrid)
            {
                // The test uses >=, so a rating that exactly equals the threshold unlocks the
                // type.
                if ((float)GameManager.Instance.Rating >= data.minimalRating)
                {
                    grid.customerIcon.color = UnityEngine.Color.white;
                    grid.imageParent.color = customerTypeColor[k];
                }
                else
                {
                    grid.customerIcon.color = customerLockedColor;
                    grid.imageParent.color = customerLockedColor;
                }
            }
            k++;
        }
    }

    /// <summary>
    /// For example, 100.5 gives the good text in green, 100 or 80 gives the normal text in white,
    /// and 69 gives the bad text in red.
    /// </summary>
    private void SetCustomerPatience(float dur)
    {
        string[] text = new string[0];
        //patience
        if (dur > PATIENCE_GOOD)
        {
            text = patienceTextGood;
            patienceAttributeText.color = Color.green;
        }
        else if (dur >= PATIENCE_NORMAL && dur <= PATIENCE_GOOD)
        {
            text = patienceTextNormal;
            patienceAttributeText.color = Color.white;
        }
        else
        {
            text = patienceTextBad;
            patienceAttributeText.color = Color.red;
        }

        patienceAttributeText.stringText = text;
    }

    /// <summary>
    /// For example, 60 gives the bad text in red, 30 gives the normal text in white, and 20 gives
    /// the good text in green.
    /// </summary>
    private void SetCustomerEat(float dur)
    {
        string[] text = new string[0];
        if (dur > SPEED_EATING_BAD)
        {
            text = speedEatingTextBad;
            eatSpeedAttributeText.color = Color.red;
        }
        else if (dur >= SPEED_EATING_NORMAL && dur <= SPEED_EATING_BAD)
        {
            text = speedEatingTextNormal;
            eatSpeedAttributeText.color = Color.white;
        }
        else
        {
            text = speedEatingTextGood;
            eatSpeedAttributeText.color = Color.green;
        }

        eatSpeedAttributeText.stringText = text;
    }

    private void SetPayDrinkText(float multiplier)
    {
        // The float goes through default formatting, so a multiplier of 1.5 gives "Pays 1.5x" on
        // the first line.
        string[] text = { string.Format("Pays {0}x\nthe price", multiplier), string.Format("Bayar {0}x dari harga minum", multiplier) };
        drinkPayAttributeText.stringText = text;
    }

    private GameObject GetUIBakso(string id)
    {
        // Returns the first widget whose id matches the menu id.
        return _listBakso.Find(x => x.id == id).gameObject;
    }

    private void HideGameobjctListBakso()
    {
        for(int i = 0; i < _listBakso.Count; i++)
        {
            _listBakso[i].gameObject.SetActive(false);
        }
    }
}
