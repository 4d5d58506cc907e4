/*
 * Pairs an item ID with an optional upgrade object and a callback raised on upgrade.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class UpgradeItemEvent
{
    public string itemID;
    public GameObject itemUpgradeObject;
    public UnityEvent onItemUpgraded;
}
