/*
 * Holds one UI entry's image and localized text, tagged by id.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIBaksoParentScript : MonoBehaviour
{
    public string id;
    public Image baksoImage;
    public TextMeshProUGUILanguage baksoText;
}
