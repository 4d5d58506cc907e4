/*
 * Serializable cutscene configuration keyed by questID. It lists the NPCs with their cutscene and
 * finish positions, the player's two positions, an ordered dialogue list and the durations the
 * scene instance passes to its begin and end fade transitions.
 */
using System;
using UnityEngine;

[Serializable]
public class MultiNPCCutsceneStuff
{
    public string questID;

    [Space]
    public MultiNPCCutscenePos[] NPCPositions;

    [Space]
    public Transform playerCutscenePos;

    public Transform playerDonePos;


    [Space]
    public MultiNPCCutsceneDialogue[] dialogues;

    [Space]
    public float beginCutsceneFadeToBlackDur = 0.5f;
    public float beginCutsceneFadeInDur = 1f;

    [Space]
    public float endCutsceneFadeToBlackDur = 0.5f;
    public float endCutsceneFadeInDur = 1f;
}

[Serializable]
public class MultiNPCCutscenePos
{
    public NPCControllerScript NPC;
    public Transform cutscenePos;
    public Transform donePos;

    [Header("Di isi kalo ini starting quest cutscenes aja, ini NPC yg bakal tetep aktif jadi quest NPC nya")]
    public bool isQuestNPC = false;
}

[Serializable]
public class MultiNPCCutsceneDialogue
{
    public DialogueData dialogueData;

    [Header("Masukin dibawah 0 kalo mau player harus manual advance ke next dialog")]
    public float duration;

    [Header("Ini kosongin aja")]
    public NPCControllerScript talkingNPC = null;
}
