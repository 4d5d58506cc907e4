/*
 * Holds the serializable settings for one tween: the animation type, the from and to values and
 * how each is used, the start delay, the duration, the time-scale flag and the easing. Animate and
 * AnimateWithEvents hand this same instance to LTAnimationController, which runs the animation.
 * The copy constructor copies the fields one by one, while CopyData builds a separate instance
 * through JSON.
 */
using UnityEngine;
using UnityEngine.Events;
[System.Serializable]
public class LTAnimationData : ICustomEditor
{
    [Header("Main Data")]
    public AnimationType AnimationTypeEnum;
    public ValueUsed ValueFromUsedEnum;
    public Vector3 ValueFrom = Vector3.zero;
    public ValueUsed ValueToUsedEnum;
    public bool IsAddValueFrom;
    public Vector3 ValueTo = Vector3.zero;
    public bool ChangeBackToOrigValue;
    public float StartDelay;
    public float Duration;
    public bool IgnoreTimeScale;
    public LeanTweenType Easing = LeanTweenType.linear;

	public LTAnimationData() { }


	/// <summary>
	/// Copies every field listed above, so add any new field here as well, or the copy will
	/// silently keep its default.
	/// </summary>
	public LTAnimationData(LTAnimationData anim)
    {
        AnimationTypeEnum = anim.AnimationTypeEnum;
        ValueFromUsedEnum = anim.ValueFromUsedEnum;
        ValueFrom = anim.ValueFrom;
        ValueToUsedEnum = anim.ValueToUsedEnum;
        IsAddValueFrom = anim.IsAddValueFrom;
        ValueTo = anim.ValueTo;
        ChangeBackToOrigValue = anim.ChangeBackToOrigValue;
        StartDelay = anim.StartDelay;
        Duration = anim.Duration;
        IgnoreTimeScale = anim.IgnoreTimeScale;
        Easing = anim.Easing;
    }


    /// <summary>
    /// Make deep copy of this animation data
    /// </summary>
    public LTAnimationData CopyData()
    {
        // A JSON round trip gives a new, independent instance that holds whatever JsonUtility
        // serializes; all of these fields are public, so all of them carry over.
        return JsonUtility.FromJson<LTAnimationData>(JsonUtility.ToJson(this));
    }

    public void Animate(GameObject gameObj
        , bool cancelObj = false
        , bool cancelCallOnComplete = false)
    {
        LTAnimationController.Animate(gameObj, this, cancelObj, cancelCallOnComplete);
    }

    public void AnimateWithEvents(GameObject gameObj, UnityAction OnIntialize = null, UnityAction OnStartAnimating = null, UnityAction OnDoneAnimating = null)
    {
        LTAnimationController.AnimateWithEvents(gameObj, this, OnIntialize, OnStartAnimating, OnDoneAnimating);
    }
}
