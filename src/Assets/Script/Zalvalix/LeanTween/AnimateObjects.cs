/*
 * Drives one-shot LeanTween animations of alpha, local position, local rotation or scale on a
 * GameObject from LTAnimationData settings, and can wrap them in start and finish callbacks.
 * Animate reads the start and target values right away and moves the object to its configured
 * start value. It then waits StartDelay before tweening and snaps to the exact target on
 * completion. The event and array wrappers never inspect the tween; they time their callbacks with
 * separate delayed calls of StartDelay and Duration scheduled alongside Animate. ValueTo and
 * ChangeObjValueFrom share one packing rule: alpha travels in the x component of a Vector3.
 */
using UnityEngine;
using UnityEngine.Events;
public static class LTAnimationController
{
    /// <summary>
    /// Starts the tween described by LTData on obj, and does nothing when obj or LTData is null or
    /// the type is NONE. With cancelObj set, every LeanTween action attached to obj is cancelled
    /// first, so a new animation interrupts the running one instead of fighting it;
    /// cancelCallOnComplete is passed to that cancel.
    /// </summary>
    public static void Animate(GameObject obj
        , LTAnimationData LTData
        , bool cancelObj = false
        , bool cancelCallOnComplete = false)
    {
        if (obj == null) { return; } // Prevent destroyed warning
        if (LTData == null) { Debug.LogWarning("LTData is null!"); return; }
        if (LTData.AnimationTypeEnum == AnimationType.NONE) { return; } 

        if (cancelObj) { LeanTween.cancel(obj, cancelCallOnComplete); }

        // The target is computed before ChangeObjValueFrom below writes the start value, so a
        // ValueTo of CurrentObjValue means the value on entry. Example: scale (1,1,1) with custom
        // ValueFrom (0,0,0) gives valueTo (1,1,1), so the object jumps to zero now and grows back.
        // With IsAddValueFrom the current value is read without changing it and added:
        // localPosition (10,0,0) plus custom ValueTo (5,0,0) gives (15,0,0).
        Vector3 valueTo = LTData.IsAddValueFrom ? ChangeObjValueFrom(obj, LTData, false) + ValueTo(obj, LTData) : ValueTo(obj, LTData);
        // Records the value on entry for the optional return trip and, unless ValueFrom is
        // CurrentObjValue, applies ValueFrom immediately, before StartDelay has passed.
        Vector3 valueBeforeChange = ChangeObjValueFrom(obj, LTData);
        // The delayed call is attached to obj, so cancelling obj's tweens during StartDelay also
        // drops an animation that has not started yet.
        LeanTween.delayedCall(obj, LTData.StartDelay, () =>
        {
            ///Prevent destroyed warning and downed data
            if (obj == null) { return; }
            if (LTData.AnimationTypeEnum == AnimationType.Alpha)
            {
                // A CanvasGroup is preferred over other alpha sources, and its alpha fades every
                // child along with the object.
                var objCG = obj.GetComponent<CanvasGroup>();
                if (objCG != null)
                {
                    LeanTween.alphaCanvas(objCG, valueTo.x, LTData.Duration).setEase(LTData.Easing).setIgnoreTimeScale(LTData.IgnoreTimeScale).setOnComplete(() =>
                    {
                        objCG.alpha = valueTo.x;
                    });
                }
                else
                {
                    // Without a CanvasGroup, the RectTransform overload is used for UI objects and
                    // the GameObject overload otherwise; only an Image gets its alpha snapped at
                    // the end, so a SpriteRenderer keeps whatever the tween last set.
                    var objRT = obj.GetComponent<RectTransform>();
                    (objRT != null ? LeanTween.alpha(objRT, valueTo.x, LTData.Duration) : LeanTween.alpha(obj, valueTo.x, LTData.Duration)).setEase(LTData.Easing).setIgnoreTimeScale(LTData.IgnoreTimeScale).setOnComplete(() =>
                    {
                        var objImg = obj.GetComponent<UnityEngine.UI.Image>();
                        if (objImg != null) { var objColor = objImg.color; objColor.a = valueTo.x; objImg.color = objColor; }
                    });
                }
            }
            else if (LTData.AnimationTypeEnum == AnimationType.LocalMovement)
            {
                // UI objects are moved through their RectTransform, and completion pins
                // anchoredPosition, which drops the z component of valueTo; other objects move in
                // local space.
                var objRT = obj.GetComponent<RectTransform>();
                if (objRT != null)
                {
                    LeanTween.move(objRT, valueTo, LTData.Duration).setEase(LTData.Easing).setIgnoreTimeScale(LTData.IgnoreTimeScale).setOnComplete(
                        () =>
                        {
                            objRT.anchoredPosition = valueTo;
                        });
                }
                else
                {
                    LeanTween.moveLocal(obj, valueTo, LTData.Duration).setEase(LTData.Easing).setIgnoreTimeScale(LTData.IgnoreTimeScale).setOnComplete(
                        () =>
                        {
                            obj.transform.localPosition = valueTo;
                        });
                }

            }
            else if (LTData.AnimationTypeEnum == AnimationType.LocalRotate)
            {
                // Rotation is a plain Vector3 value tween on localEulerAngles, so each angle is
                // interpolated on its own: going from 350 to 10 sweeps back through 340 degrees
                // instead of 20. When ValueFrom is CurrentObjValue, the start is read here, after
                // StartDelay.
                LeanTween.value(obj, (Vector3 value) =>
                {
                    obj.transform.localEulerAngles = value;
                }, LTData.ValueFromUsedEnum == ValueUsed.CurrentObjValue ? obj.transform.localEulerAngles : LTData.ValueFrom, valueTo, LTData.Duration).setEase(LTData.Easing).setIgnoreTimeScale(LTData.IgnoreTimeScale).setOnComplete(
                    () =>
                    {
                        obj.transform.localEulerAngles = valueTo;
                    });
            }
            else if (LTData.AnimationTypeEnum == AnimationType.Scale)
            {
                LeanTween.scale(obj, valueTo, LTData.Duration).setEase(LTData.Easing).setIgnoreTimeScale(LTData.IgnoreTimeScale).setOnComplete(
                    () =>
                    {
                        obj.transform.localScale = valueTo;
                    });
            }

            // The return trip is scheduled Duration + 0.1 seconds after the forward tween starts.
            // Only alpha is tweened back, over another Duration; position, rotation and scale jump
            // straight to valueBeforeChange.
            if (LTData.ChangeBackToOrigValue)
            {
                LeanTween.delayedCall(obj, LTData.Duration + 0.1f, () =>
                {
                    if (LTData.AnimationTypeEnum == AnimationType.Alpha)
                    {
                        var objCG = obj.GetComponent<CanvasGroup>();
                        if (objCG != null)
                        {
                            LeanTween.alphaCanvas(objCG, valueBeforeChange.x, LTData.Duration).setEase(LTData.Easing).setIgnoreTimeScale(LTData.IgnoreTimeScale).setOnComplete(() =>
                            {
                                objCG.alpha = valueBeforeChange.x;
                            });
                        }
                        else
                        {
                            var objRT = obj.GetComponent<RectTransform>();
                            (objRT != null ? LeanTween.alpha(objRT, valueBeforeChange.x, LTData.Duration) : LeanTween.alpha(obj, valueBeforeChange.x, LTData.Duration)).setEase(LTData.Easing).setIgnoreTimeScale(LTData.IgnoreTimeScale).setOnComplete(() =>
                            {
                                var objImg = obj.GetComponent<UnityEngine.UI.Image>();
                                if (objImg != null) { var objColor = objImg.color; objColor.a = valueBeforeChange.x; objImg.color = objColor; }
                            });
                        }
                    }
                    else if (LTData.AnimationTypeEnum == AnimationType.LocalMovement)
                    {
                        var objRT = obj.GetComponent<RectTransform>();
                        if (objRT != null)
                        {
                            objRT.anchoredPosition = valueBeforeChange;
                        }
                        else
                        {
                            obj.transform.localPosition = valueBeforeChange;
                        }
                    }
                    else if (LTData.AnimationTypeEnum == AnimationType.LocalRotate)
                    {
                        obj.transform.localEulerAngles = valueBeforeChange;
                    }
                    else if (LTData.AnimationTypeEnum == AnimationType.Scale)
                    {
                        obj.transform.localScale = valueBeforeChange;
                    }
                }).setIgnoreTimeScale(LTData.IgnoreTimeScale);
            }
        }).setIgnoreTimeScale(LTData.IgnoreTimeScale);
    }

    /// <summary>
    /// Runs Animate with three callbacks: OnInitialize at once, OnStartAnimating after StartDelay
    /// and OnDoneAnimating after StartDelay + Duration. The timers are separate from the tween, so
    /// with ChangeBackToOrigValue the done callback fires before the return trip. Each timer skips
    /// its callback if obj was destroyed meanwhile. Animate is called without cancelObj, so these
    /// timers survive unless the caller cancels obj.
    /// </summary>
    public static void AnimateWithEvents(GameObject obj, LTAnimationData LTData, UnityAction OnInitialize = null, UnityAction OnStartAnimating = null, UnityAction OnDoneAnimating = null)
    {
        if (LTData == null) { Debug.LogWarning("LTData is null!"); return; }

        if (OnInitialize != null) { OnInitialize(); }
        //Do on Initialize Event

        LeanTween.delayedCall(obj, LTData.StartDelay, () =>
         {
             //Do on Start Animating Event
             if (obj != null) { if (OnStartAnimating != null) { OnStartAnimating(); } }
             
             LeanTween.delayedCall(obj, LTData.Duration, () =>
             {
                 //Do on Done Animating Event
                 if (obj != null) { if (OnDoneAnimating != null) { OnDoneAnimating(); } }
             }).setIgnoreTimeScale(LTData.IgnoreTimeScale);
         }).setIgnoreTimeScale(LTData.IgnoreTimeScale);

        //Animate
        if (obj != null) { Animate(obj, LTData); }
    }

    /// <summary>
    /// Same timing as the UnityAction overload, for callbacks held as UnityEvent fields, which are
    /// run through Invoke.
    /// </summary>
    public static void AnimateWithEvents(GameObject obj, LTAnimationData LTData, UnityEvent OnInitialize = null, UnityEvent OnStartAnimating = null, UnityEvent OnDoneAnimtaing = null)
    {
        if (LTData == null) { Debug.LogWarning("LTData is null!"); return; }

        if (OnInitialize != null) { OnInitialize.Invoke(); }
        //Do on Initialize Event

        LeanTween.delayedCall(obj, LTData.StartDelay, () =>
         {
             //Do on Start Animating Event
             if (obj != null) { if (OnStartAnimating != null) { OnStartAnimating.Invoke(); } }
             
             LeanTween.delayedCall(obj, LTData.Duration, () =>
             {
                 //Do on Done Animating Event
                 if (obj != null) { if (OnDoneAnimtaing != null) { OnDoneAnimtaing.Invoke(); } }
             }).setIgnoreTimeScale(LTData.IgnoreTimeScale);
         }).setIgnoreTimeScale(LTData.IgnoreTimeScale);

        //Animate
        if (obj != null) { Animate(obj, LTData); }
    }

    /// <summary>
    /// Starts the animation of every entry with data on obj at once and fires the done callback
    /// when the longest one ends. doneTime is the largest StartDelay + Duration: entries (0.2
    /// delay, 0.5 duration) and (0, 0.6) give 0.7 and 0.6, so 0.7. OnStartAnimating fires
    /// immediately on the first usable entry, not after its delay.
    /// </summary>
    public static void AnimateArrayWithEvents(GameObject obj,
        LTAnimationDataScriptableObject[] LTSOData,
        UnityAction OnInitialize = null,
        UnityAction OnStartAnimating = null,
        UnityAction OnDoneAnimtaing = null)
    {

        //Do on Initialize Event
        if (LTSOData == null) { Debug.LogWarning("LTSODATA is null!"); return; }
        if (OnInitialize != null) { OnInitialize(); }
        float doneTime = 0f;
        bool isAnim = false;
        bool ignoreTimeScale = false;
        for (int i = 0; i < LTSOData.Length; i++)
        {
            if (LTSOData[i] == null) { continue; }
            var LTData = LTSOData[i].LTAnimData;
            if (LTData != null)
            {
                //Wait until finish
                var currDoneTime = LTData.StartDelay + LTData.Duration;
                // The comparison is strictly greater, so on a tie the earlier entry's
                // IgnoreTimeScale decides how the done timer counts.
                if (currDoneTime > doneTime) { doneTime = currDoneTime; ignoreTimeScale = LTData.IgnoreTimeScale; }
                //Do on Start Animating Event
                if (!isAnim)
                {
                    isAnim = true;
                    if (obj != null) { if (OnStartAnimating != null) { OnStartAnimating(); } }
                }

                //Animate
                if (obj != null) { Animate(obj, LTData); }
            }
        }

        // This timer is not attached to obj, so cancelling obj's tweens does not stop it. With no
        // usable entries doneTime stays 0, so done fires after a zero delay while start never
        // fires.
        LeanTween.delayedCall(doneTime, () =>
         {
             //Do on Done Animating Event
             if (obj != null) { if (OnDoneAnimtaing != null) { OnDoneAnimtaing(); } }
         }).setIgnoreTimeScale(ignoreTimeScale);
    }

    /// <summary>
    /// Same as the ScriptableObject overload but takes LTAnimationData directly, and delays
    /// OnStartAnimating by the first usable entry's StartDelay rather than firing it at once.
    /// </summary>
    public static void AnimateArrayWithEvents(GameObject obj,
    LTAnimationData[] LTSOData,
    UnityAction OnInitialize = null,
    UnityAction OnStartAnimating = null,
    UnityAction OnDoneAnimting = null)
    {
        //Do on Initialize Event
        if (LTSOData == null) { Debug.LogWarning("LTSODATA is null!"); return; }
        if (OnInitialize != null) { OnInitialize(); }
        float doneTime = 0f;
        bool isAnim = false;
        bool ignoreTimeScale = false;
        for (int i = 0; i < LTSOData.Length; i++)
        {
            if (LTSOData[i] == null) { continue; }
            var LTData = LTSOData[i];
            if (LTData != null)
            {
                //Wait until finish
                var currDoneTime = LTData.StartDelay + LTData.Duration;
                if (currDoneTime > doneTime) { doneTime = currDoneTime; ignoreTimeScale = LTData.IgnoreTimeScale; }
                //Do on Start Animating Event
                if (!isAnim)
                {
                    isAnim = true;
                    if (obj != null) { LeanTween.delayedCall(LTData.StartDelay, () => { if (OnStartAnimating != null) { OnStartAnimating(); } }).setIgnoreTimeScale(LTData.IgnoreTimeScale); }
                }

                //Animate
                if (obj != null) { Animate(obj, LTData); }
            }
        }

        LeanTween.delayedCall(doneTime, () =>
        {
            //Do on Done Animating Event
            if (obj != null) { if (OnDoneAnimting != null) { OnDoneAnimting(); } }
        }).setIgnoreTimeScale(ignoreTimeScale);
    }

    /// <summary>
    /// Resolves the tween target: the custom ValueTo, or else the object's present value, read the
    /// same way the tween will write it. Alpha goes into x and is looked up on a CanvasGroup, then
    /// an Image, then a SpriteRenderer; an object with none of these logs a warning and yields
    /// (1,1,1), a target alpha of 1.
    /// </summary>
    static Vector3 ValueTo(GameObject obj, LTAnimationData LTdata)
    {
        if (obj == null) { return Vector3.zero; }

        //Custom Value
        if (LTdata.ValueToUsedEnum == ValueUsed.Custom)
        {
            return LTdata.ValueTo;
        } //Current Obj Value
        else
        {
            if (LTdata.AnimationTypeEnum == AnimationType.Alpha)
            {
                var objCG = obj.GetComponent<CanvasGroup>();
                if (objCG != null)
                {
                    return new Vector3(objCG.alpha, 0f);
                }
                else
                {
                    var objImg = obj.GetComponent<UnityEngine.UI.Image>();
                    if (objImg != null)
                    {
                        return new Vector3(objImg.color.a, 0f);
                    }
                    else
                    {
                        var spriteRend = obj.GetComponent<SpriteRenderer>();
                        if (spriteRend != null)
                        {
                            return new Vector3(spriteRend.color.a, 0f);
                        }
                        else
                        {
                            Debug.LogWarning("No available alpha in " + obj.name + " to return.");
                            return Vector3.one;
                        }
                    }
                }
            }
            else if (LTdata.AnimationTypeEnum == AnimationType.LocalMovement)
            {
                var objRT = obj.GetComponent<RectTransform>();
                if (objRT != null)
                {
                    return objRT.anchoredPosition;
                }
                else
                {
                    return obj.transform.localPosition;
                }
            }
            else if (LTdata.AnimationTypeEnum == AnimationType.LocalRotate)
            {
                return obj.transform.localEulerAngles;
            }
            else if (LTdata.AnimationTypeEnum == AnimationType.Scale)
            {
                return obj.transform.localScale;
            }
        }

        // Reached only when the type matches none of the four branches above.
        Debug.LogWarning("Animation VectorTo Somehow Reach Here!");
        return Vector3.one;
    }

    /// <summary>
    /// Returns the object's value on entry and, when isChangeObjectValue is true and ValueFrom is
    /// not CurrentObjValue, overwrites the object with ValueFrom. Passing false makes it a pure
    /// read, which Animate uses for IsAddValueFrom. The result starts as (1,1,1), so for alpha only
    /// x is filled, and an object with no alpha source returns (1,1,1).
    /// </summary>
    static Vector3 ChangeObjValueFrom(GameObject obj, LTAnimationData LTdata, bool isChangeObjectValue = true)
    {
        Vector3 valueBeforeChange = Vector3.one;
        if (obj == null) { return valueBeforeChange; }

        if (LTdata.AnimationTypeEnum == AnimationType.Alpha)
        {
            var objCG = obj.GetComponent<CanvasGroup>();
            if (objCG != null)
            {
                valueBeforeChange.x = objCG.alpha;
                if (LTdata.ValueFromUsedEnum != ValueUsed.CurrentObjValue && isChangeObjectValue) { objCG.alpha = LTdata.ValueFrom.x; }
            }
            else
            {
                var objImg = obj.GetComponent<UnityEngine.UI.Image>();
                if (objImg != null)
                {
                    // Color is a struct, so a copy is edited and assigned back; assigning
                    // objImg.color.a directly would not compile.
                    Color objColor = objImg.color;
                    valueBeforeChange.x = objColor.a;
                    if (LTdata.ValueFromUsedEnum != ValueUsed.CurrentObjValue && isChangeObjectValue) { objColor.a = LTdata.ValueFrom.x; objImg.color = objColor; }
                }
                else
                {
                    var spriteRend = obj.GetComponent<SpriteRenderer>();
                    if (spriteRend != null)
                    {
                        Color spriteColor = spriteRend.color;
                        valueBeforeChange.x = spriteColor.a;
                        if (LTdata.ValueFromUsedEnum != ValueUsed.CurrentObjValue && isChangeObjectValue) { spriteColor.a = LTdata.ValueFrom.x; spriteRend.color = spriteColor; }
                    }
                    else
                    {
                        Debug.LogWarning("No available alpha in " + obj.name + " to be change");
                    }
                }
            }
        }
        else if (LTdata.AnimationTypeEnum == AnimationType.LocalMovement)
        {
            var objRT = obj.GetComponent<RectTransform>();
            if (objRT != null)
            {
                valueBeforeChange = objRT.anchoredPosition;
                if (LTdata.ValueFromUsedEnum != ValueUsed.CurrentObjValue && isChangeObjectValue) { objRT.anchoredPosition = LTdata.ValueFrom; }
            }
            else
            {
                valueBeforeChange = obj.transform.localPosition;
                if (LTdata.ValueFromUsedEnum != ValueUsed.CurrentObjValue && isChangeObjectValue) { obj.transform.localPosition = LTdata.ValueFrom; }
            }
        }
        else if (LTdata.AnimationTypeEnum == AnimationType.LocalRotate)
        {
            valueBeforeChange = obj.transform.localEulerAngles;
            if (LTdata.ValueFromUsedEnum != ValueUsed.CurrentObjValue && isChangeObjectValue) { obj.transform.localEulerAngles = LTdata.ValueFrom; }
        }
        else if (LTdata.AnimationTypeEnum == AnimationType.Scale)
        {
            valueBeforeChange = obj.transform.localScale;
            if (LTdata.ValueFromUsedEnum != ValueUsed.CurrentObjValue && isChangeObjectValue) { obj.transform.localScale = LTdata.ValueFrom; }
        }

        return valueBeforeChange;
    }
}
