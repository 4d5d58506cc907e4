/*
 * At Start, picks one color package at random and applies its colors to the listed material slots
 * pairwise. colors[i] becomes _BaseColor of slot materialIndex[i] through a MaterialPropertyBlock,
 * so colors that belong together stay together.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MeshColorRandomizerPaketan : MonoBehaviour {
    [Header("Isi salah satu aja")]
    public MeshRenderer mesh;
    public SkinnedMeshRenderer skinnedMesh;

    [Space]
    public int[] materialIndex;

    [Header("Banyaknya warna di tiap paket harus sama ama banyaknya material idx")]
    [SerializeField] public ColorPaket[] paketColors; 

    /// <summary>
    /// A set of colors applied together, in the same order as materialIndex.
    /// </summary>
    [System.Serializable]
    public struct ColorPaket {
        public Color[] colors;
    }

    private Color[] colorsToApply;

    private void Start() {
        SetColors();
    }

    private void SetColors() {
        colorsToApply = paketColors[Random.Range(0, paketColors.Length)].colors;

        MaterialPropertyBlock block = new MaterialPropertyBlock();

        for(int i=0; i<materialIndex.Length; i++) {
            // Stops at the shorter of the two arrays. For example, three slot indices with a
            // two-color package color only the first two slots, and the third keeps its current
            // look.
            if (i >= colorsToApply.Length) break;
            if (mesh != null) {
                mesh.GetPropertyBlock(block, materialIndex[i]);
                block.SetColor("_BaseColor", colorsToApply[i]);
                mesh.SetPropertyBlock(block, materialIndex[i]);
            }
            else {
                skinnedMesh.GetPropertyBlock(block, materialIndex[i]);
                block.SetColor("_BaseColor", colorsToApply[i]);
                skinnedMesh.SetPropertyBlock(block, materialIndex[i]);
            }
        }
    }
}
