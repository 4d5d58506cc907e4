/*
 * Holds a serializable sequence of dialogue entries, each with an NPC icon, speaker names and
 * localized text, along with events for the start and end of a dialogue. A caller steps an index
 * forward and reads names and text for each entry until IsEndDialogue reports that the index has
 * passed the last entry.
 */
using System;
using UnityEngine;
using UnityEngine.Events;


[Serializable]
public class DialogueData
{
    [Serializable]
    public class SingleDialogueData
    {
        public NPCIconData NPCData;
        [CharacterName] public string[] CharacterName= new string[0];
        public StringLanguageData DialogueText = new StringLanguageData();
    }

    [Header("Data (Kalo di story ini isi 1 aja)")]
    public SingleDialogueData[] Dialogue = new SingleDialogueData[0];
    public SingleDialogueData this[int index] => Dialogue[index];


    [Header("Events")]
    public UnityEvent onDialogueStart = new UnityEvent();
    public UnityEvent onDialogueEnd = new UnityEvent();

    /// <summary>
    /// Negative indices return false here. Only an index at or past the array length counts as
    /// ended.
    /// </summary>
    public bool IsEndDialogue(int index)
    {
        return index >= Dialogue.Length;
    }
    public string[] GetCharacterName(int index)
    {
        if(index < 0 || index >= Dialogue.Length)
        {
            Debug.LogWarning("Index is wrong");
            return null;
        }
        return Dialogue[index].CharacterName;
    }
    public string[] GetDialogueText(int index)
    {
        if (index < 0 || index >= Dialogue.Length)
        {
            Debug.LogWarning("Index is wrong");
            return null;
        }
        return Dialogue[index].DialogueText.Language;
    }
}
