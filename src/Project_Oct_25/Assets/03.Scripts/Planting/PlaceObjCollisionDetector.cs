/*
 * Marks a placement ghost as blocked while any trigger overlaps it. It sets the ObjectPlacer's
 * isGhostColliding flag and swaps every material on its child meshes to the unplaceable one, then
 * reverses both on exit.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlaceObjCollisionDetector : MonoBehaviour
{
    public BuildSystem.ObjectPlacer objPlacer;
    
    public Material placeableMat;
    public Material unplaceableMat;
    
    List<MeshRenderer> meshes = new List<MeshRenderer>();
    
    void Start()
    {
        meshes.AddRange(GetComponentsInChildren<MeshRenderer>());
    }
    
    void Update()
    {
        
    }

    private void OnTriggerStay(Collider other)
    {
        objPlacer.isGhostColliding = true;
        
        foreach (var mesh in meshes)
        {
            // The materials getter returns a copy, so the edited array must be assigned back
            // before the change shows.
            var mats = mesh.materials;
            for (int i = 0; i < mats.Length; i++)
            {
                mats[i] = unplaceableMat;
            }
            mesh.materials = mats;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        objPlacer.isGhostColliding = false;
        
        foreach (var mesh in meshes)
        {
            var mats = mesh.materials;
            for (int i = 0; i < mats.Length; i++)
            {
                mats[i] = placeableMat;
            }
            mesh.materials = mats;
        }
    }
}
