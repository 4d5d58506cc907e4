/*
 * Keeps a hovered flag that subclasses can extend through the virtual hover callbacks.
 */
using UnityEngine;

public class HoverEventBaseClass : MonoBehaviour
{
    private bool isHovered = false;
    /// <summary>
    /// Overrides should call base so that the isHovered flag stays current.
    /// </summary>
    public virtual void Hovered()
    {
        isHovered = true;
    }

    public virtual void Unhovered()
    {
        isHovered = false;
    }
}
