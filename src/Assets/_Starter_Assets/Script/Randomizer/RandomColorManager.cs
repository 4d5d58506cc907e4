/*
 * Holds skin and hair color palettes and returns a random entry from either one on request. Each
 * method returns white when its palette is empty.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RandomColorManager : MonoBehaviour
{
    public Color[] skinColors;
    public Color[] hairColors;

    public Color GetRandomSkinColor() {
        if (skinColors.Length > 0) {
            return skinColors[Random.Range(0, skinColors.Length)];
        }
        return Color.white;
    }

    public Color GetRandomHairColor() {
        if (hairColors.Length > 0) {
            return hairColors[Random.Range(0, hairColors.Length)];
        }
        return Color.white;
    }
}
