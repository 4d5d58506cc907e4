/*
 * Trigger event that runs the base behavior and then starts interaction with the linked quest NPC,
 * if one is assigned. Disable removes this event from the player's interact script.
 */
using UnityEngine;

public class OnTriggerEnterNPCQuest : TriggerEventBaseClass
{
    public NPCQuestScript questScript;
    public override void Execute()
    {
        base.Execute();

        if(questScript != null)
        {
            questScript.InteractQuestNPC();
        }
    }

    public void Disable()
    {
        SceneInstance<GameManager>.Instance.playerScript.PlayerInteractScript.ClearTriggerEvent(this);
    }
}
