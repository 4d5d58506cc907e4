/*
 * Thirst this can adds to a growing plot, capped at the seed's maxThrist.
 */
using UnityEngine;

public class WaterCan : MonoBehaviour
{
    public float thrist;
}
