/*
 * Opens and closes a panel with two configured animations and tracks whether one is running. Both
 * entry points cancel everything on the target first, set IsAnimating, and append a callback that
 * clears it when the done timer fires. The button variants also switch this GameObject on before
 * opening and off after closing.
 */
using UnityEngine;
using UnityEngine.Events;

public class AnimationOpenClose : CancelLeantweenOnDestory
{
    [SerializeField] private LTAnimationData AnimOpen = new LTAnimationData();
    [SerializeField] private LTAnimationData AnimClose = new LTAnimationData();

    private bool _isAnimating;
    public bool IsAnimating
    {
        get { return _isAnimating; }
        set { _isAnimating = value; }
    }

    public GameObject TargetGameObject;
    private GameObject _targetGameObject
    {
        get
        {
            if (TargetGameObject == null)
            {
                TargetGameObject = gameObject;
            }

            return TargetGameObject;
        }
    }

    public void ButtonAnimationOpen()
    {
        // The object is activated before animating so the opening is visible; it is this
        // GameObject, not the target, that is toggled.
        gameObject.SetActive(true);
        AnimationOpen();
    }
    public void ButtonAnimationClose()
    {
        AnimationClose(null, null, () =>
        {
            gameObject.SetActive(false);
        });
    }

    public void AnimationClose(UnityAction OnInitialize = null, UnityAction OnStartAnimating = null, UnityAction OnDoneAnimating = null)
    {
        IsAnimating = true;
        // Combining with a null delegate yields just the new handler, so callers may omit
        // OnDoneAnimating.
        OnDoneAnimating += () =>
         {
             IsAnimating = false;
         };
        LeanTween.cancel(_targetGameObject);
        LTAnimationController.AnimateWithEvents(_targetGameObject, AnimClose, OnInitialize, OnStartAnimating, OnDoneAnimating);
    }

    public void AnimationOpen(UnityAction OnInitialize = null, UnityAction OnStartAnimating = null, UnityAction OnDoneAnimating = null)
    {
        IsAnimating = true;
        OnDoneAnimating += () =>
         {
             IsAnimating = false;
         };
        LeanTween.cancel(_targetGameObject);
        LTAnimationController.AnimateWithEvents(_targetGameObject, AnimOpen, OnInitialize, OnStartAnimating, OnDoneAnimating);
    }
}
