/*
 * A popup text item that slides its RectTransform between anchored positions with LeanTween.
 * AnimateIn shows the object, plays a sound and tweens inward; on completion AnimateHold waits the
 * hold duration, and then AnimateOut tweens away, hides the object and raises onAnimateComplete.
 * _ltAnimID tracks whichever tween or delayed call is running, so SetData can cancel it when new
 * data arrives mid-animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class MovePopupTextPrefab : BasePopupTextPrefab
{
    [Header("References")]
    public GameObject iconParent;

    [Header("Data Animate")]
    [SerializeField] private LTAnimationData _animateIn;
    [SerializeField] private LTAnimationData _animateOut;

    /// <summary>
    /// -1 means no tracked tween; the hold callback and the out-completion callback set it back to
    /// -1.
    /// </summary>
    protected int _ltAnimID = -1;
    private RectTransform _rect;

    /// <summary>
    /// Caches the RectTransform on first access instead of looking it up on every tween frame.
    /// </summary>
    private RectTransform Rect
    {
        get
        {
            if (_rect == null)
            {
                _rect = GetComponent<RectTransform>();
            }
            return _rect;
        }
    }

    public override void SetData(PopupTextData data)
    {
        iconParent.SetActive(data.iconSprite != null);

        // Cancelling first stops the old tween's callbacks from moving the rect or starting
        // AnimateOut on top of the new data.
        if (_ltAnimID != -1)
        {
            LeanTween.cancel(_ltAnimID);
        }

        base.SetData(data);
    }

    public override void AnimateIn(params object[] parameter)
    {
        IsPopupStillAnimating = true;

        gameObject.SetActive(true);
        if (!string.IsNullOrEmpty(defaultSFXPopup) || !string.IsNullOrEmpty(_currData.sfxPopup))
        {

            // The per-popup sound takes priority; the default is used only when the data's
            // sfxPopup is empty.
            AudioManager.Instance.PlaySFX(string.IsNullOrEmpty(_currData.sfxPopup) ? defaultSFXPopup : _currData.sfxPopup);
        }

        // The tween starts from the current anchored position, so an interrupted popup moves on
        // from wherever it stopped.
        _ltAnimID = LeanTween.value(gameObject, val =>
        {

            Rect.anchoredPosition = val;
        },
        Rect.anchoredPosition, _animateIn.ValueTo, _animateIn.Duration).setIgnoreTimeScale(_animateIn.IgnoreTimeScale).setDelay(_animateIn.StartDelay).setEase(_animateIn.Easing).setOnComplete(() =>
        {
            AnimateHold();

        }).uniqueId;
    }

    public override void AnimateHold(params object[] parameter)
    {
        _ltAnimID = LeanTween.delayedCall(_durationHoldUsed, () =>
        {
            _ltAnimID = -1;
            // If changing on hold is not allowed, the popup always leaves; otherwise it leaves
            // only when InvokeOnAnimationHoldComplete returns true, and stays shown if it returns
            // false.
            if (!isAbleToChangeOnHold || InvokeOnAnimationHoldComplete())
            {
                AnimateOut();

            }
        }).uniqueId;
    }

    public override void AnimateOut(params object[] parameter)
    {
        _ltAnimID = LeanTween.value(gameObject, val =>
        {

            Rect.anchoredPosition = val;
        },
        Rect.anchoredPosition, _animateOut.ValueTo, _animateOut.Duration).setIgnoreTimeScale(_animateOut.IgnoreTimeScale).setDelay(_animateOut.StartDelay).setEase(_animateOut.Easing).setOnComplete(() =>
        {
            // The state is cleared and the object hidden before the event fires, so listeners see
            // a finished popup.
            _ltAnimID = -1;
            IsPopupStillAnimating = false;
            gameObject.SetActive(false);
            onAnimateComplete?.Invoke(this);

        }).uniqueId;
    }
}
