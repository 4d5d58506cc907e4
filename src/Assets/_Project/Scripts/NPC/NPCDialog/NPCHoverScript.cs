/*
 * Shows the NPC's canvas on hover and closes it canvasStayDuration seconds after hover ends. A new
 * hover cancels a pending close.
 */
using UnityEngine;

public class NPCHoverScript : HoverEventBaseClass
{
    public AnimationOpenClose canvasAnim;
    public float canvasStayDuration;

    public override void Hovered()
    {
        base.Hovered();
        // Cancelling the tweens on this object stops the delayed close queued by Unhovered, so the
        // canvas stays open.
        LeanTween.cancel(gameObject);
        if (!canvasAnim.gameObject.activeSelf)
        {
            canvasAnim.ButtonAnimationOpen();
        }
    }

    public override void Unhovered()
    {
        base.Unhovered();
        LeanTween.delayedCall(gameObject, canvasStayDuration, () => {
            canvasAnim.ButtonAnimationClose();
        });
    }
}
