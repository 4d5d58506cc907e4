/*
 * Picks one material from randomMaterials at Start and writes it into the listed slots of every
 * MeshRandomizer entry, so all entries share the same pick. Each entry uses its MeshRenderer when
 * set, otherwise its SkinnedMeshRenderer.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MaterialRandomizer : MonoBehaviour
{
    [Header("Semua elemen array ini dapet random material yg sama")]
    public MeshRandomizer[] meshes;

    [Space]
    public Material[] randomMaterials;

    private Material matToApply;

    private void Start() {
        matToApply = randomMaterials[Random.Range(0, randomMaterials.Length)];

        foreach (MeshRandomizer mesh in meshes) {
            foreach (int index in mesh.materialIndex) {
                if (mesh.mesh != null) {
                    // The materials array is fetched, edited and assigned back as a whole, because
                    // changing an element of the returned array alone does not update the
                    // renderer.
                    Material[] mats = mesh.mesh.materials;
                    mats[index] = matToApply;
                    mesh.mesh.materials = mats;
                }
                else if (mesh.skinnedMesh != null) {
                    Material[] mats = mesh.skinnedMesh.materials;
                    mats[index] = matToApply;
                    mesh.skinnedMesh.materials = mats;
                }
            }
        }
    }
}

/// <summary>
/// One renderer target plus the material slot indices to overwrite; mesh takes priority when both
/// renderers are set.
/// </summary>
[System.Serializable]
public class MeshRandomizer {
    [Header("Isi salah satu aja")]
    public MeshRenderer mesh;
    public SkinnedMeshRenderer skinnedMesh;

    [Space]
    public int[] materialIndex;
}
