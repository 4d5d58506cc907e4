/*
 * Plays one LTAnimationData when the left pointer button goes down on this object and another when
 * it comes up, on a target that defaults to this GameObject. Each handler cancels the LeanTween
 * work already on the target, so a quick release cuts the press animation short and the release
 * animation starts from wherever the object is.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class AnimationClickDownAndUp : CancelLeantweenOnDestory, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField] private LTAnimationData AnimOnPointerDown = new LTAnimationData();
    [SerializeField] private LTAnimationData AnimOnPointerUp = new LTAnimationData();

    public GameObject TargetGameObject;
    /// <summary>
    /// Falls back to this GameObject and stores it in the public field, so later reads skip the
    /// check.
    /// </summary>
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
    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            LTAnimationController.Animate(_targetGameObject, AnimOnPointerDown, true);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            LTAnimationController.Animate(_targetGameObject, AnimOnPointerUp, true);
        }
    }

    /// <summary>
    /// Editor preset: the press scales to 0.75 and the release scales back to 1, each over 0.1 s.
    /// </summary>
    [ContextMenu("GrowAndShrink")]
    public void ShrinkAndGrow()
    {
        AnimOnPointerDown.AnimationTypeEnum = AnimationType.Scale;
        AnimOnPointerDown.ValueToUsedEnum = ValueUsed.Custom;
        AnimOnPointerDown.ValueTo = Vector3.one * 0.75f;
        AnimOnPointerDown.Duration= 0.1f;
        AnimOnPointerDown.Easing = LeanTweenType.easeOutSine;
        AnimOnPointerUp.AnimationTypeEnum = AnimationType.Scale;
        AnimOnPointerUp.ValueToUsedEnum = ValueUsed.Custom;
        AnimOnPointerUp.ValueTo = Vector3.one;
        AnimOnPointerUp.Duration= 0.1f;
        AnimOnPointerUp.Easing = LeanTweenType.easeOutSine;
    }
}
