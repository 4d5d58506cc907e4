/*
 * A Button that plays its click sound through AudioManager before the normal click handling, only
 * for left clicks on an active, interactable button, and only when AudioManager exists.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonWithSound : Button
{
    [Header("Sound")]
    [AudioDataSelector] public string clickSound = "buttonClickPixel";

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable() && Singleton<AudioManager>.Instance != null)
        {
            Singleton<AudioManager>.Instance.PlaySFX(clickSound);
        }

        base.OnPointerClick(eventData);
    }
}
