/*
 * Serializable holder of a string array that starts empty and is edited as multi-line text areas
 * in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class StringLanguageData
{
    [TextArea]
    public string[] Language = new string[] { };
}
