/*
 * Persistent audio player with one looping music source and a pool of effect sources; clips are
 * looked up by name in inspector lists of AudioData. Music volume is the call's volume times the
 * clip's own volume times the saved BGM setting, and it follows later changes to that setting
 * through OfflineDataManager's event. Effect volume is read once per play. Unknown names log a
 * warning and play nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : Singleton<AudioManager>
{
    [Header("Sources")]
    public AudioSource bgmSource;
    public List<AudioSource> sfxSources = new List<AudioSource>();

    [Header("Audio Data")]
    [SerializeReference] public List<AudioData> bgmDatas = new List<AudioData>();
    [SerializeReference] public List<AudioData> sfxDatas = new List<AudioData>();

    private AudioData _currBGM;
    private float _currBGMVolume = 1f;
    private OfflineDataManager _listenedData;

    /// <summary>
    /// Both volume settings default to 1 when there is no OfflineDataManager.
    /// </summary>
    private float BGMVolume => Singleton<OfflineDataManager>.Instance != null ? Singleton<OfflineDataManager>.Instance.BGMVol : 1f;
    private float SFXVolume => Singleton<OfflineDataManager>.Instance != null ? Singleton<OfflineDataManager>.Instance.SFXVol : 1f;

    private void Start()
    {
        ListenSettings();
    }

    private void ListenSettings()
    {
        // Subscribes once; PlayBGM and PlaySFX call this again, so the listener is still added
        // when the data manager appears after Start.
        if (_listenedData != null || Singleton<OfflineDataManager>.Instance == null)
            return;

        _listenedData = Singleton<OfflineDataManager>.Instance;
        _listenedData.onBGMValueChanged?.AddListener(OnBGMVolumeChanged);
    }

    private void OnBGMVolumeChanged(float value)
    {
        // _currBGMVolume keeps the volume before the setting is applied, so a new setting rescales
        // it: a call volume of 0.8 and a clip volume of 0.5 give 0.4, and a setting of 0.5 then
        // gives 0.2.
        if (bgmSource != null)
            bgmSource.volume = _currBGMVolume * value;
    }

    public void PlayBGM(string audioName, float volume)
    {
        ListenSettings();

        AudioData data = GetAudioData(bgmDatas, audioName);
        if (data == null || bgmSource == null)
            return;

        _currBGMVolume = volume * data.GetVolume();
        bgmSource.volume = _currBGMVolume * BGMVolume;
        bgmSource.pitch = data.GetPitch();
        bgmSource.loop = true;

        // The same music carries on (or resumes after PauseBGM) instead of starting over
        if (_currBGM == data && bgmSource.clip != null)
        {
            bgmSource.UnPause();
            if (!bgmSource.isPlaying)
                bgmSource.Play();
            return;
        }

        _currBGM = data;
        bgmSource.clip = data.GetSoundClip();
        bgmSource.Play();
    }

    public void PauseBGM()
    {
        if (bgmSource != null)
            bgmSource.Pause();
    }

    public void PlaySFX(string audioName)
    {
        ListenSettings();

        AudioData data = GetAudioData(sfxDatas, audioName);
        // A muted effect setting skips the play entirely, so no source is taken or added.
        if (data == null || SFXVolume <= 0f)
            return;

        AudioClip clip = data.GetSoundClip();
        if (clip == null)
            return;

        AudioSource source = GetFreeSFXSource();
        source.clip = clip;
        source.volume = data.GetVolume() * SFXVolume;
        source.pitch = data.GetPitch();
        source.loop = false;
        source.Play();
    }

    /// <summary>
    /// Reuses the first idle, non-null source; when all are busy it adds a new source to this
    /// object and keeps it, so the pool only grows.
    /// </summary>
    private AudioSource GetFreeSFXSource()
    {
        foreach (AudioSource source in sfxSources)
        {
            if (source != null && !source.isPlaying)
                return source;
        }

        AudioSource newSource = gameObject.AddComponent<AudioSource>();
        sfxSources.Add(newSource);
        return newSource;
    }

    private AudioData GetAudioData(List<AudioData> datas, string audioName)
    {
        AudioData data = datas.Find(x => x != null && x.AudioName == audioName);
        if (data == null)
            Debug.LogWarning("AudioManager: no audio named \"" + audioName + "\"");
        return data;
    }
}
