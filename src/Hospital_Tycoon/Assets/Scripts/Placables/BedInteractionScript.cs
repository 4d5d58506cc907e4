/*
 * Handles interaction with a bed. A short downward raycast must hit a surface in
 * groundRaycastLayerMask, otherwise a not-at-home popup is queued. While BocilGangguSystem reports
 * a spawned disturbance that has not left, sleeping is refused with that system's popup. Inside
 * the allowed time window, the player is locked, the screen fades, and the callback unlocks the
 * player, resets TotalNotSleep and moves the clock to awakeTime. Outside the window, a can't-sleep
 * popup is queued.
 */
using UnityEngine;

public class BedInteractionScript : InteractableRaycastBaseClass
{
    [Header("Time")]
    public float awakeTime;
    /// <summary>
    /// x is the start of the sleep window and y its end. The window is checked with OR, so it is
    /// meant to wrap the clock. For example, with x = 21 and y = 5, times 23 and 3 pass and 12
    /// fails.
    /// </summary>
    public Vector2 sleepAvailableTime;
    public float fadeToBlackDur;
    public float fadeInDur;

    [Header("Ground Check")]
    public float groundRaycastDist;
    public LayerMask groundRaycastLayerMask;
    RaycastHit hit;

    [Header("UI")]
    public string[] cantSleepPopUpText = new string[] { "Can't sleep now", "Belom waktu nya tidur woi" };
    public string[] notAtHomePopUpText = new string[] { "Make sure to put the bed at your home", "Naro kasur nya yang bener rumah dong" };

    public override void Interact()
    {
        base.Interact();

        // Starting the ray half its length above the bed makes it cover half the distance above
        // the pivot and half below.
        var origin = transform.position + new Vector3(0, groundRaycastDist * 0.5f, 0);
        var isHit = Physics.Raycast(origin, transform.up * -1, out hit, groundRaycastDist, groundRaycastLayerMask);
        if (isHit)
        {
            // Sleeping is blocked while spawnedBocilGanggu is set and bocilGangguKabur is not.
            if (SceneInstance<BocilGangguSystem>.Instance.spawnedBocilGanggu && !SceneInstance<BocilGangguSystem>.Instance.bocilGangguKabur)
            {
                SceneInstance<BocilGangguSystem>.Instance.PopupText();
                return;
            }

            var timeOfDay = SceneInstance<GameManager>.Instance.dayNightManager.timeOfDay;
            var sleepAvailableStartTime = sleepAvailableTime.x;
            var sleepAvailableEndTime = sleepAvailableTime.y;
            // Because of the OR, a window with x below y would accept almost every time, so the
            // start is expected to be the larger value.
            if (timeOfDay > sleepAvailableStartTime || timeOfDay < sleepAvailableEndTime)
            {
                // Movement and interaction stay off until FadeTransition invokes the callback,
                // which turns them back on.
                SceneInstance<GameManager>.Instance.playerScript.SetPlayerCanMove(false, true, false);
                SceneInstance<GameManager>.Instance.playerScript.SetPlayerCanInteract(false);

                Singleton<UIUtilityManager>.Instance.FadeTransition(() =>
                {
                    SceneInstance<GameManager>.Instance.playerScript.SetPlayerCanMove(true, true, false);
                    SceneInstance<GameManager>.Instance.playerScript.SetPlayerCanInteract(true);
                    SceneInstance<GameManager>.Instance.TotalNotSleep = 0;

                    SceneInstance<GameManager>.Instance.dayNightManager.timeOfDay = awakeTime;
                    // onPlayerSleep fires after timeOfDay is set, so listeners already see the
                    // awake time.
                    SceneInstance<GameManager>.Instance.playerScript.onPlayerSleep?.Invoke();
                }, null, -1, fadeToBlackDur, 1f, fadeInDur, LeanTweenType.easeInSine, LeanTweenType.easeInCubic, false);
            }
            else
            {
                var popUpTextData = new PopupTextData(cantSleepPopUpText, null);
                Singleton<PopupTextManager>.Instance.AddTextToQueue(popUpTextData, "Left Popup Text", PopupTextManager.BackgroundTemplate.None);
            }
        }
        else
        {
            //Kalo di tepat rumah doang ga bisa bed nya
            var popUpTextData = new PopupTextData(notAtHomePopUpText, null);
            Singleton<PopupTextManager>.Instance.AddTextToQueue(popUpTextData, "Left Popup Text", PopupTextManager.BackgroundTemplate.None);
        }
    }
}
