/*
 * References to a star's background, fill image and lock object.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStarParentScript : MonoBehaviour
{
    public Image starBG;
    public Image starFill;
    public GameObject starLock;
}
