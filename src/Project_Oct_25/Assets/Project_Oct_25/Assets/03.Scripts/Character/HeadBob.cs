/*
 * Moves this transform's local height in a sine wave while the character controller moves
 * horizontally, at sprint values only when sprinting and not crouching. When the controller stops,
 * the height eases back to where it was at Start.
 */
using Firebase;
using StarterAssets;
using UnityEngine;

public class HeadBob : MonoBehaviour
{
    public CharacterController controller;
    public StarterAssetsInputs input;
    public FirstPersonController _fpsController;

    public float walkingBobbingSpeed = 14f;
    public float walkingBobbingAmount = 0.05f;
    public float sprintBobbingSpeed =18f;
    public float sprintBobbingAmount = 0.05f;

    /// <summary>
    /// Rest height, captured once in Start.
    /// </summary>
    private float defaultPosY;
    private float timer;

    void Start()
    {
        defaultPosY = transform.localPosition.y;
    }

    private void Update()
    {
        if (controller.enabled)
        {
            // Only horizontal velocity counts, so falling or jumping alone does not cause bobbing.
            if (Mathf.Abs(controller.velocity.x) > 0.1f || Mathf.Abs(controller.velocity.z) > 0.1f)
            {
                // Crouching takes priority over sprint, so a crouching player always uses the
                // walking values.
                float bobbingSpeed = _fpsController.IsCrouching ? walkingBobbingSpeed : input.sprint ? sprintBobbingSpeed : walkingBobbingSpeed;
                float bobbingAmount = _fpsController.IsCrouching ? walkingBobbingAmount : input.sprint ? sprintBobbingAmount : walkingBobbingAmount;

                //Player is moving
                timer += Time.deltaTime * bobbingSpeed;
                // With walking speed 14 and 0.1 s elapsed, the timer reaches 1.4, and sin(1.4) ≈
                // 0.985 times 0.05 lifts the view about 0.049 above rest.
                transform.localPosition = new Vector3(transform.localPosition.x, defaultPosY + Mathf.Sin(timer) * bobbingAmount, transform.localPosition.z);
            }
            else 
            {
                //Position passed is 0 so reset the timer to avoid bugs later
                timer = 0;
                // At 60 fps the lerp factor is about 14/60 ≈ 0.23, so each frame closes roughly a
                // quarter of the remaining gap.
                transform.localPosition = new Vector3(transform.localPosition.x, Mathf.Lerp(transform.localPosition.y, defaultPosY, Time.deltaTime * walkingBobbingSpeed), transform.localPosition.z);
            }
        }
    }
}
