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
        public void Play() { Play(true); }

        public void Play(bool withChildren) { SetPlaying(true, withChildren); }

        public void Stop() { Stop(true); }

        public void Stop(bool withChildren) { SetPlaying(false, withChildren); }

        void SetPlaying(bool playing, bool withChildren)
        {
            if (!withChildren)
            {
                mPlaying = playing;
                return;
            }
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.mPlaying = playing;
        }

        public void Clear() { }
    }
}
