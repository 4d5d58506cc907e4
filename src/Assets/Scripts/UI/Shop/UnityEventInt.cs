/*
 * A concrete, serializable UnityEvent<int> type, so an int event can be set up in the inspector.
 */
using System;
using UnityEngine.Events;

[Serializable]
public class UnityEventInt : UnityEvent<int>
{
}
