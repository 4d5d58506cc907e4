/*
 * Pairs a quest ID with a Transform marking an idle position.
 */
using System;
using UnityEngine;

[Serializable]
public class NPCQuestIdlePosition
{
    public string questID;
    public Transform idlePos;
}
