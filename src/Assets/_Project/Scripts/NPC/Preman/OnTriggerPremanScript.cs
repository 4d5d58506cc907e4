/*
 * Forwards the trigger's Execute to the linked PremanNPCScript.Pay, and when disabled clears
 * itself from the player's interaction script if a GameManager exists.
 */
using UnityEngine;

public class OnTriggerPremanScript : TriggerEventBaseClass
{
    public PremanNPCScript premanScript;

    public override void Execute()
    {
        base.Execute();

        premanScript.Pay();
    }

    private void OnDisable()
    {
        if (SceneInstance<GameManager>.Instance != null) SceneInstance<GameManager>.Instance.playerScript.PlayerInteractScript.ClearTriggerEvent(this);
    }
}
