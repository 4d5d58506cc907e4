/*
 * Serializable capacity limits for a robot: its maximum drink amount and maximum battery duration.
 */
using System;
using UnityEngine;

[Serializable]
public class RobotItem
{
    public float maximumDrink;
    public float maximumDurationBattery;
}
