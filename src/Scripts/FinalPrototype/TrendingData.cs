/*
 * Defines an asset for one trending news template, with a headline, journalist name and
 * description per language; the headline and description use %X% and %Y% placeholders that
 * UIMenuTrending fills.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Trending Data", menuName = "Game Data/Trending Data")]
[System.Serializable]
public class TrendingData : ScriptableObject
{
    public string[] namaJudul = new string[2];
    public string[] namaJurnalis = new string[2];
    [TextArea(5, 10)]public string[] description = new string[2];
}
