/*
 * Copies the color picked by the first active MeshColorRandomizer in colorRandomizers onto this
 * object's own material slots, so this part matches that one. The copy waits until the end of the
 * first frame, after the randomizers' Start methods have had the chance to set ColorToApply. The
 * color is applied through a MaterialPropertyBlock as _BaseColor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MeshColorFollower : MonoBehaviour {
    public MeshColorRandomizer[] colorRandomizers;

    [Header("Isi salah satu aja")]
    public MeshRenderer mesh;
    public SkinnedMeshRenderer skinnedMesh;

    [Space]
    public int[] materialIndex;

    private void Start() {
        StartCoroutine(SetColor());
    }

    private IEnumerator SetColor() {
        yield return new WaitForEndOfFrame();

        MaterialPropertyBlock block = new MaterialPropertyBlock();
        foreach (MeshColorRandomizer randomizer in colorRandomizers) {
            // Only activeSelf is checked, and the loop breaks after the first active entry. For
            // example, with variants A (inactive) and B (active), B's color is used and nothing
            // after B is looked at.
            if (randomizer.gameObject.activeSelf) {
                foreach (int index in materialIndex) {
                    if (mesh != null) {
                        // The slot's existing block is read first, so other per-renderer
                        // properties stay and only _BaseColor changes. skinnedMesh is used
                        // whenever mesh is null.
                        mesh.GetPropertyBlock(block, index);
                        block.SetColor("_BaseColor", randomizer.ColorToApply);
                        mesh.SetPropertyBlock(block, index);
                    }
                    else {
                        skinnedMesh.GetPropertyBlock(block, index);
                        block.SetColor("_BaseColor", randomizer.ColorToApply);
                        skinnedMesh.SetPropertyBlock(block, index);
                    }
                }
                break;
            }
        }
    }
}
