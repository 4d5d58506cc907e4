/*
 * One UI row that shows a drink's icon and count and remembers the item id it was built for.
 */
using UnityEngine;
using UnityEngine.UI;

public class DrinkItemUI : MonoBehaviour
{
    public Image drinkIcon;
    public TMPro.TextMeshProUGUI totalDrinkText;
    [HideInInspector]
    public string itemId;

    public void Init(Sprite sprite, string id, int total)
    {
        itemId = id;
        drinkIcon.sprite = sprite;
        totalDrinkText.text = total.ToString();
    }
}
