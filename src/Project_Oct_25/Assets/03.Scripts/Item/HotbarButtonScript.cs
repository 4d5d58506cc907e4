/*
 * Holds the background and item Images that InventoryScript recolors for each hotbar slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class HotbarButtonScript : MonoBehaviour
{
    public Image buttonBG;
    public Image itemImage;
    
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
