/*
 * Defines an asset type, creatable from the editor's Create menu, that holds one crate prefab
 * reference.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "Crate Data", menuName = "Bluefield Games/Crate Data")]
public class CrateData : ScriptableObject
{
    [Header("Mandatory")]
    public GameObject cratePrefab;
}
