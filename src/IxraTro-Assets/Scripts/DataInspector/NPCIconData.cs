/*
 * An editor-created asset that holds an NPC's icon sprite and two name strings.
 */
using UnityEngine;
[System.Serializable]
[CreateAssetMenu(fileName = "NPC Icon Data", menuName = "IxraTro Studio/NPC Icon Data")]
public class NPCIconData : ScriptableObject
{
    public Sprite iconNPC;
    public string[] nameNPC = new string[2];
}
