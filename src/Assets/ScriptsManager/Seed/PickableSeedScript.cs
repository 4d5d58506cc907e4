/*
 * Marks a pickable object with the seed data it carries.
 */
using UnityEngine;

public class PickableSeedScript : MonoBehaviour
{
    public SeedItemData seedItemData;
}
