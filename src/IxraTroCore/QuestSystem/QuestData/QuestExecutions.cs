/*
 * Defines quest actions as serialized objects that each answer CanExecute and then Execute, and
 * QuestExecutions groups arrays of them for each quest phase. Callers run a group through the
 * Executes extension, which checks the elements in array order and runs those that pass, all with
 * the same argument array. Clause actions hold nested arrays and pass the arguments on, so
 * branches can nest to any depth. By the string overload's convention, param[0] is the story ID
 * and param[1] the quest ID.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public abstract class BaseQuestExecution
{

    public abstract void Execute(params object[] param);
    /// <summary>
    /// Executes checks this before calling Execute. The default lets the action run, and returning
    /// false skips only this element, not the rest of the array.
    /// </summary>
    public virtual bool CanExecute(params object[] param)
    {

        return true;
    }
}

[System.Serializable]
public class QuestExecutions
{
    public string questID;

    /// <summary>
    /// SerializeReference stores each element by its concrete subclass, so one array can mix
    /// different action types chosen in the inspector.
    /// </summary>
    [Space]
    [SerializeReference, SubclassSelector]
    public BaseQuestExecution[] initializeQuest;
    [SerializeReference, SubclassSelector]
    public BaseQuestExecution[] startQuest;
    [SerializeReference, SubclassSelector]
    public BaseQuestExecution[] finishQuest;
    [Space]
    [SerializeReference, SubclassSelector]
    public BaseQuestExecution[] onDayStartExecution;
    [SerializeReference, SubclassSelector]
    public BaseQuestExecution[] onNightStartExecution;
    [Space]
    [SerializeReference, SubclassSelector]
    public BaseQuestExecution[] persistentAfterFinishExecution;
}

public static class QuestExecutionsExtension {

    /// <summary>
    /// Packs storyID and questID into the argument array in that order, which is the layout the
    /// clause actions index into. The array must not be null because foreach dereferences it; an
    /// empty array does nothing.
    /// </summary>
    public static void Executes(this BaseQuestExecution[] questExecution, string storyID,  string questID) {
        foreach (var execution in questExecution)
        {
            if (execution.CanExecute(storyID, questID))
            {
                execution.Execute(storyID, questID);
            }
        }
    }
    /// <summary>
    /// Forwards an existing argument array unchanged, so nested actions see the same IDs as their
    /// parent. A call with exactly two strings resolves to the overload above instead.
    /// </summary>
    public static void Executes(this BaseQuestExecution[] questExecution, params object[] param)
    {
        foreach (var execution in questExecution)
        {
            if (execution.CanExecute(param))
            {
                execution.Execute(param);
            }
        }
    }
}


#region // Special Execution
[System.Serializable, AddTypeMenu("Clause/DayNightExecution", 0, isNewGenericMenu: true)]
public class DayNightExecution : BaseQuestExecution
{
    [SerializeReference, SubclassSelector]
    public BaseQuestExecution[] dayExecution;
    [SerializeReference, SubclassSelector]
    public BaseQuestExecution[] nightExecution;
    public override void Execute(params object[] param)
    {
        BaseQuestExecution[] questExecution = null;

        // The day/night state is read when this runs, so the same clause takes a different branch
        // depending on when it fires.
        if (SceneInstance<GameManager>.Instance.dayNightManager.IsNight)
        {

            questExecution = nightExecution;
        }
        else
        {

            questExecution = dayExecution;
        }

        questExecution.Executes(param);
    }
}

[System.Serializable, AddTypeMenu("Clause/HaventStartedOrOnGoingExecution", 0, isNewGenericMenu: true)]
public class HaventStartedOrOnGoingExecution : BaseQuestExecution
{
    [SerializeReference, SubclassSelector]
    public BaseQuestExecution[] haventStartedExecution;
    [SerializeReference, SubclassSelector]
    public BaseQuestExecution[] onGoingExecution;
    public override void Execute(params object[] param)
    {
        // Needs at least two arguments: index 1 is read as the quest ID and index 0 as the story
        // ID.
        string currQuestID = param[1].ToString();

        if (SceneInstance<QuestManager>.Instance.IsQuestStarted(currQuestID))
        {
            // Both branches rebuild the arguments from the two IDs, so any arguments past index 1
            // are dropped for the nested actions.
            onGoingExecution.Executes(param[0].ToString(), currQuestID);
        }
        else
        {
            haventStartedExecution.Executes(param[0].ToString(), currQuestID);
        }

    }
}

[System.Serializable, AddTypeMenu("Clause/IsNotInCutsceneExecution", 0, isNewGenericMenu: true)]
public class IsNotInCutsceneExecution : BaseQuestExecution
{
    [SerializeReference, SubclassSelector]
    public BaseQuestExecution[] executions;

    public override bool CanExecute(params object[] param)
    {
        // This is false only while a story is running whose storyID equals param[0]. For example,
        // with story "S1" playing and param[0] "S1", the nested actions are skipped; with "S2" or
        // no story running, they run.
        return !(SceneInstance<StoryReferenceManager>.Instance.currStoryRunning != null && SceneInstance<StoryReferenceManager>.Instance.currStoryRunning.storyID == param[0].ToString());
    }

    public override void Execute(params object[] param)
    {
        executions.Executes(param);
    }

}
#endregion


#region // Normal Execution
[System.Serializable]
public class GenericEventExecution : BaseQuestExecution
{
    public UnityEvent genericEvent;
    public override void Execute(params object[] param)
    {

        if (genericEvent != null)
        {

            genericEvent.Invoke();
        }
    }
}

[System.Serializable]
public class GenericGiveItemChangeExecution : BaseQuestExecution
{
    public GenericGiveItemScript genericGiveItem;
    [Header("Data")]
    public bool isChangeIsInteractible;
    public bool changeIsInteractible;
    [Space]
    public bool isChangeOverrideBuildItem;
    public BuildSystem.BuildItem[] buildItems;

    public override void Execute(params object[] param)
    {
        // Each flag gates its own overwrite, so either field can be left untouched. The array is
        // assigned by reference, so it is shared with this action.
        if (isChangeIsInteractible)
        {

            genericGiveItem.isInteractable = changeIsInteractible;
        }

        if (isChangeOverrideBuildItem)
        {

            genericGiveItem.buildItems = buildItems;
        }
    }
}


[System.Serializable]
public class NPCMoveExecution : BaseQuestExecution
{
    public NPCControllerScript npc;
    [Header("Data")]
    public Transform moveToTrans;

    [Header("Text pas mulai jalan")]
    public bool showText;
    public string[] textSay;
    public float textDuration;
    public bool reactivateGiveItemInteraction;

    [Header("NPC Stuff")]
    public bool reactivateInteractionTrigger = true;

    [Header("Events")]
    public UnityEvent onNPCArrived = new();

    [SerializeReference, SubclassSelector]
    public BaseQuestExecution[] onNPCArrivedExecution;
    public override void Execute(params object[] param)
    {
        if (!npc.gameObject.activeSelf)
        {

            npc.gameObject.SetActive(true);
        }

        // With showText, the configured lines and textDuration are passed. Otherwise no text and a
        // fixed 3f duration are used, and the return stops both calls from happening.
        if (showText)
        {
            npc.MoveToTarget(moveToTrans, textSay, textDuration, reactivateInteractionTrigger, reactivateGiveItemInteraction, () =>
            {
                // On arrival the event fires first, then the nested actions run with the same
                // arguments as this action.
                onNPCArrived?.Invoke();
                onNPCArrivedExecution.Executes(param);
            });

            return;
        }

        npc.MoveToTarget(moveToTrans, null, 3f, reactivateInteractionTrigger, reactivateGiveItemInteraction, () =>
        {
            onNPCArrived?.Invoke();
            onNPCArrivedExecution.Executes(param);
        });

    }
}


[System.Serializable]
public class OverrideAnimatorControllerExecution : BaseQuestExecution
{
    [Header("Reference")]
    public Animator animator;
    [Header("Data")]
    public AnimatorOverrideController overrideController;
    public override void Execute(params object[] param)
    {
        animator.runtimeAnimatorController = overrideController;
    }
}

[System.Serializable]
public class QuestInstantiateExecution : BaseQuestExecution
{
    public GameObject objectToSpawn;
    [Space]
    public Transform parent;
    public bool attachToParent;
    [Space]
    public Vector3 addedLocalPos;
    public Vector3 addedLocalEularRot;
    public override void Execute(params object[] param)
    {
        // Instantiating under a parent keeps the prefab's transform values as local ones, so the
        // offsets are added relative to the parent. SetParent(null) then keeps the world position.
        // For example, a prefab at the local origin, an unrotated parent at (10,0,0) and
        // addedLocalPos (0,1,0) give world position (10,1,0).
        var obj = GameObject.Instantiate(objectToSpawn, parent);

        obj.transform.localPosition += addedLocalPos;
        obj.transform.localEulerAngles += addedLocalEularRot;
        if (!attachToParent) obj.transform.SetParent(null);
    }
}

[System.Serializable]
public class TeleportGameObjectExecution : BaseQuestExecution
{
    [Header("Kalau mau teleport player, taruh Main Camera. Kalau NPC pastikan ada NPCControllerScriptnya")]
    public Transform objectTeleported;
    [Header("Data")]
    public Transform teleportTo;

    [Header("NPC Stuff")]
    public bool activateQuestInteraction = true;
    public bool activateGiveItemInteraction;
    public override void Execute(params object[] param)
    {

        if (!objectTeleported.gameObject.activeSelf)
        {

            objectTeleported.gameObject.SetActive(true);
        }

        // Tries an NPC controller first, then a PlayerScript. Only when neither is present are the
        // position and rotation copied directly.
        NPCControllerScript npc = objectTeleported.GetComponent<NPCControllerScript>();

        if (npc != null)
        {

            npc.TeleportNPC(teleportTo, activateQuestInteraction, activateGiveItemInteraction);
        }
        else
        {

            PlayerScript player = objectTeleported.GetComponent<PlayerScript>();
            if (player != null)
            {
                player.TeleportPlayer(teleportTo);
            }
            else
            {
                objectTeleported.position = teleportTo.transform.position;
                objectTeleported.eulerAngles = teleportTo.eulerAngles;
            }
        }
    }

}
#endregion
