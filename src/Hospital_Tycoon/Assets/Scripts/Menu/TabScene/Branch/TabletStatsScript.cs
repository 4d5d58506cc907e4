/*
 * Writes the cooking speed, walking speed, closing time and max rating from StatsSceneInstance
 * into the tablet's text fields; StatsSceneInstance calls SetStatsDisplay after those stats
 * change. Unassigned fields are skipped, and nothing happens without a StatsSceneInstance.
 */
using TMPro;
using UnityEngine;

public class TabletStatsScript : MonoBehaviour
{
    [Header("Stats Text")]
    public TextMeshProUGUI cookingSpeedText;
    public TextMeshProUGUI walkingSpeedText;
    public TextMeshProUGUI endHourText;
    public TextMeshProUGUI maxRatingText;

    public void Initialize()
    {
        SetStatsDisplay();
    }

    public void SetStatsDisplay()
    {
        StatsSceneInstance stats = SceneInstance<StatsSceneInstance>.Instance;
        if (stats == null)
            return;

        if (cookingSpeedText != null)
            cookingSpeedText.text = stats.GetTukangBaksoCookingSpeed().ToString("0.#") + "s";
        if (walkingSpeedText != null)
            walkingSpeedText.text = stats.GetTukangBaksoWalkingSpeed().ToString("0.#");
        if (endHourText != null)
        {
            float endHour = stats.GetTukangBaksoEndHour();
            // The end hour is in fractional hours: 21.5 shows as 21:30 and 9.75 as 09:45.
            int hour = Mathf.FloorToInt(endHour);
            int minute = Mathf.FloorToInt((endHour - hour) * 60f);
            endHourText.text = hour.ToString("00") + ":" + minute.ToString("00");
        }
        if (maxRatingText != null)
            maxRatingText.text = stats.GetMaxRating().ToString("0.#");
    }
}
