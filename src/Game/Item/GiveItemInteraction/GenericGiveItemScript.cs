/*
 * Lets an object receive an item from the player and forwards the given GameObject to listeners
 * through a UnityEvent. It also exposes localised interaction names and a text colour picked from
 * the interaction type. buildItems is a serialized list of BuildItem entries.
 */
using BuildSystem;
using UnityEngine;
using UnityEngine.Events;

public class GenericGiveItemScript : MonoBehaviour
{
    [Header("Nama item nya kasih %item%")]
    public string interactionNameEn;
    public string interactionNameId;
    public bool isInteractable = true;
    public TypeOfInteraction typeOfInteraction = TypeOfInteraction.InteractItem;
    Color _itemTextColor;


    /// <summary>
    /// Purchase, Pickable and InteractItem each parse a fixed hex colour into the cached
    /// _itemTextColor field, which is then returned. The colour is parsed again on every read.
    /// </summary>
    public Color itemNameTextColor
    {
        get
        {
            // purchase
            if (typeOfInteraction == TypeOfInteraction.Purchase)
            {
                ColorUtility.TryParseHtmlString("#94FF86", out _itemTextColor);
            }
            // pick
            else if (typeOfInteraction == TypeOfInteraction.Pickable)
            {
                ColorUtility.TryParseHtmlString("#AAFFF3", out _itemTextColor);
            }
            // npc
            else if (typeOfInteraction == TypeOfInteraction.InteractItem)
            {
                ColorUtility.TryParseHtmlString("#FFA5C7", out _itemTextColor);
            }
            // default
            else if (typeOfInteraction == TypeOfInteraction.InteractItem)
            {
                ColorUtility.TryParseHtmlString("#FFFFFF", out _itemTextColor);
            }

            return _itemTextColor;
        }
    }

    [SpaceAttribute]
    public BuildItem[] buildItems;
    public UnityEvent<GameObject> WhenGiveItem = new UnityEvent<GameObject>();

    /// <summary>
    /// Listeners receive the handed-in object, and with no listeners the call does nothing.
    /// </summary>
    public void GiveItem(GameObject pickItem)
    {
        WhenGiveItem?.Invoke(pickItem);
    }
}
