/*
 * Gives the listed material slots of a renderer a random _BaseColor through a
 * MaterialPropertyBlock at Start. The materials themselves are left unchanged. For Skin and Hair
 * types the color comes from the scene GameManager's color manager, and for Custom it comes from
 * customColors. The result stays readable through ColorToApply for other components.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MeshColorRandomizer : MonoBehaviour
{
    public ColorType type;
    /// <summary>
    /// Defaults to white. It keeps that value when no GameManager instance exists, when Custom has
    /// an empty customColors, or for any other type.
    /// </summary>
    public Color ColorToApply { get { return _colorToApply; } set { _colorToApply = value; } }
    private Color _colorToApply = Color.white;

    [Header("Gak perlu diisi kalo type bukan custom")]
    public Color[] customColors;

    [Header("Isi salah satu aja")]
    public MeshRenderer mesh;
    public SkinnedMeshRenderer skinnedMesh;

    [Space]
    public int[] materialIndex;

    private void Start() {
        SetColor();
    }

    private void SetColor() {
        if (type == ColorType.Skin) {
            if (SceneInstance<GameManager>.Instance != null) {
                ColorToApply = SceneInstance<GameManager>.Instance.npcRandomColorManager.GetRandomSkinColor();
            }
        }
        else if (type == ColorType.Hair) {
            if (SceneInstance<GameManager>.Instance != null) {
                ColorToApply = SceneInstance<GameManager>.Instance.npcRandomColorManager.GetRandomHairColor();
            }
        }
        else if(type == ColorType.Custom && customColors.Length > 0) {
            ColorToApply = customColors[Random.Range(0, customColors.Length)];
        }

        MaterialPropertyBlock block = new MaterialPropertyBlock();

        // One block object is reused; GetPropertyBlock refills it for each slot before the color
        // is set. mesh is used when assigned, otherwise skinnedMesh.
        foreach (int index in materialIndex) {
            if (mesh != null) {
                mesh.GetPropertyBlock(block, index);
                block.SetColor("_BaseColor", ColorToApply);
                mesh.SetPropertyBlock(block, index);
            }
            else {
                skinnedMesh.GetPropertyBlock(block, index);
                block.SetColor("_BaseColor", ColorToApply);
                skinnedMesh.SetPropertyBlock(block, index);
            }
        }
    }
}
