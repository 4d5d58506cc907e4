// Stand-in for the Unity engine: particle systems (play state only, no particles).
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        bool playing, paused;

        public bool isPlaying => playing && !paused;
        public bool isPaused => paused;
        public bool isStopped => !playing && !paused;

        /// <summary>
        /// Nothing ends a run here. Unity stops a non-looping system once its duration and
        /// particles are done.
        /// </summary>
        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            foreach (var ps in Systems(withChildren)) { ps.playing = true; ps.paused = false; }
        }

        public void Stop() => Stop(true);
        public void Stop(bool withChildren)
        {
            foreach (var ps in Systems(withChildren)) { ps.playing = false; ps.paused = false; }
        }

        public void Pause() => Pause(true);
        public void Pause(bool withChildren)
        {
            foreach (var ps in Systems(withChildren)) if (ps.playing) ps.paused = true;
        }

        ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
    }
}
