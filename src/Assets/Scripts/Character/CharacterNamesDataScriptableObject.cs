/*
 * Stores two separate, initially empty lists of name strings, names_ID and names_EN, as a
 * ScriptableObject asset.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterNamesDataScriptableObject : ScriptableObject
{
    public List<string> names_ID = new List<string>();
    public List<string> names_EN = new List<string>();
}
