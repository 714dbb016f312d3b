// Stand-in for UnityEngine.AudioSource: knows its clip, volume and whether it plays; makes no sound.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        bool mPlaying;
        float mEndTime;

        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;

        // Plays until stopped, or until the clip's length has passed unless it loops.
        public bool isPlaying
        {
            get { return mPlaying && clip != null && (loop || Time.time < mEndTime); }
        }

        public void Play() { PlayDelayed(0f); }

        public void PlayDelayed(float delay)
        {
            mPlaying = true;
            mEndTime = Time.time + delay + (clip != null ? clip.length : 0f);
        }

        public void Stop() { mPlaying = false; }
    }
}
