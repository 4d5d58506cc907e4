/*
 * Serializable settings for one sound: a name, a clip, and volume and pitch ranges that are
 * sampled at random when their flag is on. The getter methods are virtual so that subclasses can
 * change the choice of clip, as AudioDataRandomClip does by picking from an array. The attribute
 * class at the end only marks fields and carries no data.
 */
using System;
using UnityEngine;

[Serializable]
public class AudioData 
{
    [UnityEngine.Serialization.FormerlySerializedAs("Name")]
    public string AudioName = "";
    public AudioClip SoundClip;
    public bool IsRandomizeVolume;
    public Vector2 VolumeRange = Vector2.one;
    public bool IsRandomizePitch;
    public Vector2 PitchRange = Vector2.one;

    /// <summary>
    /// PitchRange and IsRandomizePitch keep their field initializer values.
    /// </summary>
    public AudioData()
    {
        AudioName = "";
        SoundClip = null;
        IsRandomizeVolume = false;
        VolumeRange = Vector2.one;
    }

    public AudioData(string name = "", AudioClip clip = null, bool isRandomizeVol = false, Vector2? vol = null, Vector2? pitch = null)
    {
        AudioName = name;
        SoundClip = clip;
        IsRandomizeVolume = isRandomizeVol;
        VolumeRange = vol ?? Vector2.one;
        PitchRange = pitch ?? Vector2.one;
    }

    /// <summary>
    /// The clip must be non-null, because its name is read to become AudioName.
    /// </summary>
    public AudioData(AudioClip clip = null, bool isRandomizeVol = false, Vector2? vol = null, Vector2? pitch = null)
    {
        AudioName = clip.name;
        SoundClip = clip;
        IsRandomizeVolume = isRandomizeVol;
        VolumeRange = vol ?? Vector2.one;
        PitchRange = pitch ?? Vector2.one;
    }

    public virtual AudioClip GetSoundClip(object[] obj = null)
    {
        return SoundClip;
    }

    public virtual float GetVolume(object[] obj = null)
    {
        // Without randomising, only x is used. A range of (0.8, 1) gives 0.8, while randomising
        // gives a float anywhere from 0.8 to 1, both ends included.
        if (!IsRandomizeVolume) return VolumeRange.x;
        return UnityEngine.Random.Range(VolumeRange.x, VolumeRange.y);
    }

    public virtual float GetPitch(object[] obj = null)
    {
        if (!IsRandomizePitch) return PitchRange.x;
        return UnityEngine.Random.Range(PitchRange.x, PitchRange.y);
    }

    
}

[Serializable]
public class AudioDataRandomClip : AudioData
{
    public AudioClip[] SoundClips = new AudioClip[0];


    public override AudioClip GetSoundClip(object[] obj = null)
    {
        // The integer Range leaves out the maximum, so with 3 clips the index is 0, 1 or 2. The
        // array needs at least one clip.
        return SoundClips[UnityEngine.Random.Range(0, SoundClips.Length)];
    }
}

/// <summary>
/// Has no fields and only marks a property.
/// </summary>
public class AudioDataSelectorAttribute : PropertyAttribute
{
    public AudioDataSelectorAttribute()
    {

    }
}
