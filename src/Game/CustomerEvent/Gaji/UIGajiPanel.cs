/*
 * Holds the UI references for one worker pay panel: the NPC header, the pay controls with price
 * and timer, and a lock overlay that starts locked.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIGajiPanel : MonoBehaviour
{
    /// <summary>
    /// Hidden from the inspector and assigned at runtime to the worker that this panel pays.
    /// </summary>
    [HideInInspector]
    public KaryawanScript karyawanScript;

    [Header("Top NPC")]
    public Image imageNPC;
    public TextMeshProUGUI nameNPC;
    public TextMeshProUGUILanguage infoNPC;

    [Header("Bottom NPC")]
    public Button payBtn;
    public Image currencyImage;
    public TextMeshProUGUILanguage priceText;
    public TextMeshProUGUI timerPayText;

    [Header("Locked")]
    public GameObject lockedPanel;
    [HideInInspector] public bool isLocked = true;
}
