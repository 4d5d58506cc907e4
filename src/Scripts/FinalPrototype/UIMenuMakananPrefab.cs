/*
 * Holds references for one menu card on the tablet. TurnMenu shows the card as switched on or off
 * by swapping which button is tinted with pressedBtnColor and which button image is visible. It
 * also shows a foreground panel over the card while the menu is off.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIMenuMakananPrefab : MonoBehaviour
{
    public TextMeshProUGUILanguage menuNameText;
    public Image mangkokImage;

    [Header("Buttons")]
    public Button onMenuButton;
    public Button offMenuButton;

    public Image onMenuBtnImage;
    public Image offMenuBtnImage;
    public Image onMenuImage;
    public Image offMenuImage;
    public TextMeshProUGUILanguage onMenuText;
    public TextMeshProUGUILanguage offMenuText;

    public Color pressedBtnColor;

    [Header("Panel")]
    public GameObject objPanelForeground;

    [Header("Currency")]
    public TextMeshProUGUI currencyText;
    public Image currencyImage;

    [Space]
    public Transform stockMakananParent;

    public void TurnMenu(bool state)
    {
        if (state)
        {
            // When on, the on side is tinted and its button image hidden. The off button image
            // stays clickable, and the foreground panel is removed.
            onMenuImage.color = pressedBtnColor;
            onMenuText.color = pressedBtnColor;

            offMenuImage.color = Color.white;
            offMenuText.color = Color.white;

            onMenuBtnImage.enabled = false;
            offMenuBtnImage.enabled = true;

            objPanelForeground.SetActive(false);
            return;
        }

        // When off, the colours and button images are mirrored and the foreground panel covers the
        // card.
        onMenuImage.color = Color.white;
        onMenuText.color = Color.white;

        offMenuImage.color = pressedBtnColor;
        offMenuText.color = pressedBtnColor;

        onMenuBtnImage.enabled = true;
        offMenuBtnImage.enabled = false;

        objPanelForeground.SetActive(true);
    }
}
