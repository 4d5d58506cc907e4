/*
 * Shows or hides night-only objects on day/night events and switches light shadow quality. Start
 * subscribes to the manager's events and then applies the current phase, so objects match even
 * when the scene loads at night.
 */
using UnityEngine;
using UnityEngine.Events;

public class EnvironmentScript : MonoBehaviour
{
    public GameObject[] _objectsToActivateDuringNight;
    public Light directionalLight;
    public Light[] lights;

    void Awake()
    {
    }


    public void SetLightPotato(bool state)
    {
        // true selects Hard shadows and false selects Soft, on the directional light and on every
        // light in the array.
        if (state)
        {
            directionalLight.shadows = LightShadows.Hard;
            foreach (var item in lights)
            {
                item.shadows = LightShadows.Hard;
            }
        }
        else
        {
            directionalLight.shadows = LightShadows.Soft;
            foreach (var item in lights)
            {
                item.shadows = LightShadows.Soft;
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        SceneInstance<GameManager>.Instance.dayNightManager.OnDayStartEvent.AddListener(() => SetLights(false));
        SceneInstance<GameManager>.Instance.dayNightManager.OnNightStartEvent.AddListener(() => SetLights(true));
        // The events only fire on a change of phase, so the current phase has to be applied here
        // once.
        if (SceneInstance<GameManager>.Instance.dayNightManager.IsNight)
        {
            SetLights(true);
        }
        else
        {
            SetLights(false);
        }
    }

    private void SetLights(bool state)
    {
        foreach(var item in _objectsToActivateDuringNight)
        {
            item.SetActive(state);
        }
    }
}
