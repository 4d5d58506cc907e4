/*
 * Sets a duration bar's fill amount and switches its colour to lowColor once the fill drops to the
 * threshold.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemAuraDurationCanvasScript : MonoBehaviour
{
    public Image barFillImage;
    public Color highColor = Color.green, lowColor = Color.red;
    public float lowColorThreshold = 0.25f;

    public void UpdateBarFill(float fill)
    {
        barFillImage.fillAmount = fill;
        // The test uses "<=", so with a threshold of 0.25 a fill of 0.25 already shows lowColor,
        // while 0.26 shows highColor.
        if (fill <= lowColorThreshold)
        {
            barFillImage.color = lowColor;
        }
        else
        {
            barFillImage.color =  highColor;
        } 
    }
}
