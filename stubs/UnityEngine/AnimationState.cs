// Stand-in for UnityEngine.AnimationState: a clip's play state, advanced by game time; poses nothing.
namespace UnityEngine
{
    public class AnimationState
    {
        readonly Animation mOwner;
        float mTime;
        float mSpeed = 1f;
        float mSynced;
        internal bool mPlaying;

        public readonly AnimationClip clip;
        public readonly string name;
        public WrapMode wrapMode;

        internal AnimationState(Animation owner, AnimationClip clip, string name)
        {
            mOwner = owner;
            this.clip = clip;
            this.name = name;
            wrapMode = clip.wrapMode;
        }

        public float length { get { return clip.length; } }

        public float time
        {
            get { Sync(); return mTime; }
            set { Sync(); mTime = value; }
        }

        public float speed
        {
            get { return mSpeed; }
            set { Sync(); mSpeed = value; }
        }

        internal bool playing { get { Sync(); return mPlaying; } }

        internal void Play()
        {
            Sync();
            mPlaying = true;
            mTime = 0f;
        }

        internal void Stop()
        {
            mPlaying = false;
            mTime = 0f;
        }

        // Moves time on by the game time since the last look; a clip that plays once stops at its
        // end and rewinds, a looping one goes on.
        void Sync()
        {
            float now = Time.time;
            if (mPlaying && now != mSynced)
            {
                mTime += (now - mSynced) * mSpeed;
                WrapMode mode = wrapMode != WrapMode.Default ? wrapMode : mOwner.wrapMode;
                if (mTime >= length && (mode == WrapMode.Default || mode == WrapMode.Once)) Stop();
            }
            mSynced = now;
        }
    }
}
