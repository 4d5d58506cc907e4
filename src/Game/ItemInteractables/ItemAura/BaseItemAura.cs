/*
 * Timed area effect that is placed in the world and started by interacting with it. While active,
 * a sphere trigger of size radius reports tagged colliders to the abstract enter and exit hooks. A
 * coroutine adds to the elapsed ItemDuration until it reaches duration and then ends the aura, and
 * pausing keeps the elapsed time. A radius indicator appears on placement, and a duration canvas
 * shows the remaining fraction; that canvas opens on start and on hover and closes after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public abstract class BaseItemAura : InteractableRaycastBaseClass
{
    [Header("Data")]
    public float radius = 10, duration = 5, minusDuration = 10;
    [Space]
    [TagSelector]
    public List<string> tagSelection = new List<string>();

    [Header("References")]
    public SphereCollider colliderAura;

    [Header("Radius Indicator")]
    public GameObject radiusIndicator;
    public float indicatorAppearDur;
    [Header("Value To nya otomatis ambil dari radius")]
    public LTAnimationData indicatorAnim;

    [Header("Duration Indicator Canvas")]
    public GameObject durationIndicatorCanvas;
    AnimationOpenClose _canvasAnim;
    public float durationIndicatorCanvasDur;
    public ItemAuraDurationCanvasScript canvasScript;

    [Header("Events")]
    public UnityEvent onItemAuraStarted = new UnityEvent();
    public UnityEvent onItemAuraPaused = new UnityEvent();
    public UnityEvent onItemAuraEnded = new UnityEvent();

    protected Coroutine itemActivationRoutine = null;
    /// <summary>
    /// Elapsed time, counting up from 0 toward duration, not time remaining.
    /// </summary>
    float itemDuration;

    // Properties
    public bool IsActive { get => colliderAura.enabled; }
    public float ItemDuration 
    {
        get => itemDuration;
        set
        {
            itemDuration = value;
        }
    }

    // -------------------------------------------------------------------------

    void Awake()
    {
        colliderAura.enabled = false;
        radiusIndicator.SetActive(false);
        // The indicator scales to the diameter, so a radius of 10 animates toward (20, 20, 20).
        indicatorAnim.ValueTo = new Vector3(radius * 2, radius * 2, radius * 2);

        if (durationIndicatorCanvas != null)
        {
            _canvasAnim = durationIndicatorCanvas.GetComponentInChildren<AnimationOpenClose>();
            durationIndicatorCanvas.SetActive(false);
        }
    }

    private void Start()
    {

    }

    void Update()
    {
        if (durationIndicatorCanvas.activeSelf)
        {
            // Shows the remaining fraction. For example, with duration 5 and 4 seconds elapsed the
            // fill is (5 − 4) / 5 = 0.2.
            canvasScript.UpdateBarFill((duration - ItemDuration) / duration);
        }
    }

    // -------------------------------------------------------------------------

    public void Placed()
    {
        radiusIndicator.SetActive(true);
        // Once the grow animation completes, the indicator stays visible for indicatorAppearDur
        // seconds and then hides.
        indicatorAnim.AnimateWithEvents(radiusIndicator, null, null, new UnityAction(() =>
        {
            // Delay call sebelum di disable
            LeanTween.delayedCall(radiusIndicator, indicatorAppearDur, () =>
            {
                radiusIndicator.SetActive(false);
            });
        }));
    }

    public void Hovered() 
    {
        // Cancelling first drops any pending delayed close from Unhovered, so hovering again keeps
        // the canvas open.
        LeanTween.cancel(durationIndicatorCanvas);

        if (!IsActive || durationIndicatorCanvas.activeSelf)
            return;

        OpenDurationIndicatorCanvas();
    }

    public void Unhovered()
    {
        if (!IsActive || !durationIndicatorCanvas.activeSelf)
            return;

        // The close waits durationIndicatorCanvasDur seconds, and a new hover within that time
        // cancels it.
        LeanTween.delayedCall(durationIndicatorCanvas, durationIndicatorCanvasDur, () =>
        {
            _canvasAnim.AnimationClose(null, null, new UnityAction(() =>
            {
                durationIndicatorCanvas.SetActive(false);
            }));
        });
    }

    void OpenDurationIndicatorCanvas()
    {
        durationIndicatorCanvas.SetActive(true);
        _canvasAnim.AnimationOpen();
    }

    public override void Interact()
    {
        base.Interact();

        ItemAuraStart();
    }

    /// <summary>
    /// A running aura ignores further starts unless forceRestart is set. A forced restart sets the
    /// elapsed time to 0 and pauses before starting again, so only one coroutine runs at a time.
    /// </summary>
    public virtual void ItemAuraStart(bool forceRestart = false, bool isStartedOnLoad = false)
    {
        if (itemActivationRoutine != null)
        {
            if (!forceRestart)
                return;

            ItemDuration = 0;
            ItemAuraPause();
        }
        colliderAura.radius = radius;
        colliderAura.enabled = true;
        onItemAuraStarted?.Invoke();
        itemActivationRoutine = StartCoroutine(ItemActivation());

        // Auras restored on load skip opening the canvas, so nothing pops up at scene start.
        if (!isStartedOnLoad) {
            OpenDurationIndicatorCanvas();
        }
    }

    /// <summary>
    /// Stops the coroutine but leaves ItemDuration as it was, so a later ItemAuraStart carries on
    /// from the same elapsed time.
    /// </summary>
    public virtual void ItemAuraPause()
    {
        if (itemActivationRoutine != null)
        {
            colliderAura.enabled = false;
            onItemAuraPaused?.Invoke();
            StopCoroutine(itemActivationRoutine);
            itemActivationRoutine = null;
        }

        LeanTween.cancel(radiusIndicator);
        radiusIndicator.SetActive(false);

        LeanTween.cancel(durationIndicatorCanvas);
        durationIndicatorCanvas.SetActive(false);
    }

    protected virtual IEnumerator ItemActivation()
    {
        // One WaitForFixedUpdate is reused, so the elapsed time goes up once per physics step.
        YieldInstruction waiter = new WaitForFixedUpdate();
        while (ItemDuration < duration)
        {
            ItemDuration += Time.deltaTime;
            yield return waiter;
        }

        StopCoroutine(itemActivationRoutine);
        // Clearing the handle lets a later ItemAuraStart go through without forceRestart.
        itemActivationRoutine = null;

        OnItemAuraEnded();
    }

    /// <summary>
    /// Adding time to the elapsed value shortens what is left. For example, with duration 5,
    /// elapsed 1 and minusDuration 10, elapsed becomes 11 and the coroutine ends at its next check.
    /// </summary>
    protected virtual void DecreaseDuration()
    {
        if (minusDuration <= 0) return;
        ItemDuration += minusDuration;
    }

    /// <summary>
    /// Only colliders whose tag is in tagSelection reach the subclass hooks.
    /// </summary>
    public virtual void OnTriggerEnterCallback(Collider other)
    {
        if (tagSelection.Contains(other.tag))
        {
            OnObjectSelectionEntered(other);
        }
    }

    public virtual void OnTriggerExitCallback(Collider other)
    {
        if (tagSelection.Contains(other.tag))
        {
            OnObjectSelectionExited(other);
        }
    }

    protected virtual void OnItemAuraEnded()
    {
        colliderAura.enabled = false;
        onItemAuraEnded?.Invoke();
    }

    protected abstract void OnObjectSelectionEntered(Collider other);
    protected abstract void OnObjectSelectionExited(Collider other);
}
