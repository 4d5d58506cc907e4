/*
 * Unity component holding an object's effect category, its list of type-and-value effects, and a
 * set-membership flag.
 */
using UnityEngine;

public class EquipmentEffectScript : MonoBehaviour
{
    public EquipmentEffectObjectType objectType;
    public EquipmentEffect[] effects;

    /// <summary>
    /// Unity does not save this private field, so it starts false on each load.
    /// </summary>
    private bool isPartOfSet;
    public bool IsPartOfSet
    {
        get { return isPartOfSet; }
        set { isPartOfSet = value; }
    }
}

/// <summary>
/// Makes each EquipmentEffect entry saveable and editable by Unity within the effects array.
/// </summary>
[System.Serializable]
public class EquipmentEffect
{
    public EffectType type;
    public float value;
}
