/*
 * Mirrors the persisted settings held by OfflineDataManager into the menu widgets and writes user
 * changes back to it. Slider callbacks (SetBGMVol, SetSFXVol, SetSens) store the raw value. The
 * step-button handlers move a value by a fixed amount, clamp it to the slider's range and push it
 * back into the slider. The low-graphics and language toggles flip the stored value and swap which
 * of two indicator objects is active. SetGraphicsQuality applies the stored mode to quality level,
 * render pipeline, post-processing, camera far clip and scene lighting, and closing the menu saves
 * all data.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class SettingsScript : MonoBehaviour
{
    public Slider bgmSlider;
    /// <summary>
    /// Amount added or removed by one press of a BGM step button; the SFX and sensitivity step
    /// fields work the same way.
    /// </summary>
    public float bgmBtnChange = 0.5f;
    public Slider sfxSlider;
    public float sfxBtnChange = 0.5f;
    public Slider sensSlider;
    public float sensBtnChange = 0.5f;
    public GameObject potatoOn;
    public GameObject potatoOff;
    public GameObject languageID;
    public GameObject languageEN;

    public Button closeBtn;

    [Header("Graphics Quality")]
    public RenderPipelineAsset highQualityPC;
    public RenderPipelineAsset potatoQualityPC;
    public RenderPipelineAsset highQualityMobile;
    public RenderPipelineAsset potatoQualityMobile;
    public GameObject postProcessVolume;
    [Header("Camera")]
    public Cinemachine.CinemachineVirtualCamera mainCam;
    /// <summary>
    /// Far clip distance given to the virtual camera lens in high-quality mode; camFarClipLowPC is
    /// used in low mode.
    /// </summary>
    public float camFarClipHighPC;
    public float camFarClipLowPC;
    public float camFarClipHighMobile;
    public float camFarClipLowMobile;

    [Space]
    public string youtubeURL;

    [Header("Anims")]
    public AnimationOpenClose[] anims;

    // Start is called before the first frame update
    void Start()
    {
        // Syncs the widgets and applies the graphics settings once on load, so the stored quality
        // mode takes effect before the menu is ever opened.
        SetSettingsDisplay();
    }

    public void OpenMenu()
    {
        // Re-reads the stored values each time the menu opens, so changes made elsewhere show in
        // the widgets.
        SetSettingsDisplay();
        foreach (var anim in anims)
        {
            anim.AnimationOpen();
        }
    }

    public void CloseMenu()
    {
        // Only the first animation carries the completion callback that deactivates the menu, so
        // anims must hold at least one entry.
        anims[0].AnimationClose(null, null, () =>
        {
            gameObject.SetActive(false);
        });
        for (int i = 0; i < anims.Length; i++)
        {
            // Compares references, so the first entry and any repeat of it are skipped because it
            // was already closed above with the deactivation callback.
            if (anims[i] == anims[0])
                continue;
            anims[i].AnimationClose();
        }
        // Saving runs at once rather than after the close animation finishes.
        OfflineDataManager.Instance.SaveAllData();
    }

    public void SetSettingsDisplay()
    {
        bgmSlider.value = OfflineDataManager.Instance.BGMVol;
        sfxSlider.value = OfflineDataManager.Instance.SFXVol;
        sensSlider.value = OfflineDataManager.Instance.camSensitivity;
        potatoOn.SetActive(OfflineDataManager.Instance.potatoOn);
        potatoOff.SetActive(!OfflineDataManager.Instance.potatoOn);
        // Also reapplies quality level, pipeline and camera clip from the stored potato flag.
        SetGraphicsQuality();
        languageID.SetActive(OfflineDataManager.Instance.LanguageUsed == Language.Indonesia);
        languageEN.SetActive(OfflineDataManager.Instance.LanguageUsed == Language.English);
    }

    /// <summary>
    /// Stores the slider value as is, without the clamping that ChangeBGMVol does, because a Slider
    /// keeps its own value within its min and max.
    /// </summary>
    public void SetBGMVol(float value)
    {
        OfflineDataManager.Instance.BGMVol = value;
    }

    public void ChangeBGMVol(bool isAdd)
    {
        // Steps up or down by bgmBtnChange and then clamps to the slider range. For example, with
        // a step of 0.5 and a max of 1, a value of 0.8 becomes 1.3 and is clamped to 1. Setting
        // slider.value afterwards fires its onValueChanged event with the clamped value.
        OfflineDataManager.Instance.BGMVol += bgmBtnChange * (isAdd ? 1 : -1);
        if (OfflineDataManager.Instance.BGMVol > bgmSlider.maxValue)
        {
            OfflineDataManager.Instance.BGMVol = bgmSlider.maxValue;
        }
        else if (OfflineDataManager.Instance.BGMVol < bgmSlider.minValue)
        {
            OfflineDataManager.Instance.BGMVol = bgmSlider.minValue;
        }
        bgmSlider.value = OfflineDataManager.Instance.BGMVol;
    }

    public void SetSFXVol(float value)
    {
        OfflineDataManager.Instance.SFXVol = value;
    }

    public void ChangeSFXVol(bool isAdd)
    {
        OfflineDataManager.Instance.SFXVol += sfxBtnChange * (isAdd ? 1 : -1);
        if (OfflineDataManager.Instance.SFXVol > sfxSlider.maxValue)
        {
            OfflineDataManager.Instance.SFXVol = sfxSlider.maxValue;
        }
        else if (OfflineDataManager.Instance.SFXVol < sfxSlider.minValue)
        {
            OfflineDataManager.Instance.SFXVol = sfxSlider.minValue;
        }
        sfxSlider.value = OfflineDataManager.Instance.SFXVol;
    }

    public void ToggleLanguage()
    {
        // Flips between the two languages; any stored value other than Indonesia becomes
        // Indonesia.
        OfflineDataManager.Instance.LanguageUsed = OfflineDataManager.Instance.LanguageUsed == Language.Indonesia ? Language.English : Language.Indonesia;
        languageID.SetActive(OfflineDataManager.Instance.LanguageUsed == Language.Indonesia);
        languageEN.SetActive(OfflineDataManager.Instance.LanguageUsed == Language.English);
    }

    public void SetSens(float value)
    {
        OfflineDataManager.Instance.camSensitivity = value;
        // Guarded because the current scene may have no GameManager; in that case the sensitivity
        // is only stored.
        if (SceneInstance<GameManager>.Instance != null)
        {
            SceneInstance<GameManager>.Instance.playerFirstPersonController.SetRotationSpeedBasedOnSave();
        }
    }

    public void ChangeSens(bool isAdd)
    {
        OfflineDataManager.Instance.camSensitivity += sensBtnChange * (isAdd ? 1 : -1);
        if (OfflineDataManager.Instance.camSensitivity > sensSlider.maxValue)
        {
            OfflineDataManager.Instance.camSensitivity = sensSlider.maxValue;
        }
        else if (OfflineDataManager.Instance.camSensitivity < sensSlider.minValue)
        {
            OfflineDataManager.Instance.camSensitivity = sensSlider.minValue;
        }
        sensSlider.value = OfflineDataManager.Instance.camSensitivity;
    }

    public void TogglePotato()
    {
        OfflineDataManager.Instance.potatoOn = !OfflineDataManager.Instance.potatoOn;
        potatoOn.SetActive(OfflineDataManager.Instance.potatoOn);
        potatoOff.SetActive(!OfflineDataManager.Instance.potatoOn);
        SetGraphicsQuality();
    }

    public void SetGraphicsQuality()
    {
        if (postProcessVolume != null)
        {
            // Post-processing is switched off first and turned back on only in the high branch, so
            // low mode always ends with it off.
            postProcessVolume.SetActive(false);
        }
        // Fog is turned on in both modes.
        RenderSettings.fog = true;
        if (OfflineDataManager.Instance.potatoOn)
        {
            // Low mode uses quality level 0 with the potato PC pipeline and high mode uses level 2
            // with the high PC pipeline; the indices follow the project's Quality list order.
            QualitySettings.SetQualityLevel(0);
            QualitySettings.renderPipeline = potatoQualityPC;
            if (mainCam != null)
            {
                mainCam.m_Lens.FarClipPlane = camFarClipLowPC;
            }
        }
        else
        {
            QualitySettings.SetQualityLevel(2);
            QualitySettings.renderPipeline = highQualityPC;
            if (postProcessVolume != null)
            {
                postProcessVolume.SetActive(true);
            }
            if (mainCam != null)
            {
                mainCam.m_Lens.FarClipPlane = camFarClipHighPC;
            }
        }
        // Uses Unity's object truth test, so scene lighting is adjusted only when a GameManager is
        // present.
        if (SceneInstance<GameManager>.Instance)
        {
            SceneInstance<GameManager>.Instance.environmentScript.SetLightPotato(OfflineDataManager.Instance.potatoOn);
        }
    }

    public void YoutubeButton()
    {
        // Opens youtubeURL with the platform's default handler.
        Application.OpenURL(youtubeURL);
    }
}
