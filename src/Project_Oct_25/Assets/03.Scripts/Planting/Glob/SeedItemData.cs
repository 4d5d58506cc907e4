/*
 * Seed asset that LandSystem reads: itemID picks the plant, maxDuration and maxThrist cap growth
 * time and water, maxStep splits growth into stages, and resultPrefab spawns at harvest.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Seed Data", menuName = "IxraTro Studio/Seed Data")]
public class SeedItemData : ScriptableObject
{
    [Header("MANDATORY : Item ID")]
    public string itemID;

    [Header("Waktu yang diperlukan untuk panen per detik")]
    public float maxDuration;
    
    [Header("Maximun yang dapat disiram")]
    public float maxThrist;
    
    [Header("Hasil yang didapatkan setelah tanam ")]
    public GameObject resultPrefab;

    [Header("Maximun step perubahan")] 
    public float maxStep = 5;
}
