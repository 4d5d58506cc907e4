/*
 * Serializable robot state: battery time left, drink level, a state number, and drink counts per
 * id.
 */
using System;
using UnityEngine;

[Serializable]
public class RobotData
{
    public float currentBatteryDuration;
    public float currentDrink;
    public int currentState;
    public DrinkItem[] drinkItems;
}

[Serializable]
public class DrinkItem
{
    public string id;
    public int totalDrink;
}
