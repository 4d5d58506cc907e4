/*
 * Builds one wheel slice. The slice image fills 1/rewardCount of a circle (0.125 for 8 rewards).
 * Rotate turns the slice, counter-turns the icon holder, and places the icon a third of the
 * slice's height from its pivot.
 */
using UnityEngine;
using UnityEngine.UI;

public class WheelSlice : MonoBehaviour
{
    public Image sliceImage;
    public Transform slotIconParent;
    public SlotIcon slotIcon;

    public void InstantiateSlice(SlotReward data, int rewardCount)
    {
        slotIcon.AssignReward(data);
        sliceImage.fillAmount = 1f / rewardCount;
    }

    public void Rotate(float angle, float slotAngle)
    {
        transform.Rotate(0, 0, angle);
        slotIconParent.Rotate(0, 0, slotAngle);
        slotIcon.transform.localPosition = new Vector3(0, ((RectTransform)transform).rect.height * 1f / 3f, 0);
    }

    void Start()
    {

    }

    void Update()
    {

    }
}
