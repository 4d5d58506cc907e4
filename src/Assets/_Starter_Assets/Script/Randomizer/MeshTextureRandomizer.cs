/*
 * At Start, picks one texture from textures at random and sets it as _BaseMap on each listed
 * material slot through a MaterialPropertyBlock. All slots show the same pick while the materials
 * themselves stay unchanged. mesh is used when assigned, otherwise skinnedMesh.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MeshTextureRandomizer : MonoBehaviour {
    public Texture2D[] textures;

    [Header("Isi salah satu aja")]
    public MeshRenderer mesh;
    public SkinnedMeshRenderer skinnedMesh;

    [Space]
    public int[] materialIndex;

    private void Start() {
        SetTexture();
    }

    private void SetTexture() {
        Texture2D texture = textures[Random.Range(0, textures.Length)];

        MaterialPropertyBlock block = new MaterialPropertyBlock();

        foreach (int index in materialIndex) {
            if (mesh != null) {
                mesh.GetPropertyBlock(block, index);
                block.SetTexture("_BaseMap", texture);
                mesh.SetPropertyBlock(block, index);
            }
            else {
                skinnedMesh.GetPropertyBlock(block, index);
                block.SetTexture("_BaseMap", texture);
                skinnedMesh.SetPropertyBlock(block, index);
            }
        }
    }
}
