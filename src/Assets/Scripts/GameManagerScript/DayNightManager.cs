/*
 * Advances an in-game clock each frame and drives lighting, skybox blending, day/night state and a
 * clock event from it. Update adds scaled time and wraps it at 24, then recolours the ambient and
 * directional light and rotates the sun. Crossing the day/night boundaries flips IsNight. Its
 * setter raises the day or night event and switches background music unless the player's
 * currBuilding is "Masuk Rumah". Other scripts listen to timeChanged, which fires once per in-game
 * minute.
 */
using UnityEngine;
using UnityEngine.Events;

public class DayNightManager : MonoBehaviour
{
    public Light directionalLight;
    public DayNightLightningPreset lightPreset;
    /// <summary>
    /// Real seconds per in-game minute. At 1, a full 24-hour day lasts 1440 real seconds, and zero
    /// or below stops the clock.
    /// </summary>
    [SerializeField] private float realLifeSecondsTo1InGameMinute = 1;
    [Space]
    [Range(0, 24)] public float timeOfDay;
    [Header("Buat fade skybox")]
    public float dayStarts;
    public float dayEnds;
    public float nightStarts;
    public float nightEnds;
    [Header("Buat functionality (spawn NPC dll)")]
    public float dayStartsNightEnds;
    public float nightStartsDayEnds;

    private bool _isNight;
    public bool IsNight
    {
        get => _isNight;
        set
        {
            _isNight = value;
            if (!IsNight)
            {
                OnDayStartEvent?.Invoke();
                if(SceneInstance<GameManager>.Instance.playerScript.currBuilding != "Masuk Rumah")
                {
                    Singleton<AudioManager>.Instance.PlayBGM("bgm", 1);
                }
            }
            else
            {
                OnNightStartEvent?.Invoke();
                if (SceneInstance<GameManager>.Instance.playerScript.currBuilding != "Masuk Rumah")
                {
                    Singleton<AudioManager>.Instance.PlayBGM("nightambience", 1);
                }
            }
        }
    }
    public UnityEvent OnDayStartEvent, OnNightStartEvent;
    [HideInInspector] public UnityEvent<int, int, float> timeChanged;

    private Vector3 directionalLightRot;

    private int prevHour, prevMinute;

    private void Start()
    {
    }

    private System.Collections.IEnumerator WaitInitialize()
    {
        yield return new WaitUntil(() => SceneInstance<GameManager>.Instance.IsFinishLoading);
        Initialize();
    }

    public void Initialize()
    {
        if (directionalLight != null)
        {
            directionalLightRot = directionalLight.transform.localRotation.eulerAngles;
        }

        // IsNight is assigned without a change check here, so the setter's event and music run
        // once for the starting time.
        if (timeOfDay >= dayStartsNightEnds && timeOfDay < nightStartsDayEnds)
        {
            IsNight = false;
        }
        else if (timeOfDay >= nightStartsDayEnds || timeOfDay < dayStartsNightEnds)
        {
            IsNight = true;
        }

        Singleton<AudioManager>.Instance.PlayBGM("bgmHome", 1);
    }

    private void Update()
    {
        if (lightPreset == null)
        {
            return;
        }

        if (realLifeSecondsTo1InGameMinute > 0 && !SceneInstance<GameManager>.Instance.isInTutorial)
        {
            // Dividing deltaTime by seconds-per-minute gives in-game minutes, and dividing by 60
            // converts that to hours. For example, 0.5 s at 1 s per minute adds about 0.0083
            // hours.
            timeOfDay += (Time.deltaTime / realLifeSecondsTo1InGameMinute) / 60;
        }

        timeOfDay %= 24;

        UpdateLightning(timeOfDay / 24);

        if (timeOfDay >= dayStartsNightEnds && timeOfDay < nightStartsDayEnds)
        {
            // Assigning only on a change keeps the setter's events and music from firing every
            // frame.
            if (IsNight)
            {
                IsNight = false;
            }
        }
        else if (timeOfDay >= nightStartsDayEnds || timeOfDay < dayStartsNightEnds)
        {
            if (!IsNight)
            {
                IsNight = true;
            }
        }

        // Buat nampilkan jam di UI waktu
        int currentHour = Mathf.FloorToInt(timeOfDay);
        // Example: 13.75 gives hour 13 and minute floor(0.75 × 60) = 45.
        int currentMinute = Mathf.FloorToInt((timeOfDay - Mathf.FloorToInt(timeOfDay)) * 60f);

        // prevHour and prevMinute start at 0, so a clock starting at exactly 0:00 sends no event
        // until the next minute.
        if (currentHour != prevHour || currentMinute != prevMinute)
        {
            timeChanged?.Invoke(currentHour, currentMinute, timeOfDay);
        }

        prevHour = currentHour;
        prevMinute = currentMinute;
    }

    private void UpdateLightning(float timePercent)
    {
        RenderSettings.ambientSkyColor = lightPreset.ambientSkyColor.Evaluate(timePercent);
        RenderSettings.ambientEquatorColor = lightPreset.ambientEquatorColor.Evaluate(timePercent);

        if (directionalLight != null)
        {
            RenderSettings.skybox.SetFloat("_CubemapTransition", DayNightSkyboxMatValue());

            directionalLight.color = lightPreset.directionalLightColor.Evaluate(timePercent);

            // Maps the day to a sun angle: 6:00 (0.25) gives 0°, 12:00 gives 90° and 18:00 gives
            // 180°. The clamp holds the light at 0° or 180° for the rest of the night.
            directionalLightRot = new Vector3(timePercent * 360 - 90, -47.651f, -20.793f);
            directionalLight.transform.localRotation = Quaternion.Euler(new Vector3(
                Mathf.Clamp(directionalLightRot.x, 0f, 180f), directionalLightRot.y, directionalLightRot.z));
        }
    }

    /// <summary>
    /// Returns 0 for full day, 1 for full night and a linear blend in between. The night test uses
    /// OR, so the night span can wrap past midnight. Example: dayEnds 17, nightStarts 19 and time
    /// 18 give 0.5, while nightEnds 5, dayStarts 7 and time 6 give 1 − 0.5 = 0.5.
    /// </summary>
    private float DayNightSkyboxMatValue()
    {
        if (timeOfDay >= dayStarts && timeOfDay <= dayEnds)
        {
            return 0;
        }
        else if (timeOfDay > dayEnds && timeOfDay < nightStarts)
        {
            return (timeOfDay - dayEnds) / (nightStarts - dayEnds);
        }
        else if (timeOfDay >= nightStarts || timeOfDay <= nightEnds)
        {
            return 1;
        }
        else
        {
            return 1 - ((timeOfDay - nightEnds) / (dayStarts - nightEnds));
        }
    }
}
