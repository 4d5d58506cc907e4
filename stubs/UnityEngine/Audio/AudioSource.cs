// Stand-in for the Unity engine: audio sources (playback state and timing, no sound).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        static readonly List<AudioSource> all = new List<AudioSource>();

        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_Mute;
        [SerializeField] bool m_PlayOnAwake = true;
        Playback playback;
        int playbackOwner;

        // What is playing belongs to this source: Instantiate's copy starts silent, as in Unity.
        sealed class Playback
        {
            public bool playing, paused, wasActive;
            public float position;
            public readonly List<float> oneShots = new List<float>();
        }

        Playback OwnPlayback
        {
            get
            {
                if (playback == null || playbackOwner != GetInstanceID()) { playback = new Playback(); playbackOwner = GetInstanceID(); }
                return playback;
            }
        }

        static AudioSource()
        {
            Engine.OnUpdate += Tick;
            Engine.OnReset += all.Clear;
        }

        public AudioSource()
        {
            all.Add(this);
        }

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool mute { get => m_Mute; set => m_Mute = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
        public float time { get => OwnPlayback.position; set => OwnPlayback.position = value; }
        public bool isPlaying => (OwnPlayback.playing && !OwnPlayback.paused) || OwnPlayback.oneShots.Count > 0;

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            if (m_Clip == null) return;
            OwnPlayback.playing = true;
            OwnPlayback.paused = false;
            OwnPlayback.position = 0f;
        }

        public void Stop()
        {
            OwnPlayback.playing = false;
            OwnPlayback.paused = false;
            OwnPlayback.position = 0f;
            OwnPlayback.oneShots.Clear();
        }

        public void Pause()
        {
            if (OwnPlayback.playing) OwnPlayback.paused = true;
        }

        public void UnPause()
        {
            OwnPlayback.paused = false;
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        /// <summary>
        /// The volumeScale argument is ignored here, while Unity plays the one-shot at the source's
        /// volume times volumeScale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !isActiveAndEnabled) return;
            OwnPlayback.oneShots.Add(clip.length);
        }

        // As Unity: a new object at the point plays the clip and is destroyed when it has played out.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            // The delay here is the plain clip length. Unity multiplies it by Time.timeScale (no
            // less than 0.01) and also sets the new source's spatialBlend to 1.
            Object.Destroy(go, clip.length);
        }

        // Each frame (real time, as audio ignores timeScale): play on becoming active if playOnAwake, stop when disabled,
        // end clips that have played out.
        static void Tick()
        {
            float dt = Time.unscaledDeltaTime;
            for (int i = all.Count - 1; i >= 0; i--)
            {
                var s = all[i];
                if (s == null)
                {
                    all.RemoveAt(i);
                    continue;
                }
                if (s.gameObject == null || s.gameObject.IsAsset) continue;
                var p = s.OwnPlayback;
                bool active = s.isActiveAndEnabled;
                if (active && !p.wasActive && s.m_PlayOnAwake && !p.playing) s.Play();
                if (!active && p.wasActive) s.Stop();
                p.wasActive = active;
                if (active) s.Advance(dt);
            }
        }

        void Advance(float dt)
        {
            var p = OwnPlayback;
            // Taking the absolute pitch moves playback forward even when the pitch is negative,
            // whereas Unity plays the clip backwards then.
            float step = dt * Mathf.Abs(m_Pitch);
            for (int k = p.oneShots.Count - 1; k >= 0; k--)
            {
                p.oneShots[k] -= step;
                if (p.oneShots[k] <= 0f) p.oneShots.RemoveAt(k);
            }
            if (!p.playing || p.paused) return;
            p.position += step;
            float length = m_Clip != null ? m_Clip.length : 0f;
            if (p.position < length) return;
            if (m_Loop && length > 0f) p.position %= length;
            else Stop();
        }
    }
}
