/*
 * Base class for popup text prefabs. SetData applies a PopupTextData to the text, colour, icon,
 * background and hold time, using the inspector defaults where the data leaves a value unset. If
 * the popup is still animating and isAbleToChangeOnHold allows it, SetData restarts the hold;
 * otherwise it animates in. Subclasses supply the three animation steps, and handlers of
 * onAnimateHoldComplete act as predicates that InvokeOnAnimationHoldComplete combines.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[Serializable]
public abstract class BasePopupTextPrefab : MonoBehaviour
{
    [Header("References")]
    public TextMeshProUGUILanguage popupText;
    public Image popupIcon;
    public Image popupBackground;
    public Sprite defaultBackgroundSprite;

    [Header("Data")]
    public Color defaultTextColor = Color.white;
    public float defaultDurationHold = 2f;

    public string defaultSFXPopup = "";

    [Space]
    [Tooltip("If the animation hold has ended, if set to true, then no need to animate out.")]
    public bool isAbleToChangeOnHold = true;

    [Range(0, 1)]
    public float durationSameTextMultiplier = 0.5f;

    [Header("Runtime")]
    public bool IsPopupStillAnimating = false;

    [Header("Events")]
    public UnityEvent<BasePopupTextPrefab> onAnimateComplete = new UnityEvent<BasePopupTextPrefab>();
    public delegate bool PredicateBasePopupTextPrefab(BasePopupTextPrefab prefab);
    public event PredicateBasePopupTextPrefab onAnimateHoldComplete;


    protected PopupTextData _currData;
    protected float _durationHoldUsed;

    public virtual void SetData(PopupTextData data)
    {
        this._currData = data;

        // Compares only the first entry of the old and new text arrays, and only while a popup is
        // still showing.
        bool isSameText = IsPopupStillAnimating && popupText.stringText[0] == data.textLanguage[0];

        popupText.stringText = data.textLanguage;
        // A text colour with zero alpha counts as unset and falls back to defaultTextColor.
        popupText.color = data.textColor.a == 0 ? defaultTextColor : data.textColor;
        popupIcon.sprite = data.iconSprite;
        popupBackground.sprite = data.backgroundSprite == null ? defaultBackgroundSprite : data.backgroundSprite;
        // A hold of zero or less uses the default.
        _durationHoldUsed = data.durationHold > 0 ? data.durationHold : defaultDurationHold;

        if (isAbleToChangeOnHold && isSameText)
        {
            // For example, with the default 2 s hold and a multiplier of 0.5, repeating the same
            // text while it is still shown holds for only 1 s.
            _durationHoldUsed *= durationSameTextMultiplier;
        }


        if (IsPopupStillAnimating && isAbleToChangeOnHold)
        {
            // Re-enters the hold phase instead of animating in again while the popup is already on
            // screen.
            AnimateHold();
        }
        else
        {
            AnimateIn();
        }
    }

    public abstract void AnimateIn(params object[] parameter);
    public abstract void AnimateHold(params object[] parameter);
    public abstract void AnimateOut(params object[] parameter);

    /// <returns>The predicate result.</returns>
    public bool InvokeOnAnimationHoldComplete()
    {
        if (this.onAnimateHoldComplete == null)
            return true;

        bool result = true;
        foreach (PredicateBasePopupTextPrefab predicate in this.onAnimateHoldComplete.GetInvocationList())
        {
            result = predicate(this);

            if (!result)
                break;
        }

        return result;
    }

    public void RemoveAllOnAnimationHoldComplete()
    {
        // Drops every subscriber at once, which only this class can do with the event field.
        this.onAnimateHoldComplete = null;
    }
}
