/*
 * UI panel for one PaintShopGroup: SetPaintShopGroup stores the group and then refreshes colours
 * and display, and SetUnlock toggles the sold panel together with the group's can objects.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PaintUIShop : MonoBehaviour
{
    private PaintShopGroup _paintShopGroup;

    [SerializeField]
    private TextMeshProUGUILanguage _shopName;
    [SerializeField]
    private Image[] _coloursImage;
    [SerializeField]
    private TextMeshProUGUI _shopSpecialPrice;
    [SerializeField]
    private GameObject _soldPanel;
    [SerializeField]
    private Image[] _texturesImage;

    public void SetPaintShopGroup(PaintShopGroup shop)
    {
        _paintShopGroup = shop;
        SetColors();
        SetUIDisplay();
    }

    public void SetUIDisplay()
    {
    }

    private void SetColors()
    {
    }

    /// <summary>
    /// SetPaintShopGroup must have run first, since the group is read here; one flag drives both
    /// objects, so the sold panel is visible exactly when the cans are.
    /// </summary>
    public void SetUnlock(bool state)
    {
        _soldPanel.SetActive(state);
        _paintShopGroup.PaintCanGroup.SetActive(state);
    }

    public void PurchaseSpecialItem()
    {
    }
}
