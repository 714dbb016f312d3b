// Stand-in for UnityEngine.ParticleSystem: knows whether it plays; emits and draws nothing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        internal bool mPlaying;

        public bool playOnAwake = true;
        public float duration = 5f;
        public float startLifetime = 5f;

        public bool isPlaying { get { return mPlaying; } }

        // Play and Stop also reach the systems below this one, as in Unity; there are no particles to clear.
        public void Play()
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.mPlaying = true;
        }

        public void Stop()
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.mPlaying = false;
        }

        public void Clear() { }
    }
}
