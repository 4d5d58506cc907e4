/*
 * Holds the icon and amount text for one stock requirement row on a menu card.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIStockMakananPrefab : MonoBehaviour
{
    public TextMeshProUGUI stockText;
    public Image stockImage;
}
