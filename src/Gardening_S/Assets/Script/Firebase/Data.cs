/*
 * Serializable holder for one Land entry's item and seed IDs and its state, duration and thirst
 * values, kept in public fields.
 */
using System;
using UnityEngine;

[Serializable]
public class Land
{
    public string itemID;
    public string seedID;
    
    public int currentState;
    public float currentDuration;
    public float currentThrist;

    /// <summary>
    /// Parameterless constructor lets a deserializer create an instance before filling the fields.
    /// </summary>
    public Land()
    {
        
    }
    
    public Land(string itemID, string seedID, int currentState, float currentDuration, float currentThrist)
    {
        this.itemID = itemID;
        this.seedID = seedID;
        this.currentState = currentState;
        this.currentDuration = currentDuration;
        this.currentThrist = currentThrist;
    }
}
