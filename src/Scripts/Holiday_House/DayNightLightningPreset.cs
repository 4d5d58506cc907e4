using UnityEngine;

// This class is a custom data file that contains the lightning information for the cycle
// This allows us to swap different lighting scenarios on the fly by simply dragging in our old profile file
[System.Serializable]
[CreateAssetMenu(fileName = "Day Night Lightning Preset", menuName = "Day Night Cycle/Day Night Lightning Preset", order = 1)]
public class DayNightLightningPreset : ScriptableObject
{
    // This stores all our ambient skies. No ambient skies? Strange place you are in...
    public Gradient ambientSkyColor;

    // This stores the ambitn equators
    public Gradient ambientEquatorColor;

    // This stores the directional lights
    public Gradient directionalLightColor;
}
