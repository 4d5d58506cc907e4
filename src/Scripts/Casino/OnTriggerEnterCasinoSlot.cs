/*
 * Opens and closes a casino machine when its trigger fires. Each Execute flips the active state,
 * switches the virtual camera and the player's interaction camera, and plays the canvas open or
 * close animation.
 */
using UnityEngine;

public class OnTriggerEnterCasinoSlot : TriggerEventBaseClass
{
    bool isActive;
    public GameObject cinemachineVCam;
    public GameObject casinoCanvas;

    AnimationOpenClose canvasAnim;
    GenericArcadeGame genericArcade;

    private void Start()
    {
        isActive = false;
        cinemachineVCam.SetActive(false);
        casinoCanvas.SetActive(false);
        canvasAnim = casinoCanvas.GetComponent<AnimationOpenClose>();
        // The game component may be absent; Execute then only waits for the animation.
        genericArcade = casinoCanvas.GetComponent<GenericArcadeGame>();
    }

    private void Update()
    {
        
    }

    public override void Execute()
    {
        base.Execute();
        // A toggle is refused while the canvas is animating or a round is in progress, so the
        // camera and canvas cannot get out of step.
        if(canvasAnim.IsAnimating || genericArcade != null && genericArcade.isPlaying) return;
        isActive = !isActive;
        cinemachineVCam.SetActive(isActive);
        SceneInstance<GameManager>.Instance.playerScript.ChangeInteractionCamera(isActive, true);
        if(isActive)
        {
            canvasAnim.ButtonAnimationOpen();
        }
        else
        {
            canvasAnim.ButtonAnimationClose();
        }
    }
}
