/*
 * Base trigger event that holds the interaction's display names and colour and has a no-op Execute
 * for subclasses.
 */
using UnityEngine;

public class TriggerEventBaseClass : MonoBehaviour, ITriggerEvent
{
    public bool isInteractionToggleEnter = false;
    public string interactionNameEn;
    public string interactionNameId;
    /// <summary>
    /// Colour32 values 170, 255, 243 with an alpha of 200 out of 255.
    /// </summary>
    public Color interactionNameTextColor = new Color32(170, 255, 243, 200);

    /// <summary>
    /// Left empty so that subclasses such as OnTriggerTesting choose what executing the trigger
    /// does.
    /// </summary>
    public virtual void Execute()
    {
            
    }
}
