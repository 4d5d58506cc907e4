/*
 * Writes a cook progress fraction into the fill amount of one image.
 */
using UnityEngine;
using UnityEngine.UI;

public class TukangBaksoTimerCanvasScript : MonoBehaviour
{
    public Image cookTimer;
    public void SetCookTimer(float fill)
    {
        cookTimer.fillAmount = fill;
    }
}
