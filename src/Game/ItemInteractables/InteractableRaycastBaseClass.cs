/*
 * Base for objects the player targets by raycast. It holds the localised interaction names and a
 * type that sets the colour of the name text, plus a virtual Interact for subclasses.
 */
using UnityEngine;

public class InteractableRaycastBaseClass : MonoBehaviour
{
    [Header("Interaction Name")]
    public string interactionNameEn;
    public string interactionNameId;
    public TypeOfInteraction typeInteraction = TypeOfInteraction.Purchase;
    Color _itemTextColor;


    /// <summary>
    /// Each listed interaction type parses a fixed hex colour into _itemTextColor, and the getter
    /// returns that field.
    /// </summary>
    public Color itemNameTextColor
    {
        get
        {
            // purchase
            if (typeInteraction == TypeOfInteraction.Purchase) 
            {
                if (ColorUtility.TryParseHtmlString("#94FF86", out _itemTextColor)) ;
            }
            // pick
            else if (typeInteraction == TypeOfInteraction.Pickable) 
            {
                if (ColorUtility.TryParseHtmlString("#AAFFF3", out _itemTextColor)) ;
            }
            // npc
            else if (typeInteraction == TypeOfInteraction.InteractItem) 
            {
                if (ColorUtility.TryParseHtmlString("#FFA5C7", out _itemTextColor)) ;
            }
            // default
            else if (typeInteraction == TypeOfInteraction.InteractItem) 
            {
                ColorUtility.TryParseHtmlString("#FFFFFF", out _itemTextColor);
            }

            return _itemTextColor;
        }
    }
    /// <summary>
    /// Empty on purpose so that subclasses such as BaseItemAura decide what interacting does.
    /// </summary>
    public virtual void Interact()
    {
        
    }
}
