/*
 * Shows the day-night manager's time as HH:MM, drawn once on enable and then refreshed from
 * timeChanged events until disabled.
 */
using TMPro;
using UnityEngine;

public class TimeDisplay : MonoBehaviour
{
    public TextMeshProUGUI text;

    private void OnEnable()
    {
        // If no GameManager exists at enable, nothing is subscribed and the text is left
        // unchanged.
        if(!SceneInstance<GameManager>.Instance)
            return;
        SceneInstance<GameManager>.Instance.dayNightManager.timeChanged.AddListener(UpdateTimeDisplay);

        int hour = Mathf.FloorToInt(SceneInstance<GameManager>.Instance.dayNightManager.timeOfDay);
        // Minutes come from the fractional hour. For example, timeOfDay 13.5 gives 13 and
        // floor(0.5 * 60) = 30, shown as "13:30".
        int minute = Mathf.FloorToInt((SceneInstance<GameManager>.Instance.dayNightManager.timeOfDay - Mathf.FloorToInt(SceneInstance<GameManager>.Instance.dayNightManager.timeOfDay)) * 60f);
        text.text = hour.ToString("D2") + ":" + minute.ToString("D2");
    }

    private void OnDisable()
    {
        if (SceneInstance<GameManager>.Instance)
            SceneInstance<GameManager>.Instance.dayNightManager.timeChanged.RemoveListener(UpdateTimeDisplay);
    }

    private void UpdateTimeDisplay(int hour, int minute, float timeOfDay)
    {
        text.text = hour.ToString("D2") + ":" + minute.ToString("D2");
    }
}
