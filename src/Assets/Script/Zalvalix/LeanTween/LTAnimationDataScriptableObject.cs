/*
 * Asset that can be created from the Animation Data menu, pairing one LTAnimationData with a
 * target choice and a per-child interval.
 */
using UnityEngine;
[System.Serializable]
[CreateAssetMenu(menuName = "Animation Data/New Animation Data", fileName = "Animation Data")]
public class LTAnimationDataScriptableObject : ScriptableObject, ICustomEditor
{
    [Header("Inspector Data")]
    public AnimateTarget AnimateTargetEnum;
    
    public float IntervalPerChild;

    public LTAnimationData LTAnimData = new LTAnimationData();
}
